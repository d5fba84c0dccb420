using System;
using System.Xml;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using ServiceResult = global::ErrorInfo;

namespace com.garravan.Client.WebService.XmlActivationService
{
    #region DecrementLicenseCounter class
    public class DecrementLicenseCounter : WebServiceCall
    {
        #region Members
        private string installationID = string.Empty;
        private int decrementAmount = 1;
        private int licenseCounter = 0;
        private DateTime deactivationDate = DateTime.MinValue;
        #endregion

        #region Constructors
        public DecrementLicenseCounter(AuthorEncryptionKey encryptionKey) : 
			base("com.garravan.client.webservice.xmlactivationservice.v5_9:DecrementLicenseCounter","DecrementLicenseCounter", new XmlActivationService(), encryptionKey)
        {
        }

        public DecrementLicenseCounter(XmlActivationService client, AuthorEncryptionKey encryptionKey) : 
            base("com.garravan.client.webservice.xmlactivationservice.v5_9:DecrementLicenseCounter","DecrementLicenseCounter", client, encryptionKey)
        {
        }
        #endregion

        #region Properties
        public string InstallationID
        {
            set
            {
                this.installationID = value;
            }

            get
            {
                return this.installationID;
            }
        }
        /// <summary>
        /// sets the amount by which the license counter will be decremented on the server.
        /// </summary>
        public int DecrementAmount
        {
            set
            {
                this.decrementAmount = value;
            }
        }

        public int LicenseCounter
        {
            get
            {
                return this.licenseCounter;
            }
        }

        /// <summary>
        /// Gets the time at which the action took place.
        /// </summary>
        public DateTime DeactivationDate { get { return this.deactivationDate; } }
        #endregion

        #region Protected Methods
        override public string GeneratePlainTextRequest()
        {
            if (string.IsNullOrEmpty(this.InstallationID))
            {
                this.LastError = new LicenseError(LookupTables.GetInt(28));
                return string.Empty;
            }

            XmlDocument request = XmlUtil.CreateDocument("DecrementLicenseCounter");
            XmlElement node = null;

            // Add in the query time.
            XmlUtil.AppendToRoot(ref request, "QueryTime", EncryptionKey.UtcQueryTime);

            // Add in the requests extra data.
            node = XmlUtil.AppendToRoot(ref request, "ExtraData", string.Empty);

            // Add in the installation ID.
            XmlUtil.AppendNewChild(ref request, ref node, "InstallationID", this.installationID);

            // Add in the decrement amount.
            XmlUtil.AppendNewChild(ref request, ref node, "DecrementAmount", this.decrementAmount);

            return request.OuterXml;
        }

        /// <summary>
        /// Processes an XML response from a decrement license counter request.
        /// </summary>
        /// <param name="response">The XML response to process.</param>
        /// <returns>True if successful, false if not.</returns>
        override public bool ProcessResponse(ref XmlNode response)
        {
            if (base.ProcessResponse(ref response) == false)
                return false;

            // Get the license counter
            TokenHelper.GetInt32Node(response, "LicenseCounter", ref this.licenseCounter);

            // Get the deactivation date
            TokenHelper.GetDateTimeNode(response, "DeactivationDate", ref this.deactivationDate, false);
            
            return true;
        }
        #endregion
    }
    #endregion // DecrementLicenseCounter
    #region XmlActivationService class
    /// <summary>
    /// Represents the web reference to the Licensing Service.
    /// </summary>
    public class XmlActivationService : XmlWebService
    {
        /// <summary>
        /// Creates a new Licensing Service object
        /// </summary>
        public XmlActivationService() : base()
        {
			// Set the service URL as the WebService access mechanism.
            Url = WebServiceCall.WebServiceURL;

            if (IsLocalFileSystemWebService(this.Url))
            {
                this.UseDefaultCredentials = true;
                this.m_UseDefaultCredentialsSetExplicitly = false;
            }
            else
                this.m_UseDefaultCredentialsSetExplicitly = true;
        }
        
        /// <summary>
        /// Contacts the GarraVan Licensing Server and activates the given product key.
        /// </summary>
        /// <param name="xml">The XML to pass to the web service.</param>
        public XmlNode ActivateInstallation(string xml)
        {
            ServiceResult results = SendRequest(xml, "ActivateInstallation");
			if (!results.IsSuccess)
				throw results.ExceptionResult;
			XmlDocument returnDocument = new XmlDocument();
            returnDocument.XmlResolver = null;
            returnDocument.LoadXml(results.XmlResponse);
            return returnDocument;		
        }

        /// <summary>
        /// Contacts the GarraVan Licensing Server and activates the given license file.
        /// </summary>
        /// <param name="xml">The XML to pass to the web service.</param>
        public XmlNode ActivateInstallationLicenseFile(string xml)
        {
            ServiceResult results = SendRequest(xml, "ActivateInstallationLicenseFile");
			if (!results.IsSuccess)
				throw results.ExceptionResult;
			XmlDocument returnDocument = new XmlDocument();
            returnDocument.XmlResolver = null;
            returnDocument.LoadXml(results.XmlResponse);
            return returnDocument;		
        }

        /// <summary>
        /// Contacts the GarraVan Licensing Server and checks the installation status.
        /// </summary>
        /// <param name="xml">The XML to pass to the web service.</param>
        public XmlNode CheckInstallationStatus(string xml)
        {
            ServiceResult results = SendRequest(xml, "CheckInstallationStatus");
			if (!results.IsSuccess)
				throw results.ExceptionResult;
			XmlDocument returnDocument = new XmlDocument();
            returnDocument.XmlResolver = null;
            returnDocument.LoadXml(results.XmlResponse);
            return returnDocument;		
        }

        /// <summary>
        /// Contacts the GarraVan Licensing Server and deactivates the given product key.
        /// </summary>
        /// <param name="xml">The XML to pass to the web service.</param>
        public XmlNode DeactivateInstallation(string xml)
        {
            ServiceResult results = SendRequest(xml, "DeactivateInstallation");
			if (!results.IsSuccess)
				throw results.ExceptionResult;
			XmlDocument returnDocument = new XmlDocument();
            returnDocument.XmlResolver = null;
            returnDocument.LoadXml(results.XmlResponse);
            return returnDocument;		
        }

        /// <summary>
        /// Contacts the GarraVan Licensing Server and decrements the given license counter.
        /// </summary>
        /// <param name="xml">The XML to pass to the web service.</param>
        public XmlNode DecrementLicenseCounter(string xml)
        {
            ServiceResult results = SendRequest(xml, "DecrementLicenseCounter");
			if (!results.IsSuccess)
				throw results.ExceptionResult;
			XmlDocument returnDocument = new XmlDocument();
            returnDocument.XmlResolver = null;
            returnDocument.LoadXml(results.XmlResponse);
            return returnDocument;		
        }
    }
    #endregion // XmlActivationService
}
