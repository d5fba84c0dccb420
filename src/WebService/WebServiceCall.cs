/*
 * Builds an XML request, sends it to an XML web service client and checks the reply. A subclass
 * supplies the plain request text. The request is signed or encrypted with the author key, and a
 * session code may be added to it. The client method named by MethodName is called through
 * reflection. The reply is decrypted and must have a non-empty ResultSet, a zero ResultCode and,
 * if set up, a matching session code. The outcome is a bool, and every failure path leaves the
 * reason in LastError.
 */
using System;
using System.Reflection;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace com.garravan.Client.WebService
{
    public abstract class WebServiceCall : IWebServiceCall
    {
        AuthorEncryptionKey _encryptionKey;
        XmlWebService _webServiceClient = null;
        int _resultCode = 0;
        string _errorMessage = "";
        /// <summary>
        /// Starts with code None, so a call that has not failed reports no error.
        /// </summary>
        LicenseError _lastError = new LicenseError() { Code = LicenseError.LicenseErrors.None };
        bool _useEncryption = true;
        bool _useDigitalSignature = true;
        SessionValidation _sessionCodeValidation = SessionValidation.WhenAvailable;
        XmlNode _webServiceResponse = null;
        string _className = "";
        string _methodName = "";
        string _sessionCode = "";
        bool _requireSsl = false;
        /// <summary>
        /// Holds the inner XML of the last decrypted reply. It is set before the format and result
        /// checks, so it still shows what the server sent when those checks fail.
        /// </summary>
        internal string lastWebServiceResponseValue = string.Empty;

        /// <summary>The default address of the XmlActivationService.</summary>
        public const string WebServiceURL = "https://secure2.garravan.com/Server/XmlActivationService.asmx";

        public abstract string GeneratePlainTextRequest();

        /// <summary>
        /// Each instance gets a fresh GUID as its session code. ProcessResponse later compares the
        /// code echoed by the server with it.
        /// </summary>
        public WebServiceCall(string className, string methodName, XmlWebService client, AuthorEncryptionKey encryptionKey)
            : base()
        {
            this.ClassName = className;
            this.MethodName = methodName;
            this.WebServiceClient = client;
            this._encryptionKey = encryptionKey;
            Guid guid = Guid.NewGuid();
            this._sessionCode = guid.ToString();
        }

        public AuthorEncryptionKey EncryptionKey { get { return _encryptionKey; } }

        public string ClassName { get => _className; set => _className = value; }

		public string MethodName { get => _methodName; set => _methodName = value; }

		public int ResultCode { get => _resultCode; set => _resultCode = value; }

        public virtual string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }

        public virtual LicenseError LastError { get => _lastError; set => _lastError = value; }

        public string LastWebServiceResponse { get => lastWebServiceResponseValue; }

        public XmlWebService WebServiceClient { get => _webServiceClient; set => _webServiceClient = value; }

        public virtual bool UseEncryption { get => _useEncryption; set => _useEncryption = value; }

        /// <summary>
        /// While encryption is on this always reads true, and assignments are ignored. Signing can
        /// only be switched off once UseEncryption is false.
        /// </summary>
        public virtual bool UseDigitalSignature
        {
            get
            {
                if (UseEncryption) return true;
                return _useDigitalSignature;
            }
            set
            {
                if (!UseEncryption)
                    _useDigitalSignature = value;
            }
        }

        public virtual System.Xml.XmlNode WebServiceResponse { get => _webServiceResponse; set => _webServiceResponse = value; }

        public virtual string SessionCode { get => _sessionCode; set => _sessionCode = value; }

        public virtual SessionValidation SessionCodeValidation { get => _sessionCodeValidation; set => _sessionCodeValidation = value; }

        public virtual bool RequireSsl { get => _requireSsl; set => _requireSsl = value; }

        public virtual System.Xml.XmlNode RawResponse { get => WebServiceResponse; }

        /// <summary>
        /// If the client method takes exactly one XmlNode parameter, the request is parsed into an
        /// XmlDocument with no resolver, so no external entities are fetched. Otherwise the raw
        /// string is passed. Because InvokeMember wraps errors thrown by the target, CallWebService
        /// unwraps InnerException.
        /// </summary>
        internal virtual XmlNode InvokeWebMethod(string request)
        {
            object argument = request;
            MethodInfo method = WebServiceClient.GetType().GetMethod(MethodName);
            if (method != null && method.GetParameters().Length == 1 && method.GetParameters()[0].ParameterType == typeof(XmlNode)) {
                XmlDocument requestXml = new XmlDocument() { XmlResolver = null };
                requestXml.LoadXml(request);
                argument = requestXml;
            }
            return (XmlNode)WebServiceClient.GetType().InvokeMember(MethodName, BindingFlags.InvokeMethod, null, WebServiceClient, new object[] { argument });
        }

        public virtual string Request()
        {
            return GenerateEncryptedRequest();
        }

        public virtual bool SendRequest()
        {
            return CallWebService();
        }

        /// <summary>
        /// Returns an empty string when there is no request or encryption fails; callers treat
        /// empty as failure. With both options off the plain text goes out as is and no session
        /// code is added. With signing only, NoData signs without encrypting the body.
        /// </summary>
        public virtual string GenerateEncryptedRequest()
        {
            string plainTextRequest = GeneratePlainTextRequest();
            if (string.IsNullOrEmpty(plainTextRequest))
                return "";
            if (!UseEncryption && !UseDigitalSignature)
                return plainTextRequest;
            XmlRsaEncryption rsaEncryption = new XmlRsaEncryption(EncryptionKey, AppendSessionCode(plainTextRequest));
            if (!UseEncryption)
                rsaEncryption.EncryptionOptions = XmlRsaEncryptionOptions.NoData;
            if (rsaEncryption.HasError) {
                LastError = rsaEncryption.Error;
                return "";
            }
            return rsaEncryption.EncryptedXML;
        }

        public virtual void ResetSessionCode()
        {
            SessionCode = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Failed parsing is reported as InvalidResponse. On success the ref string is replaced by
        /// the decrypted XML, so the caller no longer holds the encrypted text.
        /// </summary>
        public virtual bool ProcessResponse(ref string response)
        {
            XmlDocument xml = new XmlDocument() { XmlResolver = null };
            try {
                xml.LoadXml(response);
            }
            catch(Exception e) {
                LastError = new LicenseError(LicenseError.LicenseErrors.InvalidResponse, e);
                return false;
            }
            XmlNode xmlResponse = xml;
            if (!ProcessResponse(ref xmlResponse))
                return false;
            response = xmlResponse.OuterXml;
            _webServiceResponse = xmlResponse;
            return true;
        }

        /// <summary>
        /// On decryption failure WebServiceResponse keeps the undecrypted reply for inspection.
        /// </summary>
        public virtual bool ProcessResponse(ref XmlNode response)
        {
            XmlRsaDecryption rsaDecryption = new XmlRsaDecryption(EncryptionKey, response);
            // Recursive is turned off so that only the outer layer is decrypted.
            rsaDecryption.Recursive = false;
            if (!UseEncryption)
                rsaDecryption.EncryptionOptions = XmlRsaEncryptionOptions.NoData;
            if (rsaDecryption.HasError) {
                WebServiceResponse = response;
                LastError = rsaDecryption.Error;
                return false;
            }
            WebServiceResponse = rsaDecryption.PlainTextXML;
            response = WebServiceResponse;
            lastWebServiceResponseValue = response.InnerXml;
            if (!ValidateWebServiceResponseFormat(response))
                return false;
            int status = 0;
            string errorMessage = "";
            XmlNodeHelper.GetXmlNodeIntValue(rsaDecryption.PlainTextXML.DocumentElement, "ResultCode", out status);
            XmlNodeHelper.GetXmlNodeStringValue(rsaDecryption.PlainTextXML.DocumentElement, StringResources.LookupString(39979), out errorMessage);
            ResultCode = status;
            ErrorMessage = errorMessage;
            // Any non-zero code, such as 5, fails with WebServiceError carrying 5 and a message
            // that reads "Web service error: 5".
            if (status != 0) {
                LastError = new LicenseError(LicenseError.LicenseErrors.WebServiceError, status, new Exception("Web service error: " + status.ToString()));
                return false;
            }
            string response64 = string.Empty;
            XmlNodeHelper.GetXmlNodeStringValue(rsaDecryption.PlainTextXML.DocumentElement, "Response", out response64);
            // For LWS-type keys the Response element holds base64 text. It is decoded as UTF-8,
            // and the decoded XML replaces that element's contents in place, so WebServiceResponse
            // then exposes it as real nodes.
            if (KeyValueReader.ReadValue(KeyConverter.Convert(EncryptionKey)) == AuthorEncryptionKey.AuthorEncryptionKeyCertType.LWS && !string.IsNullOrEmpty(response64)) {
                byte[] responseBytes = Convert.FromBase64String(response64);
                string responseXml = System.Text.Encoding.UTF8.GetString(responseBytes, 0, responseBytes.Length);
                if (string.IsNullOrEmpty(responseXml)) {
                    LastError = new LicenseError(LicenseError.LicenseErrors.InvalidResponse, status, new Exception("Web service error: " + status.ToString()));
                    return false;
                }
                XmlNode responseNode = rsaDecryption.PlainTextXML.DocumentElement.SelectSingleNode("Response");
                if (responseNode == null) {
                    LastError = new LicenseError(LicenseError.LicenseErrors.InvalidResponse, status, new Exception("Web service error: " + status.ToString()));
                    return false;
                }
                responseNode.InnerXml = responseXml;
            }
            // None skips the check. An absent code fails only under Required. A code that is
            // present must equal SessionCode exactly, so WhenAvailable with no code passes, but
            // any differing code fails.
            if (this.SessionCodeValidation != SessionValidation.None) {
                string sessionCode = "";
                XmlNodeHelper.GetXmlNodeStringValue(rsaDecryption.PlainTextXML.DocumentElement, "SessionCode", out sessionCode);
                if (string.IsNullOrEmpty(sessionCode)) {
                    if (this.SessionCodeValidation == SessionValidation.Required) {
                        LastError = new LicenseError(LicenseError.LicenseErrors.InvalidSessionCode);
                        return false;
                    }
                } else if (sessionCode != this.SessionCode) {
                    LastError = new LicenseError(LicenseError.LicenseErrors.InvalidSessionCode);
                    return false;
                }
            }
            return true;
        }

        public virtual bool ValidateWebServiceResponseFormat(System.Xml.XmlNode response)
        {
            // The XPath is absolute, so the root element must be WebServiceResponse with a
            // ResultSet child that has text.
            XmlNode resultNode = response.SelectSingleNode("/WebServiceResponse/ResultSet");
            if (resultNode == null || string.IsNullOrEmpty(resultNode.InnerText)) {
                this._lastError = new LicenseError(LicenseError.LicenseErrors.InvalidWebServiceResponse);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Order matters: key errors are checked before a request is built, and SoftwareTampered is
        /// tolerated here and not treated as fatal. Without encryption or signing, the session code
        /// is added directly because GenerateEncryptedRequest would skip it.
        /// </summary>
        public virtual bool CallWebService()
        {
            string wsRequest = string.Empty;
            if (UseEncryption || UseDigitalSignature) {
                if (EncryptionKey.LastError.Code != LicenseError.LicenseErrors.None)
                {
                    if (EncryptionKey.LastError.Code != LicenseError.LicenseErrors.SoftwareTampered) {
                        LastError = EncryptionKey.LastError;
                        return false;
                    }
                }
                if (EncryptionKey == null || !EncryptionKey.IsValid) {
                    LastError = new LicenseError() { Code = LicenseError.LicenseErrors.InvalidAuthorKey };
                    return false;
                }
                wsRequest = GenerateEncryptedRequest();
            } else
                wsRequest = AppendSessionCode(GeneratePlainTextRequest());
            if (string.IsNullOrEmpty(wsRequest))
                return false;
            XmlNode rawResponse = null;
            try {
                rawResponse = InvokeWebMethod(wsRequest);
            }
            catch(Exception e) {
                if (this._requireSsl || !WebServiceClient.Url.StartsWith("http:", StringComparison.OrdinalIgnoreCase)) {
                    LastError = new LicenseError(LicenseError.LicenseErrors.WebServiceCallFailed, e.InnerException == null ? e : e.InnerException);
                    return false;
                }
                WebServiceClient.Url = "https:" + WebServiceClient.Url.Substring(5);
                try {
                    rawResponse = InvokeWebMethod(wsRequest);
                    // Processing runs inside this try, so exceptions during the retry's reply
                    // handling are also reported as WebServiceCallFailed.
                    return ProcessResponse(ref rawResponse);
                }
                catch(Exception ex) {
                    LastError = new LicenseError(LicenseError.LicenseErrors.WebServiceCallFailed, ex.InnerException == null ? ex : ex.InnerException);
                    return false;
                }
            }
            return ProcessResponse(ref rawResponse);
        }

        /// <summary>
        /// Matching ignores case and surrounding spaces, so " expiration " gives Expired. Any
        /// unlisted text gives Unknown.
        /// </summary>
        public static SOLOServerLicenseStatus ParseSOLOServerStatus(string value)
        {
            string upperValue = value.Trim().ToUpperInvariant();
            switch (upperValue) {
            case "OK":
                return SOLOServerLicenseStatus.OK;
            case "CHECK":
                return SOLOServerLicenseStatus.Check;
            case "DUPLICATE":
                return SOLOServerLicenseStatus.Duplicate;
            case "DELETE":
                return SOLOServerLicenseStatus.Delete;
            case "EXPIRATION":
                return SOLOServerLicenseStatus.Expired;
            case "FRAUD":
                return SOLOServerLicenseStatus.Fraud;
            case "RETURNED":
                return SOLOServerLicenseStatus.Returned;
            case "UPGRADE":
                return SOLOServerLicenseStatus.Upgrade;
            case "VOID":
                return SOLOServerLicenseStatus.Void;
            }
            return SOLOServerLicenseStatus.Unknown;
        }

        protected virtual string AppendSessionCode(string xml)
        {
            // Leaves the text unchanged when it is empty, when validation is None, or when there
            // is no code and validation is not Required. Only otherwise is the text parsed and
            // passed to the XmlDocument overload.
            if (string.IsNullOrEmpty(xml) || SessionCodeValidation == SessionValidation.None || (string.IsNullOrEmpty(SessionCode) && SessionCodeValidation != SessionValidation.Required))
                return xml;
            XmlDocument tmpXml = new XmlDocument() { XmlResolver = null };
            tmpXml.LoadXml(xml);
            return AppendSessionCode(tmpXml);
        }

        protected virtual string AppendSessionCode(XmlDocument xml)
        {
            if (SessionCodeValidation == SessionValidation.None) return xml.OuterXml;
            string type = "";
            XmlNodeHelper.GetXmlNodeStringValue(xml.DocumentElement, "RequestType", out type);
            if (string.IsNullOrEmpty(type))
                XmlNodeHelper.GetXmlNodeStringValue(xml.DocumentElement, "Modifier", out type);
            // A request that already has a non-empty RequestType, or failing that a Modifier, is
            // returned unchanged.
            if (!string.IsNullOrEmpty(type))
                return xml.OuterXml;
            else if (string.IsNullOrEmpty(SessionCode)) {
                if (SessionCodeValidation != SessionValidation.Required) return xml.OuterXml;
                // Under Required an empty code is replaced with a new GUID so the request always
                // carries one.
                ResetSessionCode();
            }
            // The absolute path only matches when the root element is Request. In that case the
            // RequestType element holding the session code goes under it; otherwise it is appended
            // to whatever the root is.
            XmlElement sessionNode = (XmlElement)xml.DocumentElement.SelectSingleNode("/Request");
            if (sessionNode == null)
                XmlUtil.AppendToRoot(ref xml, "RequestType", SessionCode);
            else
                XmlUtil.AppendNewChild(ref xml, ref sessionNode, "RequestType", SessionCode);
            return xml.OuterXml;
        }

        public enum SOLOServerLicenseStatus
        {
            OK = 0,
            Duplicate,
            Fraud,
            Expired,
            Check,
            Upgrade,
            Void,
            Returned,
            Delete,
            Unknown
        }

        /// <summary>
        /// Sets how strictly ProcessResponse checks the echoed session code and whether
        /// AppendSessionCode adds one. Required also makes AppendSessionCode create a code when
        /// none is set.
        /// </summary>
        public enum SessionValidation
        {
            None = 0,
            WhenAvailable,
            Required
        }
    }
}
