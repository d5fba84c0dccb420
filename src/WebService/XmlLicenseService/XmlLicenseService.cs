/*
 * Client for the XML license web service, created by the request classes in this namespace. The
 * constructor takes the endpoint from FormLicWebSvc and sets the credential flags. Each public
 * method sends a payload under one fixed operation name through the base SendRequest, throws the
 * stored exception on failure, and parses the reply text into a new XmlDocument. Methods that take
 * an XmlNode send only its InnerXml, while the S variants send their string unchanged.
 */
namespace com.garravan.Client.WebService.XmlLicenseService
{
    using System.Xml;

    public class XmlLicenseService : XmlWebService
    {
        public XmlLicenseService()
        {
            // For an endpoint that is not on the local file system, default credentials are only
            // marked as explicitly set, and UseDefaultCredentials keeps the value the base gave
            // it. A local file system endpoint turns default credentials on and clears that mark.
            this.Url = FormLicWebSvc.GetUrl();
            if (!base.IsLocalFileSystemWebService(this.Url))
            {
                base.m_UseDefaultCredentialsSetExplicitly = true;
            }
            else
            {
                base.UseDefaultCredentials = true;
                base.m_UseDefaultCredentialsSetExplicitly = false;
            }
        }

        public XmlNode InfoCheck(XmlNode xml)
        {
            // InnerXml drops the node's own start and end tags, so for an element <a><b/></a> only
            // <b/> is sent.
            ErrorInfo result = base.SendRequest(xml.InnerXml, "Info_Check");
            if (!result.IsSuccess)
            {
                // A failure surfaces as the exception held in the result rather than as a return
                // value, so callers must catch it.
                throw result.ExceptionResult;
            }
            // The reply is parsed with no XmlResolver so external resources are not fetched, and
            // malformed reply text makes LoadXml throw an XmlException. The document node itself
            // is returned, not its root element.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode InfoCheckS(string xml)
        {
            // In the string variant the text goes to SendRequest as given, without any wrapping
            // element.
            ErrorInfo result = base.SendRequest(xml, "Info_Check_S");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        /// <summary>
        /// This method and the ones after it repeat the same send, throw and parse steps; apart
        /// from XmlNode versus string input, only the operation name differs.
        /// </summary>
        public XmlNode Register(XmlNode xml)
        {
            ErrorInfo result = base.SendRequest(xml.InnerXml, "Register");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode RegisterS(string xml)
        {
            ErrorInfo result = base.SendRequest(xml, "Register_S");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode UpdateCheck(string xml)
        {
            ErrorInfo result = base.SendRequest(xml, "Update_Check");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode UpdateCheckS(string xml)
        {
            ErrorInfo result = base.SendRequest(xml, "Update_Check_S");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode UpdateRegistration(XmlNode xml)
        {
            ErrorInfo result = base.SendRequest(xml.InnerXml, "Update_Registration");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode UpdateRegistrationS(string xml)
        {
            ErrorInfo result = base.SendRequest(xml, "Update_Registration_S");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode ValidateRegistration(XmlNode xml)
        {
            ErrorInfo result = base.SendRequest(xml.InnerXml, "Validate_Registration");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }

        public XmlNode ValidateRegistrationS(string xml)
        {
            ErrorInfo result = base.SendRequest(xml, "Validate_Registration_S");
            if (!result.IsSuccess)
            {
                throw result.ExceptionResult;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(result.XmlResponse);
            return document;
        }
    }
}
