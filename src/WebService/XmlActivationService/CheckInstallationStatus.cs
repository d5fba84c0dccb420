using System;
using System.Xml;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption.Cryptography.Xml;

namespace com.garravan.Client.WebService.XmlActivationService
{
    public class CheckInstallationStatus  : WebServiceCall
    {
        private string InstallationIDValue = "";
        private string ProductVersionValue = "";
        private XmlDocument ActivationDataValue = null;
        private XmlDocument LogValue = null;

        private DateTime ExpirationDateValue = DateTime.MinValue;

        /// <summary>
        /// Constructor for the CheckInstallationStatus class.
        /// </summary>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public CheckInstallationStatus(AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/CheckInstallationStatus10Method", "CheckInstallationStatus", new XmlActivationService(), encryptionKey)
        {
        }

        /// <summary>
        /// Constructor for the CheckInstallationStatus class.
        /// </summary>
        /// <param name="client">This should generally be from a GetWebServiceClient() call.</param>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public CheckInstallationStatus(XmlActivationService client, AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/CheckInstallationStatus10Method", "CheckInstallationStatus", client, encryptionKey)
        {
        }

        /// <summary>
        /// The Installation ID for the activation.
        /// </summary>
        public string InstallationID
        {
            get { return InstallationIDValue; }
            set { InstallationIDValue = value; }
        }

        /// <summary>
        /// The Version of the Product that is being licensed.
        /// </summary>
        public string ProductVersion
        {
            get { return ProductVersionValue; }
            set { ProductVersionValue = value; }
        }

        /// <summary>
        /// The Version of the Product that is being licensed.  Version format must be 'major.minor.build.revision'.
        /// </summary>
        public Version ProductVersionNumber
        {
            get { return string.IsNullOrEmpty(ProductVersionValue) ? null : new Version(ProductVersionValue); }
            set { ProductVersionValue = value.ToString(); }
        }

        /// <summary>
        /// Use this data to send up information that will help identify the user of the product.
        /// The elements used in activation data may vary by the client or product.
        /// </summary>
        public XmlDocument ActivationData
        {
            get { return ActivationDataValue; }
            set { ActivationDataValue = value; }
        }

        /// <summary>
        /// A Simple log of events that have occurred on the system, sent along with the request.
        /// </summary>
        public XmlDocument Log
        {
            get { return LogValue; }
            set { LogValue = value; }
        }

        /// <summary>
        /// The ExpirationDate.  This value is filled in by processing the response.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return ExpirationDateValue; }
        }

        /// <summary>
        /// Generates the actual text of the XmlServiceRequest.  Most users of this class will
        /// not need this method.
        /// </summary>
        /// <returns>Returns a string containing the xml of the XmlServiceRequest message that will get
        /// send to the Web Service.</returns>
        public override String GeneratePlainTextRequest()
        {
            XmlElement LogElement;

            if (String.IsNullOrEmpty(InstallationID))
            {
                LastError = new LicenseError(LicenseStatus.InstallationIDIsRequired);
                return "";
            }

            XmlDocument doc = XmlUtil.CreateDocument("TopLevel");
            XmlUtil.AppendToRoot(ref doc, "AccessPassword", KeyFormatter.GetEncryptionKeyValue(EncryptionKey));

            if (Log != null)
            {
                LogElement = XmlUtil.AppendToRoot(ref doc, "Log", "");
                XmlUtil.AppendNewChild(ref doc, ref LogElement, Log);
            }

            XmlElement requestElement = XmlUtil.AppendToRoot(ref doc, "Request", "");

            XmlUtil.AppendNewChild(ref doc, ref requestElement, "InstallationID", InstallationID);
            XmlUtil.AppendNewChild(ref doc, ref requestElement, "TimeStamp", DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss") + "Z");

            if (!String.IsNullOrEmpty(ProductVersion))
            {
                XmlUtil.AppendNewChild(ref doc, ref requestElement, "ProductVersion", ProductVersion);
            }

            if (ActivationData != null)
            {
                XmlUtil.AppendNewChild(ref doc, ref requestElement, ActivationData);
            }

            return doc.OuterXml;
        }


        // Use this method to process a successful request.  Note that this function should only
        // be called if the call to the web service was successful.
        public override bool ProcessResponse(ref XmlNode response)
        {
            if (!base.ProcessResponse(ref response))
                return false;

            TokenHelper.GetDateTimeNode(response, "ExpirationDate", ref ExpirationDateValue, false);
            return true;
        }
    }
}
