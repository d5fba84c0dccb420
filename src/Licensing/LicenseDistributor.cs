/*
 * Holds one distributor record: an integer ID, a type string, contact strings, and three address
 * lines plus country, with each setter blocked unless the inherited editable flag is on. The
 * internal constructor loads the fields from an XmlNode through TokenHelper. ToXml writes them
 * into a new XmlDocument, the ID unconditionally and each string only when it is neither null nor
 * empty.
 */
using System;
using System.Xml;

namespace com.garravan.Client.Licensing
{
	public class LicenseDistributor : LicenseDataObject
	{
		private int distributorId;

		/// <summary>
		/// All strings start at "", so a default-constructed distributor returns "" from every
		/// string getter, and ToXml emits only the ID element for it.
		/// </summary>
		private string type = "";

		private string companyName = "";

		private string phone = "";

		private string email = "";

		private string webSite = "";

		private string address1 = "";

		private string address2 = "";

		private string address3 = "";

		private string country = "";

		public int DistributorID
		{
			get
			{
				return distributorId;
			}
			set
			{
				// Every setter calls EnsureEditable first; with IsEditable at its default of
				// false, assignment throws InvalidOperationException.
				EnsureEditable();
				distributorId = value;
			}
		}

		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				EnsureEditable();
				type = value;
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

		public string WebSite
		{
			get
			{
				return webSite;
			}
			set
			{
				EnsureEditable();
				webSite = value;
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

		public string Address3
		{
			get
			{
				return address3;
			}
			set
			{
				EnsureEditable();
				address3 = value;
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

		public LicenseDistributor()
		{
		}

		/// <summary>
		/// Internal, so only code in this assembly can build a distributor from XML, while the
		/// public constructor gives an empty one.
		/// </summary>
		internal LicenseDistributor(XmlNode node)
		{
			// Resets each string to "" before the reads, giving each by-ref TokenHelper call that
			// starting value.
			type = "";
			companyName = "";
			phone = "";
			email = "";
			webSite = "";
			address1 = "";
			address2 = "";
			address3 = "";
			country = "";
			TokenHelper.GetInt32Node(node, StringResources.LookupString(63400), ref distributorId);
			// Type is the only field read through the GetStringNode overload without the trailing
			// Boolean; the eight other strings pass true.
			TokenHelper.GetStringNode(node, StringResources.LookupString(63724), ref type);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63748), ref companyName, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63821), ref phone, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63475), ref email, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63499), ref webSite, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63568), ref address1, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63806), ref address2, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63654), ref address3, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(63430), ref country, true);
		}

		internal virtual XmlDocument ToXml()
		{
			XmlDocument responseXmlDoc = XmlUtil.CreateDocument(StringResources.LookupString(63888));
			// The ID is written even when it is 0.
			XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63884), DistributorID);
			// IsNullOrEmpty makes a setter assignment of null omit the element just as "" does: a
			// Type of "reseller" yields one element, and a null Type yields none.
			if (!string.IsNullOrEmpty(Type))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63994), Type);
			}
			if (!string.IsNullOrEmpty(CompanyName))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63999), CompanyName);
			}
			if (!string.IsNullOrEmpty(Phone))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63977), Phone);
			}
			if (!string.IsNullOrEmpty(Email))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63983), Email);
			}
			if (!string.IsNullOrEmpty(WebSite))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63973), WebSite);
			}
			if (!string.IsNullOrEmpty(Address1))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63965), Address1);
			}
			if (!string.IsNullOrEmpty(Address2))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63958), Address2);
			}
			if (!string.IsNullOrEmpty(Address3))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63951), Address3);
			}
			if (!string.IsNullOrEmpty(Country))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(63943), Country);
			}
			return responseXmlDoc;
		}
	}
}
