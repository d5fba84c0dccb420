/*
 * Holds one author record: an integer ID, four contact strings and free-form custom data, each
 * settable only while the inherited editable flag is on. The internal constructor fills the fields
 * from an XmlNode through TokenHelper. ToXml builds a new XmlDocument from them, writing the ID
 * always and the other fields only when non-empty. Custom data is embedded as XML when it parses,
 * and as text otherwise.
 */
using System.Xml;

namespace com.garravan.Client.Licensing
{
	public class LicenseAuthor : LicenseDataObject
	{
		/// <summary>
		/// Stays 0 unless set or read from XML; ToXml writes it even when it is 0.
		/// </summary>
		private int authorId;

		/// <summary>
		/// Unlike the other strings this field has no initializer, so a default-constructed author
		/// holds null here, which ToXml treats as empty and omits.
		/// </summary>
		private string customData;

		private string companyName = "";

		private string supportEmail = "";

		private string supportSite = "";

		private string supportPhone = "";

		public int AuthorID
		{
			get
			{
				return authorId;
			}
			set
			{
				// Every setter in this class calls EnsureEditable first, so assignment throws
				// InvalidOperationException until IsEditable is turned on.
				EnsureEditable();
				authorId = value;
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

		public string SupportEmail
		{
			get
			{
				return supportEmail;
			}
			set
			{
				EnsureEditable();
				supportEmail = value;
			}
		}

		public string SupportSite
		{
			get
			{
				return supportSite;
			}
			set
			{
				EnsureEditable();
				supportSite = value;
			}
		}

		public string SupportPhone
		{
			get
			{
				return supportPhone;
			}
			set
			{
				EnsureEditable();
				supportPhone = value;
			}
		}

		public string CustomData
		{
			get
			{
				return customData;
			}
			set
			{
				EnsureEditable();
				customData = value;
			}
		}

		public LicenseAuthor()
		{
		}

		internal LicenseAuthor(XmlNode node)
		{
			companyName = "";
			supportEmail = "";
			supportSite = "";
			supportPhone = "";
			TokenHelper.GetInt32Node(node, StringResources.LookupString(61863), ref authorId);
			TokenHelper.GetStringNode(node, StringResources.LookupString(61928), ref companyName, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62012), ref supportPhone, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(61953), ref supportEmail, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62038), ref supportSite, true);
			TokenHelper.GetStringNode(node, StringResources.LookupString(62106), ref customData, false);
		}

		internal virtual XmlDocument ToXml()
		{
			XmlDocument responseXmlDoc = XmlUtil.CreateDocument(StringResources.LookupString(62178));
			XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(62169), AuthorID);
			if (!string.IsNullOrEmpty(CompanyName))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(62162), CompanyName);
			}
			if (!string.IsNullOrEmpty(SupportEmail))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(62158), SupportEmail);
			}
			if (!string.IsNullOrEmpty(SupportSite))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(62267), SupportSite);
			}
			if (!string.IsNullOrEmpty(SupportPhone))
			{
				XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(62263), SupportPhone);
			}
			if (!string.IsNullOrEmpty(CustomData))
			{
				bool isXml = true;
				XmlDocument customDocument = new XmlDocument();
				// A null resolver keeps LoadXml from fetching any external resource that the
				// custom string refers to.
				customDocument.XmlResolver = null;
				try
				{
					customDocument.LoadXml(CustomData);
				}
				catch
				{
					// Any parse failure, such as for plain text like "gold tier", only switches to
					// the text branch, so no exception leaves ToXml.
					isXml = false;
				}
				if (isXml)
				{
					// The wrapper root is named by the same resource as the text element below, so
					// both branches yield one element under that name, holding parsed nodes for
					// "<a/>" or the raw string for text.
					XmlDocument customDataDocument = XmlUtil.CreateDocument(StringResources.LookupString(62244));
					XmlUtil.CopyXmlInto(ref customDataDocument, customDocument);
					XmlUtil.CopyXmlInto(ref responseXmlDoc, customDataDocument);
				}
				else
				{
					XmlUtil.AppendToRoot(ref responseXmlDoc, StringResources.LookupString(62244), CustomData);
				}
			}
			return responseXmlDoc;
		}
	}
}
