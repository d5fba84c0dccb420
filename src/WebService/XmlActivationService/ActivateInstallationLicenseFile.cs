using System;
using System.Xml;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption.Cryptography.Xml;

namespace com.garravan.Client.WebService.XmlActivationService
{
    /// <summary>
    /// This Web Service Request is identical to the ActivateInstallation call, except that the
    /// response also contains a License File.
    /// </summary>
    /// <remarks>
    /// Either a serial number with a product ID, or a license ID with a password, must be specified.
    /// </remarks>
    public class ActivateInstallationLicenseFile : WebServiceCall
    {
        private string PasswordValue = "";
        private string SerialNumberValue = "";
        private String InstallationNameValue = "";
        private string ProductVersionValue = "";
        private string LicenseFileContentsValue = "";

        private int ProdOptionIDValue = 0;
        private int LicenseIDValue = 0;
        private int ProductIDValue = 0;
        private int UserCode1Value = LookupTables.GetInt(29);
        private int UserCode2Value = LookupTables.GetInt(29);
        private int RegistrationKey1Value = 0;
        private int RegistrationKey2Value = 0;
        private bool RequireRegistrationValue = false;

        private string InstallationIDValue = "";
        private XmlDocument ActivationDataValue = null;

        /// <summary>
        /// Constructor for the ActivateInstallationLicenseFile class.
        /// </summary>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public ActivateInstallationLicenseFile(AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/ActivateInstallationLicenseFile10Method", "ActivateInstallationLicenseFile", new XmlActivationService(), encryptionKey)
        {
        }

        /// <summary>
        /// Constructor for the ActivateInstallationLicenseFile class.
        /// </summary>
        /// <param name="client">This should generally be from a GetWebServiceClient() call.</param>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public ActivateInstallationLicenseFile(XmlActivationService client, AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/ActivateInstallationLicenseFile10Method", "ActivateInstallationLicenseFile", client, encryptionKey)
        {
        }

        /// <summary>
        /// The LicenseID for activation.  Required together with the Password when no
        /// SerialNumber is given.
        /// </summary>
        public int LicenseID
        {
            get { return LicenseIDValue; }
            set { LicenseIDValue = value; }
        }

        /// <summary>
        /// The Password for activation.  Required together with the LicenseID when no
        /// SerialNumber is given.
        /// </summary>
        public string Password
        {
            get { return PasswordValue; }
            set { PasswordValue = value; }
        }

        /// <summary>
        /// The Serial Number for the installation.  When given, a ProductID is required.
        /// </summary>
        public string SerialNumber
        {
            get { return SerialNumberValue; }
            set { SerialNumberValue = value; }
        }

        /// <summary>
        /// The product ID of the Product being licensed.
        /// </summary>
        public int ProductID
        {
            get { return ProductIDValue; }
            set { ProductIDValue = value; }
        }

        /// <summary>
        /// The product option ID of the Product Option being licensed.
        /// </summary>
        public int ProdOptionID
        {
            get { return ProdOptionIDValue; }
            set { ProdOptionIDValue = value; }
        }

        /// <summary>
        /// The first code to check for registration.
        /// </summary>
        public int UserCode1
        {
            get { return UserCode1Value; }
            set { UserCode1Value = value; }
        }

        /// <summary>
        /// The second code to check for registration.
        /// </summary>
        public int UserCode2
        {
            get { return UserCode2Value; }
            set { UserCode2Value = value; }
        }

        /// <summary>
        /// The first registration key returned by the server.
        /// </summary>
        public int RegistrationKey1
        {
            get { return RegistrationKey1Value; }
            set { RegistrationKey1Value = value; }
        }

        /// <summary>
        /// The second registration key returned by the server.
        /// </summary>
        public int RegistrationKey2
        {
            get { return RegistrationKey2Value; }
            set { RegistrationKey2Value = value; }
        }

        /// <summary>
        /// Whether registration is required.  This option defaults to false.
        /// </summary>
        public bool RequireRegistration
        {
            get { return RequireRegistrationValue; }
            set { RequireRegistrationValue = value; }
        }

        /// <summary>
        /// A name for the workstation or PC being registered.  This is optional.
        /// </summary>
        public string InstallationName
        {
            get { return InstallationNameValue; }
            set { InstallationNameValue = value; }
        }

        /// <summary>
        /// The InstallationID that is generated on the client during the registration process.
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
        /// The License File Contents that the server sent.
        /// </summary>
        public string LicenseFileContents
        {
            get { return LicenseFileContentsValue; }
            set { LicenseFileContentsValue = value; }
        }

        /// <summary>
        /// The InstallationID the server confirmed for this activation.
        /// </summary>
        public string ActiveInstallationID
        {
            get { return InstallationIDValue; }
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
            XmlElement accessElement;
            if (String.IsNullOrEmpty(SerialNumber))
            {
                if ((LicenseID < 1) || (String.IsNullOrEmpty(Password)))
                {
                    LastError = new LicenseError(LicenseStatus.AccessIDIsRequired);
                    return "";
                }
            }
            else if (ProductID < 1)
            {
                LastError = new LicenseError(LicenseStatus.AccessIDIsRequired);
                return "";
            }

            XmlDocument doc = XmlUtil.CreateDocument("TopLevel");
            XmlUtil.AppendToRoot(ref doc, "AccessPassword", KeyFormatter.GetEncryptionKeyValue(EncryptionKey));
            accessElement = XmlUtil.AppendToRoot(ref doc, "AccessControl", "");
            XmlUtil.AppendNewChild(ref doc, ref accessElement, "LicenseID", LicenseID);
            XmlUtil.AppendNewChild(ref doc, ref accessElement, "Password", Password);

            if (!String.IsNullOrEmpty(SerialNumber))
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, "SerialNumber", SerialNumber);
            }

            if (ProductID != 0)
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, "ProductID", ProductID);
            }

            if (ProdOptionID != 0)
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, "ProdOptionID", ProdOptionID);
            }

            XmlUtil.AppendNewChild(ref doc, ref accessElement, "UserCode1", UserCode1);
            XmlUtil.AppendNewChild(ref doc, ref accessElement, "UserCode2", UserCode2);
            if (RequireRegistration == true)
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, "Registration", "require");
            }

            if (!String.IsNullOrEmpty(InstallationName))
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, "InstallationName", InstallationName);
            }

            if (!String.IsNullOrEmpty(InstallationID))
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, "InstallationID", InstallationID);
            }

            XmlUtil.AppendNewChild(ref doc, ref accessElement, "TimeStamp", DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss") + "Z");

            if (!String.IsNullOrEmpty(ProductVersion))
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, "ProductVersion", ProductVersion);
            }

            if (ActivationData != null)
            {
                XmlUtil.AppendNewChild(ref doc, ref accessElement, ActivationData);
            }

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

            TokenHelper.GetStringNode(response, "InstallationID", ref InstallationIDValue);
            TokenHelper.GetInt32Node(response, "RegistrationKey1", ref RegistrationKey1Value);
            TokenHelper.GetInt32Node(response, "RegistrationKey2", ref RegistrationKey2Value);
            TokenHelper.GetStringNode(response, "LicenseFileContents", ref LicenseFileContentsValue);
            return true;
        }
    }
}
