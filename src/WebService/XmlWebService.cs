/*
 * Posts XML requests over HTTP to web methods under a base URL and returns the outcome as an
 * ErrorInfo instead of throwing. Callers set the URL, proxy, credentials, redirect and timeout
 * properties first. SendRequest reads them each time to build a new handler and HttpClient, so a
 * change applies to the next request. The text of the last successful response is kept for
 * LastWebServiceResponse.
 */
namespace com.garravan.Client.WebService
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    public class XmlWebService
    {
        protected bool m_UseDefaultCredentials;

        /// <summary>
        /// The UseDefaultCredentials setter sets this to true, and subclasses may write it directly
        /// to record whether the value counts as chosen explicitly.
        /// </summary>
        protected bool m_UseDefaultCredentialsSetExplicitly;

        private string m_LastWebServiceResponse = string.Empty;

        private string m_Url = string.Empty;

        private bool m_AllowAutoRedirect;

        private IWebProxy m_Proxy;

        private ICredentials m_Credentials;

        private bool m_PreAuthenticate;

        /// <summary>
        /// Milliseconds, as passed to Task.Wait in SendRequest; the starting value comes from the
        /// lookup table.
        /// </summary>
        private int m_Timeout = LookupTables.GetInt(23);

        public string Url
        {
            get
            {
                return m_Url;
            }
            set
            {
                m_Url = value;
            }
        }

        public bool AllowAutoRedirect
        {
            get
            {
                return m_AllowAutoRedirect;
            }
            set
            {
                m_AllowAutoRedirect = value;
            }
        }

        public IWebProxy Proxy
        {
            get
            {
                return m_Proxy;
            }
            set
            {
                m_Proxy = value;
            }
        }

        public ICredentials Credentials
        {
            get
            {
                return m_Credentials;
            }
            set
            {
                m_Credentials = value;
            }
        }

        public bool PreAuthenticate
        {
            get
            {
                return m_PreAuthenticate;
            }
            set
            {
                m_PreAuthenticate = value;
            }
        }

        public int Timeout
        {
            get
            {
                return m_Timeout;
            }
            set
            {
                m_Timeout = value;
            }
        }

        public string LastWebServiceResponse
        {
            get { return m_LastWebServiceResponse; }
        }

        public bool UseDefaultCredentials
        {
            get
            {
                return m_UseDefaultCredentials;
            }
            set
            {
                m_UseDefaultCredentials = value;
                m_UseDefaultCredentialsSetExplicitly = true;
            }
        }

        public bool IsLocalFileSystemWebService(string url)
        {
            bool flag;

            if (String.IsNullOrEmpty(url))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }

            if (flag == false)
            {
                return false;
            }

            Uri uri = new Uri(url);
            if (uri.Port >= 1024 && String.Compare(uri.Host, "localhost", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Request failures do not escape as exceptions: each one is returned inside an ErrorInfo
        /// whose success flag is false.
        /// </summary>
        internal virtual ErrorInfo SendRequest(string webMethodData, string webMethod)
        {
            string webServiceResponse = "";
            HttpClientHandler handler = new HttpClientHandler();

            string webMethodUri = string.Format("{0}/{1}", this.Url, webMethod);

            handler.PreAuthenticate = this.PreAuthenticate;

            handler.AllowAutoRedirect = this.AllowAutoRedirect;

            handler.UseDefaultCredentials = this.UseDefaultCredentials;

            // Proxy and credential setup runs only when one of them is given, and an error here
            // returns a failure with a null result before any request is sent.
            if (null != this.Proxy || null != this.Credentials)
            {
                try
                {
                    if (null != this.Proxy)
                    {
                        WebProxy proxy = new WebProxy();
                        // GetProxy returns the target URI itself when that address bypasses the
                        // proxy, so the handler gets a proxy only when a different address comes
                        // back. Proxy credentials fall back to Credentials when the proxy has
                        // none.
                        if (new Uri(webMethodUri) != this.Proxy.GetProxy(new Uri(webMethodUri)))
                        {
                            proxy.Address = this.Proxy.GetProxy(new Uri(webMethodUri));
                            proxy.BypassProxyOnLocal = false;
                            proxy.UseDefaultCredentials = this.UseDefaultCredentials;
                            proxy.Credentials = (null != this.Proxy.Credentials) ? this.Proxy.Credentials : this.Credentials;
                            handler.Proxy = proxy;
                        }
                    }
                    handler.DefaultProxyCredentials = this.Credentials;
                }
                catch (Exception e)
                {
                    return new ErrorInfo(false, e, null);
                }
            }

            try
            {
                using (HttpClient httpClient = new HttpClient(handler))
                {
                    // The XML goes URL-encoded into a single form field named Data, and the body
                    // is encoded as ISO-8859-1.
                    string webData = string.Format("Data={0}", WebUtility.UrlEncode(webMethodData));

                    StringContent content = new StringContent(webData, Encoding.GetEncoding("iso-8859-1"), "application/x-www-form-urlencoded");

                    // Task.Run unwraps the async lambda, so webTask completes with the HTTP
                    // response itself rather than with a nested task.
                    Task<HttpResponseMessage> webTask = Task.Run(() => httpClient.PostAsync(new Uri(webMethodUri), content));

                    // Sending and reading the body each get the full Timeout, so a slow call can
                    // take nearly twice Timeout before it fails.
                    if (!webTask.Wait(this.Timeout))
                    {
                        throw new Exception("The web request has timed out.  Please check your network connection and try again.");
                    }

                    HttpResponseMessage responseMessage = webTask.Result;

                    // A non-success status throws here, and the catch returns it as a failure with
                    // the response text still empty.
                    responseMessage.EnsureSuccessStatusCode();

                    Task<string> readTask = Task.Run(() => responseMessage.Content.ReadAsStringAsync());

                    if (readTask.Wait(this.Timeout) == false)
                    {
                        throw new Exception("The web request has timed out.  Please check your network connection and try again.");
                    }

                    webServiceResponse = readTask.Result;

                    // Only updated once the whole body has been read, so a failed request leaves
                    // the previous value in place.
                    this.m_LastWebServiceResponse = webServiceResponse;
                }
            }
            catch (Exception e)
            {
                return new ErrorInfo(false, e, webServiceResponse);
            }

            return new ErrorInfo(true, null, webServiceResponse);
        }
    }
}
