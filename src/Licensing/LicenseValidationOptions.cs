/*
 * Holds a license's refresh validation settings, filled from constructor arguments or from VOPT_
 * XML elements and written back by ToXml. Setters call EnsureEditable before storing, while the
 * constructors assign fields directly. Serialization writes only the root when the ID is not
 * positive.
 */
namespace com.garravan.Client.Licensing
{
	using System.Xml;

	public class LicenseValidationOptions : LicenseDataObject
	{
		private int m_licenseValidationOptionID;

		private string m_licenseValidationOptionName = string.Empty;

		/// <summary>
		/// Serialized as VOPT_AlwaysRequireToStart. XML element names differ from the property
		/// names, so map them with care.
		/// </summary>
		private bool m_refreshLicenseAlwaysRequired;

		private int m_refreshLicenseAttemptFrequency;

		private int m_refreshLicenseRequireFrequency;

		private int m_refreshLicenseRequireWarningPeriod;

		public LicenseValidationOptions()
		{
		}

		/// <summary>
		/// Assigns fields directly, bypassing EnsureEditable.
		/// </summary>
		public LicenseValidationOptions( int licenseValidationOptionID, string licenseValidationOptionName, bool refreshLicenseAlwaysRequired, int refreshLicenseAttemptFrequency, int refreshLicenseRequireFrequency, int refreshLicenseRequireWarningPeriod )
		{
			m_licenseValidationOptionID = licenseValidationOptionID;
			m_licenseValidationOptionName = licenseValidationOptionName;
			m_refreshLicenseAlwaysRequired = refreshLicenseAlwaysRequired;
			m_refreshLicenseAttemptFrequency = refreshLicenseAttemptFrequency;
			m_refreshLicenseRequireFrequency = refreshLicenseRequireFrequency;
			m_refreshLicenseRequireWarningPeriod = refreshLicenseRequireWarningPeriod;
		}

		internal LicenseValidationOptions( XmlNode xmlNode )
		{
			m_licenseValidationOptionName = string.Empty;

			TokenHelper.GetInt32Node( xmlNode, "VOPT_ID", ref m_licenseValidationOptionID );
			TokenHelper.GetStringNode( xmlNode, "VOPT_Name", ref m_licenseValidationOptionName, true );
			// VOPT_AttemptFrequency, VOPT_RequireWarningPeriod and VOPT_RequireFrequency fill the
			// three RefreshLicense integers, and VOPT_AlwaysRequireToStart fills
			// RefreshLicenseAlwaysRequired.
			TokenHelper.GetInt32Node( xmlNode, "VOPT_AttemptFrequency", ref m_refreshLicenseAttemptFrequency );
			TokenHelper.GetInt32Node( xmlNode, "VOPT_RequireWarningPeriod", ref m_refreshLicenseRequireWarningPeriod );
			TokenHelper.GetBooleanNode( xmlNode, "VOPT_AlwaysRequireToStart", ref m_refreshLicenseAlwaysRequired );
			TokenHelper.GetInt32Node( xmlNode, "VOPT_RequireFrequency", ref m_refreshLicenseRequireFrequency );
		}

		public int LicenseValidationOptionID
		{
			get
			{
				return m_licenseValidationOptionID;
			}
			set
			{
				// Each setter here calls the base's EnsureEditable before the field changes.
				EnsureEditable();

				m_licenseValidationOptionID = value;
			}
		}

		public string LicenseValidationOptionName
		{
			get
			{
				return m_licenseValidationOptionName;
			}
			set
			{
				EnsureEditable();

				m_licenseValidationOptionName = value;
			}
		}

		public bool RefreshLicenseAlwaysRequired
		{
			get
			{
				return m_refreshLicenseAlwaysRequired;
			}
			set
			{
				EnsureEditable();

				m_refreshLicenseAlwaysRequired = value;
			}
		}

		public int RefreshLicenseAttemptFrequency
		{
			get
			{
				return m_refreshLicenseAttemptFrequency;
			}
			set
			{
				EnsureEditable();

				m_refreshLicenseAttemptFrequency = value;
			}
		}

		public int RefreshLicenseRequireFrequency
		{
			get
			{
				return m_refreshLicenseRequireFrequency;
			}
			set
			{
				EnsureEditable();

				m_refreshLicenseRequireFrequency = value;
			}
		}

		public int RefreshLicenseRequireWarningPeriod
		{
			get
			{
				return m_refreshLicenseRequireWarningPeriod;
			}
			set
			{
				EnsureEditable();

				m_refreshLicenseRequireWarningPeriod = value;
			}
		}

		internal XmlDocument ToXml()
		{
			// Delegates to the virtual ToXmlDocument, so a derived override changes the result.
			return ToXmlDocument();
		}

		internal virtual XmlDocument ToXmlDocument()
		{
			XmlDocument xmlDoc = XmlUtil.CreateDocument( "<ValidationOptions></ValidationOptions>" );

			// An ID of 0 or below returns a bare ValidationOptions root, dropping every other
			// field even when set.
			if ( LicenseValidationOptionID <= 0 )
			{
				return xmlDoc;
			}

			XmlUtil.AppendToRoot( ref xmlDoc, "VOPT_ID", LicenseValidationOptionID );

			// The name is left out when null or empty; the other four elements are always written.
			if ( !string.IsNullOrEmpty( LicenseValidationOptionName ) )
			{
				XmlUtil.AppendToRoot( ref xmlDoc, "VOPT_Name", LicenseValidationOptionName );
			}

			// bool.ToString writes "True" or "False".
			XmlUtil.AppendToRoot( ref xmlDoc, "VOPT_AlwaysRequireToStart", RefreshLicenseAlwaysRequired.ToString() );
			// Integers are written as given with no range check, so zero or negative values
			// serialize unchanged.
			XmlUtil.AppendToRoot( ref xmlDoc, "VOPT_AttemptFrequency", RefreshLicenseAttemptFrequency );
			XmlUtil.AppendToRoot( ref xmlDoc, "VOPT_RequireFrequency", RefreshLicenseRequireFrequency );
			XmlUtil.AppendToRoot( ref xmlDoc, "VOPT_RequireWarningPeriod", RefreshLicenseRequireWarningPeriod );

			return xmlDoc;
		}
	}
}
