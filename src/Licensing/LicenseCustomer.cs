using System.Xml;

namespace com.garravan.Client.Licensing
{
	public class LicenseCustomer : LicenseDataObject
	{
		private int customerId;

		private string firstName;

		private string lastName;

		private string companyName;

		private string address1;

		private string address2;

		private string city;

		private string stateProvince;

		private string postalCode;

		private string country;

		private string email;

		private string phone;

		private string fax;

		private bool unregistered;

		private bool notifyPartners;

		private bool notifyProducts;

		private bool excludeFromAll;

		public int CustomerID
		{
			get
			{
				return customerId;
			}
			set
			{
				EnsureEditable();
				customerId = value;
			}
		}

		public string FirstName
		{
			get
			{
				return firstName;
			}
			set
			{
				EnsureEditable();
				firstName = value;
			}
		}

		public string LastName
		{
			get
			{
				return lastName;
			}
			set
			{
				EnsureEditable();
				lastName = value;
			}
		}

		public string CompanyName
		{
			get
			{
				return companyName;
			}
			set
			{
				EnsureEditable();
				companyName = value;
			}
		}

		public string Address1
		{
			get
			{
				return address1;
			}
			set
			{
				EnsureEditable();
				address1 = value;
			}
		}

		public string Address2
		{
			get
			{
				return address2;
			}
			set
			{
				EnsureEditable();
				address2 = value;
			}
		}

		public string City
		{
			get
			{
				return city;
			}
			set
			{
				EnsureEditable();
				city = value;
			}
		}

		public string StateProvince
		{
			get
			{
				return stateProvince;
			}
			set
			{
				EnsureEditable();
				stateProvince = value;
			}
		}

		public string PostalCode
		{
			get
			{
				return postalCode;
			}
			set
			{
				EnsureEditable();
				postalCode = value;
			}
		}

		public string Country
		{
			get
			{
				return country;
			}
			set
			{
				EnsureEditable();
				country = value;
			}
		}

		public string Email
		{
			get
			{
				return email;
			}
			set
			{
				EnsureEditable();
				email = value;
			}
		}

		public string Phone
		{
			get
			{
				return phone;
			}
			set
			{
				EnsureEditable();
				phone = value;
			}
		}

		public string Fax
		{
			get
			{
				return fax;
			}
			set
			{
				EnsureEditable();
				fax = value;
			}
		}

		public bool Unregistered
		{
			get
			{
				return unregistered;
			}
			set
			{
				EnsureEditable();
				unregistered = value;
			}
		}

		public bool NotifyPartners
		{
			get
			{
				return notifyPartners;
			}
			set
			{
				EnsureEditable();
				notifyPartners = value;
			}
		}

		public bool NotifyProducts
		{
			get
			{
				return notifyProducts;
			}
			set
			{
				EnsureEditable();
				notifyProducts = value;
			}
		}

		public bool ExcludeFromAll
		{
			get
			{
				return excludeFromAll;
			}
			set
			{
				EnsureEditable();
				excludeFromAll = value;
			}
		}

		public LicenseCustomer()
		{
			firstName = "";
			lastName = "";
			companyName = "";
			address1 = "";
			address2 = "";
			city = "";
			stateProvince = "";
			postalCode = "";
			country = "";
			email = "";
			phone = "";
			fax = "";
			unregistered = true;
		}

		internal LicenseCustomer(XmlNode node)
		{
			firstName = "";
			lastName = "";
			companyName = "";
			address1 = "";
			address2 = "";
			city = "";
			stateProvince = "";
			postalCode = "";
			country = "";
			email = "";
			phone = "";
			fax = "";
			unregistered = true;
			XmlIntReader.ReadInt(node, StringResources.LookupString(62239), ref customerId);
			XmlStringReader.ReadString(node, StringResources.LookupString(62573), ref firstName, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62490), ref address1, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(63056), ref postalCode, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62713), ref address2, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62420), ref companyName, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62888), ref city, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62641), ref stateProvince, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62668), ref lastName, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62308), ref country, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62751), ref email, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62340), ref phone, true);
			XmlStringReader.ReadString(node, StringResources.LookupString(62390), ref fax, true);
			XmlBoolReader.ReadBool(node, StringResources.LookupString(62912), ref unregistered);
			XmlBoolReader.ReadBool(node, StringResources.LookupString(62831), ref notifyPartners);
			XmlBoolReader.ReadBool(node, StringResources.LookupString(62999), ref notifyProducts);
			XmlBoolReader.ReadBool(node, StringResources.LookupString(62855), ref excludeFromAll);
		}

		internal virtual XmlDocument ToXml()
		{
			XmlDocument responseXmlDoc = TemplateLoader.Load(StringResources.LookupString(63141));
			XmlIntElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63134), CustomerID);
			if (!string.IsNullOrEmpty(FirstName))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63113), FirstName);
			}
			if (!string.IsNullOrEmpty(LastName))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63107), LastName);
			}
			if (!string.IsNullOrEmpty(CompanyName))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63228), CompanyName);
			}
			if (!string.IsNullOrEmpty(Address1))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63208), Address1);
			}
			if (!string.IsNullOrEmpty(Address2))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63201), Address2);
			}
			if (!string.IsNullOrEmpty(City))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63194), City);
			}
			if (!string.IsNullOrEmpty(StateProvince))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63199), StateProvince);
			}
			if (!string.IsNullOrEmpty(PostalCode))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63181), PostalCode);
			}
			if (!string.IsNullOrEmpty(Country))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63288), Country);
			}
			if (!string.IsNullOrEmpty(Email))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63280), Email);
			}
			if (!string.IsNullOrEmpty(Phone))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63286), Phone);
			}
			if (!string.IsNullOrEmpty(Fax))
			{
				ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63276), Fax);
			}
			ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63264), Unregistered.ToString());
			ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63261), NotifyPartners.ToString());
			ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63244), NotifyProducts.ToString());
			ElementWriter.AddElement(ref responseXmlDoc, StringResources.LookupString(63355), ExcludeFromAll.ToString());
			return responseXmlDoc;
		}
	}
}
