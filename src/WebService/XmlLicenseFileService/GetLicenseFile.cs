using System;
using System.Xml;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption.Cryptography.Xml;

namespace com.garravan.Client.WebService.XmlLicenseFileService
{
    public class GetLicenseFile : WebServiceCall
    {
        private string InstallationIDValue = "";
        private string ProductVersionValue = "";
        private string LicenseFileContentsValue = "";

        /// <summary>
        /// Constructor for the GetLicenseFile class.
        /// </summary>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public GetLicenseFile(AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/GetLicense10Method", "GetLicenseFile", new XmlLicenseFileService(), encryptionKey)
        {
        }

        /// <summary>
        /// Constructor for the GetLicenseFile class.
        /// </summary>
        /// <param name="client">This should generally be from a GetWebServiceClient() call.</param>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public GetLicenseFile(XmlLicenseFileService client, AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/GetLicense10Method", "GetLicenseFile", client, encryptionKey)
        {
        }

        /// <summary>
        /// The Installation ID that needs to be licensed.
        /// </summary>
        public string InstallationID
        {
            get { return InstallationIDValue; }
            set { InstallationIDValue = value; }
        }

        /// <summary>
        /// The License File Contents that the server sent.
        /// </summary>
        public string LicenseFileContents
        {
            get { return LicenseFileContentsValue; }
            set { LicenseFileContentsValue = value; }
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
        /// The license file the server returned.
        /// </summary>
        public string NewProductKey
        {
            get { return LicenseFileContentsValue; }
        }

        /// <summary>
        /// Generates the actual text of the XmlServiceRequest.  Most users of this class will
        /// not need this method.
        /// </summary>
        /// <returns>Returns a string containing the xml of the XmlServiceRequest message that will get
        /// send to the Web Service.</returns>
        public override String GeneratePlainTextRequest()
        {
            XmlElement requestElement;
            if (String.IsNullOrEmpty(InstallationID))
            {
                LastError = new LicenseError(LicenseStatus.InstallationIDIsRequired);
                return "";
            }

            XmlDocument doc = XmlUtil.CreateDocument("TopLevel");
            XmlUtil.AppendToRoot(ref doc, "AccessPassword", KeyFormatter.GetEncryptionKeyValue(EncryptionKey));
            requestElement = XmlUtil.AppendToRoot(ref doc, "Request", "");
            XmlUtil.AppendNewChild(ref doc, ref requestElement, "InstallationID", InstallationID);
            if (!String.IsNullOrEmpty(ProductVersion))
                XmlUtil.AppendNewChild(ref doc, ref requestElement, "ProductVersion", ProductVersion);
            XmlUtil.AppendNewChild(ref doc, ref requestElement, "TimeStamp", DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss") + "Z");
            return doc.OuterXml;
        }

        /// <summary>
        /// Use this method to process a successful request.  Note that this function should only
        /// be called if the call to the web service was successful.
        /// </summary>
        /// <param name="response"></param>
        /// <returns>Returns true if the response was valid XML or false if there was a problem with the response.  The lasterror property will also be valid.</returns>
        public override Boolean ProcessResponse(ref XmlNode response)
        {
            if (!base.ProcessResponse(ref response))
                return false;

            TokenHelper.GetStringNode(response, "LicenseFileContents", ref LicenseFileContentsValue);
            return true;
        }
    }
}
