/*
 * Holds one customer record: an integer ID, twelve contact and address strings and four boolean
 * flags, with every setter guarded by the inherited editable check. Both constructors start every
 * string at "" and mark the customer unregistered, and the XML constructor then overwrites those
 * values from an XmlNode through TokenHelper. ToXml turns the record back into a new XmlDocument,
 * always writing the ID and the four flags but skipping any string that is null or empty.
 */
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

		/// <summary>
		/// Starts true in both constructors, so a customer counts as unregistered until a setter or
		/// the XML says otherwise.
		/// </summary>
		private bool unregistered;

		/// <summary>
		/// Neither constructor sets this flag or the next two, so all three begin false.
		/// </summary>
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
				// Each setter here first calls EnsureEditable, which throws
				// InvalidOperationException while IsEditable is false, its default for a new
				// object.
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

		/// <summary>
		/// Strings start at "" rather than null, so a new customer's getters return "" until a
		/// caller assigns something else through a setter.
		/// </summary>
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

		/// <summary>
		/// Repeats the public constructor's defaults field by field, then passes each field by ref
		/// to TokenHelper, so the preset values are what each call starts from.
		/// </summary>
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
			// The ID is read through the Int32 helper and the four flags at the end through the
			// Boolean helper, while all twelve strings pass true as the final argument.
			TokenHelper.GetInt32Node(node, StringResources.LookupString(62239), ref customerId);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62573), ref firstName, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62490), ref address1, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63056), ref postalCode, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62713), ref address2, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62420), ref companyName, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62888), ref city, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62641), ref stateProvince, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62668), ref lastName, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62308), ref country, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62751), ref email, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62340), ref phone, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62390), ref fax, true);
			TokenHelper.GetBooleanNode(node, StringResources.LookupString(62912), ref unregistered);
			TokenHelper.GetBooleanNode(node, StringResources.LookupString(62831), ref notifyPartners);
			TokenHelper.GetBooleanNode(node, StringResources.LookupString(62999), ref notifyProducts);
			TokenHelper.GetBooleanNode(node, StringResources.LookupString(62855), ref excludeFromAll);
		}

		/// <summary>
		/// Builds a fresh document on each call from the current property values, so the returned
		/// XmlDocument holds strings copied out of this object rather than links back to its
		/// fields.
		/// </summary>
		internal virtual XmlDocument ToXml()
		{
			XmlDocument responseXmlDoc = XmlUtil.CreateDocument(StringResources.LookupString(63141));
			// The ID is written even when it is 0, so this element is always present.
			XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63134), CustomerID);
			// Strings are tested with IsNullOrEmpty, so a field set to null and one left at "" are
			// both omitted, while a FirstName of "A" produces one child element.
			if (!string.IsNullOrEmpty(FirstName))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63113), FirstName);
			}
			if (!string.IsNullOrEmpty(LastName))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63107), LastName);
			}
			if (!string.IsNullOrEmpty(CompanyName))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63228), CompanyName);
			}
			if (!string.IsNullOrEmpty(Address1))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63208), Address1);
			}
			if (!string.IsNullOrEmpty(Address2))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63201), Address2);
			}
			if (!string.IsNullOrEmpty(City))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63194), City);
			}
			if (!string.IsNullOrEmpty(StateProvince))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63199), StateProvince);
			}
			if (!string.IsNullOrEmpty(PostalCode))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63181), PostalCode);
			}
			if (!string.IsNullOrEmpty(Country))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63288), Country);
			}
			if (!string.IsNullOrEmpty(Email))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63280), Email);
			}
			if (!string.IsNullOrEmpty(Phone))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63286), Phone);
			}
			if (!string.IsNullOrEmpty(Fax))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63276), Fax);
			}
			// The flags are always written as bool.ToString output, which is "True" or "False"
			// with a capital letter, so a new customer yields "True" here and "False" for the
			// other three.
			XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63264), Unregistered.ToString());
			XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63261), NotifyPartners.ToString());
			XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63244), NotifyProducts.ToString());
			XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63355), ExcludeFromAll.ToString());
			return responseXmlDoc;
		}
	}
}
