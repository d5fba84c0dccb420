/*
 * Sends each of the five floating session calls to the network service and turns the reply into
 * XML. Every method follows the same pattern. It posts the request through SendRequest under the
 * web method of the same name. On failure it rethrows the exception that SendRequest stored;
 * otherwise it parses the reply text into a new XmlDocument.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
    using System;
    using System.Net.Http;
    using System.Xml;

    using com.garravan.Client.WebService.XmlNetwork;

    public class XmlNetworkFloatingService : XmlWebService
    {
        public XmlNetworkFloatingService()
        {
            // The URL is the same one the XML network service uses.
            this.Url = XmlNetworkWebService.NETWORK_SERVICE_URL;

            // A localhost URL on port 1024 or higher turns default credentials on. The
            // UseDefaultCredentials setter also marks the value as set explicitly, so the next
            // line clears that mark again. Any other URL leaves UseDefaultCredentials false but
            // marks it as explicit.
            if (this.IsLocalFileSystemWebService(this.Url))
            {
                this.UseDefaultCredentials = true;
                this.m_UseDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.m_UseDefaultCredentialsSetExplicitly = true;
            }
        }

        public XmlNode OpenSession(string xml)
        {
            ErrorInfo webServiceResult = this.SendRequest(xml, "OpenSession");

            if (false == webServiceResult.ResultSuccess)
            {
                // When the post itself failed, this is the AggregateException thrown by the task
                // wait in SendRequest. A non-success HTTP status arrives as the
                // HttpRequestException from EnsureSuccessStatusCode.
                throw webServiceResult.Exception;
            }

            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs or entities named in the reply are not fetched; a
            // reply that is not well-formed XML makes LoadXml throw an XmlException.
            document.XmlResolver = null;
            document.LoadXml(webServiceResult.Result);
            return document;
        }

        public XmlNode PollSession(string xml)
        {
            ErrorInfo webServiceResult = this.SendRequest(xml, "PollSession");

            if (false == webServiceResult.ResultSuccess)
            {
                throw webServiceResult.Exception;
            }

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(webServiceResult.Result);
            return document;
        }

        public XmlNode CloseSession(string xml)
        {
            ErrorInfo webServiceResult = this.SendRequest(xml, "CloseSession");

            if (false == webServiceResult.ResultSuccess)
            {
                throw webServiceResult.Exception;
            }

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(webServiceResult.Result);
            return document;
        }

        public XmlNode CheckoutSession(string xml)
        {
            ErrorInfo webServiceResult = this.SendRequest(xml, "CheckoutSession");

            if (false == webServiceResult.ResultSuccess)
            {
                throw webServiceResult.Exception;
            }

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(webServiceResult.Result);
            return document;
        }

        public XmlNode CheckinSession(string xml)
        {
            ErrorInfo webServiceResult = this.SendRequest(xml, "CheckinSession");

            if (false == webServiceResult.ResultSuccess)
            {
                throw webServiceResult.Exception;
            }

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(webServiceResult.Result);
            return document;
        }
    }
}
