/*
 * Asks the license web service whether an update exists for a product and exposes the answer. A
 * caller sets the input properties, and GeneratePlainTextRequest checks them and builds the XML
 * request. After the base class sends the request, ProcessResponse checks the result code and
 * copies the reply's elements into the read-only output properties. In doing so it turns the
 * action text into an UpdateAction and the download text into an UpdateCheckDownloadUrl.
 * Encryption and digital signing are forced off, both in the constructor and by the two overridden
 * properties.
 */
namespace com.garravan.Client.WebService.XmlLicenseService
{
    using com.garravan.Client.Licensing;
    using com.garravan.Client.Utils;
    using System;
    using System.Xml;

    public class UpdateCheck : WebServiceCall
    {
        /// <summary>
        /// Request inputs, set by the caller before GeneratePlainTextRequest. At least one of
        /// m_LicenseID and m_ProductID must be positive, and the product update name, language code
        /// and current version must be non-empty.
        /// </summary>
        private int m_LicenseID;
        private string m_Password;
        private int m_ProductID;
        private string m_ProductUpdateName;
        private string m_LanguageCode;
        private bool m_VerifyLicenseExpirationDate;
        private string m_CurrentVersion;
        /// <summary>
        /// Reply outputs, written only by a ProcessResponse call whose result code is zero. Until
        /// then they hold their defaults: m_DownloadUrl is null, m_ActionToTake is None and
        /// m_ReleaseDate is DateTime.MinValue.
        /// </summary>
        private SOLOServerLicenseStatus m_LicenseStatus;
        private int m_ReplacedBy;
        private string m_LicenseUpdate;
        private UpdateAction m_ActionToTake;
        private string m_InformationUrl;
        private UpdateCheckDownloadUrl m_DownloadUrl;
        private string m_LatestVersion;
        private DateTime m_ReleaseDate;
        private string m_ShortMessage;

        /// <summary>
        /// Passes a fresh XmlLicenseService as the client for the UpdateCheck operation. The base
        /// flags are cleared here as well as through the overrides below, so the base state and the
        /// overridden getters agree that nothing is encrypted or signed.
        /// </summary>
        public UpdateCheck() : base("http://ws.licensing.example/LicenseGenerator/LicGen.asp", "UpdateCheck", new XmlLicenseService(), null)
        {
            base.UseEncryption = false;
            base.UseDigitalSignature = false;
        }

        public override string GeneratePlainTextRequest()
        {
            // Either identifier is enough, but all three strings are required. For example,
            // LicenseID 0 with ProductID 7 passes, while LicenseID 0 with ProductID 0 fails
            // whatever the strings hold.
            if ((this.LicenseID < 1 && this.ProductID < 1) || string.IsNullOrEmpty(this.ProductUpdateName) || string.IsNullOrEmpty(this.LanguageCode) || string.IsNullOrEmpty(this.CurrentVersion))
            {
                // Bad input is reported by storing an error in LastError and returning an empty
                // string instead of throwing, so the caller must check for an empty request.
                base.LastError = new LicenseError(LookupTables.GetInt(10));
                return "";
            }
            XmlDocument document = XmlUtil.CreateDocument(StringResources.LookupString(45128));
            // Optional elements are appended only when they carry a value. A zero ID or an empty
            // password therefore leaves that element out of the request entirely rather than
            // sending it blank.
            if (this.LicenseID > 0)
            {
                XmlUtil.AppendToRoot(ref document, StringResources.LookupString(45238), this.LicenseID);
            }
            if (!string.IsNullOrEmpty(this.Password))
            {
                XmlUtil.AppendToRoot(ref document, StringResources.LookupString(45216), this.Password);
            }
            if (this.ProductID > 0)
            {
                XmlUtil.AppendToRoot(ref document, StringResources.LookupString(45209), this.ProductID);
            }
            // These four elements are always written, in this fixed order after the optional ones.
            // bool.ToString gives True or False for the expiration flag.
            XmlUtil.AppendToRoot(ref document, StringResources.LookupString(45203), this.ProductUpdateName);
            XmlUtil.AppendToRoot(ref document, StringResources.LookupString(45199), this.LanguageCode);
            XmlUtil.AppendToRoot(ref document, StringResources.LookupString(45308), this.VerifyLicenseExpirationDate.ToString());
            XmlUtil.AppendToRoot(ref document, StringResources.LookupString(45291), this.CurrentVersion);
            return document.OuterXml;
        }

        public override bool ProcessResponse(ref XmlNode response)
        {
            // A reply that fails the base format check returns false without changing any output
            // field.
            if (!base.ValidateWebServiceResponseFormat(response))
            {
                return false;
            }
            // The reply is copied into a fresh document with no XmlResolver, so external resources
            // are not fetched while loading. Its root element becomes the node that every later
            // lookup reads from.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(response.OuterXml);
            base.WebServiceResponse = document.DocumentElement;
            int resultCode = 0;
            TokenHelper.GetInt32Node(base.WebServiceResponse, StringResources.LookupString(45438), ref resultCode);
            base.ResultCode = resultCode;
            // A non-zero result code is stored in ResultCode and wrapped in a LicenseError whose
            // inner exception message ends with the code. The method returns before any output
            // field is read, so those fields keep the values they had.
            if (resultCode != 0)
            {
                base.LastError = new LicenseError(LookupTables.GetInt(11), resultCode, new Exception(StringResources.LookupString(45412) + resultCode.ToString()));
                return false;
            }
            string status = "";
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(45442), ref status);
            // Status, action and download text are read into locals first because each is
            // converted into another type. The remaining fields are read by reference straight
            // into their backing fields.
            this.m_LicenseStatus = WebServiceCall.ParseSOLOServerStatus(status);
            string action = "";
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(45474), ref action);
            this.m_ActionToTake = ParseUpdateAction(action);
            string downloadUrl = "";
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(45618), ref downloadUrl);
            // A new UpdateCheckDownloadUrl is built on every successful reply, replacing any
            // earlier one.
            this.m_DownloadUrl = new UpdateCheckDownloadUrl(downloadUrl);
            TokenHelper.GetInt32Node(base.WebServiceResponse, StringResources.LookupString(45551), ref this.m_ReplacedBy);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(45522), ref this.m_LicenseUpdate);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(45530), ref this.m_InformationUrl);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(45504), ref this.m_LatestVersion);
            TokenHelper.GetDateTimeNode(base.WebServiceResponse, StringResources.LookupString(45607), ref this.m_ReleaseDate);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(45610), ref this.m_ShortMessage);
            return true;
        }

        /// <summary>
        /// Normalizes the action text by trimming whitespace and upper-casing with the invariant
        /// culture, then compares it against five resource strings in turn. The first exact match
        /// wins and any other text maps to None. For example, " abc " becomes "ABC" before
        /// comparing, so only a resource string already in that form could match it.
        /// </summary>
        private static UpdateAction ParseUpdateAction(string action)
        {
            string value = action.Trim().ToUpperInvariant();
            if (value == StringResources.LookupString(45752))
            {
                return UpdateAction.DownloadFtp;
            }
            if (value == StringResources.LookupString(45736))
            {
                return UpdateAction.DownloadHttp;
            }
            if (value == StringResources.LookupString(45742))
            {
                return UpdateAction.Secure;
            }
            if (value == StringResources.LookupString(45733))
            {
                return UpdateAction.GoToUrl;
            }
            if (value == StringResources.LookupString(45717))
            {
                return UpdateAction.DisplayMessage;
            }
            return UpdateAction.None;
        }

        /// <summary>
        /// Always reports false, and any assignment, even true, writes false to the base property,
        /// so callers cannot turn encryption on for this call.
        /// </summary>
        public override bool UseEncryption
        {
            get
            {
                return false;
            }
            set
            {
                base.UseEncryption = false;
            }
        }

        /// <summary>
        /// Follows the same rule as UseEncryption: digital signing stays off whatever a caller
        /// assigns.
        /// </summary>
        public override bool UseDigitalSignature
        {
            get
            {
                return false;
            }
            set
            {
                base.UseDigitalSignature = false;
            }
        }

        public int LicenseID
        {
            get
            {
                return this.m_LicenseID;
            }
            set
            {
                this.m_LicenseID = value;
            }
        }

        public string Password
        {
            get
            {
                return this.m_Password;
            }
            set
            {
                this.m_Password = value;
            }
        }

        public int ProductID
        {
            get
            {
                return this.m_ProductID;
            }
            set
            {
                this.m_ProductID = value;
            }
        }

        public string ProductUpdateName
        {
            get
            {
                return this.m_ProductUpdateName;
            }
            set
            {
                this.m_ProductUpdateName = value;
            }
        }

        public string LanguageCode
        {
            get
            {
                return this.m_LanguageCode;
            }
            set
            {
                this.m_LanguageCode = value;
            }
        }

        public bool VerifyLicenseExpirationDate
        {
            get
            {
                return this.m_VerifyLicenseExpirationDate;
            }
            set
            {
                this.m_VerifyLicenseExpirationDate = value;
            }
        }

        public string CurrentVersion
        {
            get
            {
                return this.m_CurrentVersion;
            }
            set
            {
                this.m_CurrentVersion = value;
            }
        }

        /// <summary>
        /// This and the properties after it are read-only views of the reply fields that
        /// ProcessResponse fills.
        /// </summary>
        public SOLOServerLicenseStatus LicenseStatus
        {
            get
            {
                return this.m_LicenseStatus;
            }
        }

        public int ReplacedBy
        {
            get
            {
                return this.m_ReplacedBy;
            }
        }

        public string LicenseUpdate
        {
            get
            {
                return this.m_LicenseUpdate;
            }
        }

        public UpdateAction ActionToTake
        {
            get
            {
                return this.m_ActionToTake;
            }
        }

        public string InformationUrl
        {
            get
            {
                return this.m_InformationUrl;
            }
        }

        public UpdateCheckDownloadUrl DownloadUrl
        {
            get
            {
                return this.m_DownloadUrl;
            }
        }

        public string LatestVersion
        {
            get
            {
                return this.m_LatestVersion;
            }
        }

        public DateTime ReleaseDate
        {
            get
            {
                return this.m_ReleaseDate;
            }
        }

        public string ShortMessage
        {
            get
            {
                return this.m_ShortMessage;
            }
        }

        /// <summary>
        /// Values ParseUpdateAction can return. None is the default value, seen before any reply is
        /// processed and for unrecognized action text.
        /// </summary>
        public enum UpdateAction
        {
            None,
            DownloadFtp,
            DownloadHttp,
            Secure,
            GoToUrl,
            DisplayMessage
        }
    }
}
