/*
 * Holds one product option of a license, read from and written to XML elements prefixed PO_. The
 * option type is kept as the raw vendor string. OptionTypeString returns it as stored, while
 * OptionType maps it to the enum through ParseOptionType and back through FormatOptionType. ToXml
 * builds a ProductOption element, embedding custom data as XML when it parses and as text
 * otherwise.
 */
namespace com.garravan.Client.Licensing
{
	using System;
	using System.Xml;

	public class LicenseProductOption : LicenseDataObject
	{
		/// <summary>
		/// Numeric values are explicit; Custom stands for any vendor string matching none of the
		/// other names.
		/// </summary>
		public enum ProductOptionType
		{
			ActivationCode = 0,

			ActivationCodeWithQuantity = 1,

			ActivationCodeWithFixedValue = 2,

			ActivationCodeWithDaysLeft = 3,

			VolumeLicense = 4,

			DownloadableLicenseWithTriggerCodeValidation = 5,

			DownloadableLicenseWithEncryptedTriggerCodeValidation = 6,

			Custom = 7
		}

		public LicenseProductOption()
		{
		}

		/// <summary>
		/// Strings start empty before the reads; the PO_CustomData read passes false where the
		/// others pass true.
		/// </summary>
		internal LicenseProductOption( XmlNode xmlNode )
		{
			m_customData = "";
			m_optionName = "";
			m_optionType = "";

			TokenHelper.GetInt32Node( xmlNode, "PO_ProdOptionID", ref m_prodOptionID );
			TokenHelper.GetStringNode( xmlNode, "PO_Name", ref m_optionName, true );
			TokenHelper.GetStringNode( xmlNode, "PO_VendorValue", ref m_optionType, true );
			TokenHelper.GetStringNode( xmlNode, "PO_CustomData", ref m_customData, false );
		}

		private int m_prodOptionID;

		private string m_optionName = "";

		/// <summary>
		/// A raw vendor string rather than the enum, so values unknown to ProductOptionType survive
		/// unchanged.
		/// </summary>
		private string m_optionType = "";

		private string m_customData = "";

		public int ProdOptionID
		{
			get
			{
				return m_prodOptionID;
			}
			set
			{
				EnsureEditable();

				m_prodOptionID = value;
			}
		}

		internal int ID
		{
			get
			{
				return ProdOptionID;
			}
		}

		public string OptionName
		{
			get
			{
				return m_optionName;
			}
			set
			{
				EnsureEditable();

				m_optionName = value;
			}
		}

		public ProductOptionType OptionType
		{
			get
			{
				// Parsed on every read, so a null stored through OptionTypeString makes this
				// getter throw.
				return ParseOptionType( m_optionType );
			}
			set
			{
				EnsureEditable();

				m_optionType = FormatOptionType( value );
			}
		}

		public string OptionTypeString
		{
			get
			{
				return m_optionType;
			}
			set
			{
				EnsureEditable();

				m_optionType = value;
			}
		}

		public string CustomData
		{
			get
			{
				return m_customData;
			}
			set
			{
				EnsureEditable();

				m_customData = value;
			}
		}

		internal static ProductOptionType ParseOptionType( string optionType )
		{
			// Matching ignores case, so "volumelicense" gives VolumeLicense. Empty or unmatched
			// strings give Custom, and null throws NullReferenceException.
			switch ( optionType.ToUpperInvariant() )
			{
				case "ACTIVATIONCODEWITHQUANTITY":
					return ProductOptionType.ActivationCodeWithQuantity;
				case "ACTIVATIONCODEWITHFIXEDVALUE":
					return ProductOptionType.ActivationCodeWithFixedValue;
				case "ACTIVATIONCODEWITHDAYSLEFT":
					return ProductOptionType.ActivationCodeWithDaysLeft;
				case "VOLUMELICENSE":
					return ProductOptionType.VolumeLicense;
				case "DOWNLOADABLELICENSEWITHTRIGGERCODEVALIDATION":
					return ProductOptionType.DownloadableLicenseWithTriggerCodeValidation;
				case "DOWNLOADABLELICENSEWITHENCRYPTEDTRIGGERCODEVALIDATION":
					return ProductOptionType.DownloadableLicenseWithEncryptedTriggerCodeValidation;
				case "ACTIVATIONCODE":
					return ProductOptionType.ActivationCode;
				default:
					return ProductOptionType.Custom;
			}
		}

		internal static string FormatOptionType( ProductOptionType optionType )
		{
			string result = "";

			// Custom has no case and comes out as an empty string, which ParseOptionType reads
			// back as Custom. A vendor's own text for a custom type survives only through
			// OptionTypeString.
			switch ( optionType )
			{
				case ProductOptionType.ActivationCode:
					result = "ActivationCode";
					break;
				case ProductOptionType.ActivationCodeWithQuantity:
					result = "ActivationCodeWithQuantity";
					break;
				case ProductOptionType.ActivationCodeWithFixedValue:
					result = "ActivationCodeWithFixedValue";
					break;
				case ProductOptionType.ActivationCodeWithDaysLeft:
					result = "ActivationCodeWithDaysLeft";
					break;
				case ProductOptionType.VolumeLicense:
					result = "VolumeLicense";
					break;
				case ProductOptionType.DownloadableLicenseWithTriggerCodeValidation:
					result = "DownloadableLicenseWithTriggerCodeValidation";
					break;
				case ProductOptionType.DownloadableLicenseWithEncryptedTriggerCodeValidation:
					result = "DownloadableLicenseWithEncryptedTriggerCodeValidation";
					break;
			}

			return result;
		}

		internal XmlDocument ToXml()
		{
			// Delegates to the virtual ToXmlDocument, so a derived override changes the result.
			return ToXmlDocument();
		}

		internal virtual XmlDocument ToXmlDocument()
		{
			XmlDocument xmlDoc = XmlUtil.CreateDocument( "<ProductOption></ProductOption>" );

			// The ID element is written even when it is zero; name, type and custom data are
			// written only when non-empty.
			XmlUtil.AppendToRoot( ref xmlDoc, "PO_ProdOptionID", ProdOptionID );

			if ( !string.IsNullOrEmpty( OptionName ) )
			{
				XmlUtil.AppendToRoot( ref xmlDoc, "PO_Name", OptionName );
			}

			if ( !string.IsNullOrEmpty( OptionTypeString ) )
			{
				XmlUtil.AppendToRoot( ref xmlDoc, "PO_VendorValue", OptionTypeString );
			}

			if ( !string.IsNullOrEmpty( CustomData ) )
			{
				bool isXml = true;
				XmlDocument customData = new XmlDocument();

				// With no resolver, DTDs or external entities in the custom data are not fetched
				// while parsing.
				customData.XmlResolver = null;

				try
				{
					// A parse failure only marks the text as not XML. For example, "<a>1</a>" is
					// nested inside PO_CustomData as an element, while "a<b" is appended as plain
					// text.
					customData.LoadXml( CustomData );
				}
				catch
				{
					isXml = false;
				}

				if ( isXml )
				{
					XmlDocument baseXmlDoc = XmlUtil.CreateDocument( "<PO_CustomData></PO_CustomData>" );

					XmlUtil.CopyXmlInto( ref baseXmlDoc, customData );
					XmlUtil.CopyXmlInto( ref xmlDoc, baseXmlDoc );

					// Returns early so the text form below is not appended as well.
					return xmlDoc;
				}

				XmlUtil.AppendToRoot( ref xmlDoc, "PO_CustomData", CustomData );
			}

			return xmlDoc;
		}
	}
}
