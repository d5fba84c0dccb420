using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Text;

namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Handles the communication with web forms. This class contains methods that abstract 
    /// the HTTP communications in order to perform connections to web forms.
    /// </summary>
    public abstract class WebFormCall
    {
        /// <summary>
        /// Creates a web form call for the given URL and HTTP method.
        /// </summary>
        /// <param name="url">URL of the web form.</param>
        /// <param name="method">HTTP method to use.</param>
        public WebFormCall(string url, WebFormCallHttpMethod method)
        {
            Url = url;
            Method = method;
        }

        /// <summary>
        /// Gets/sets the URL of the web form that the current instance will communicate with.
        /// </summary>
        internal string Url { get; set; }

        /// <summary>
        /// Gets the HTTP method to use when communicating with the web form. For a post, the 
        /// parameters are sent via the content (body) of the HTTP request.
        /// </summary>
        internal WebFormCallHttpMethod Method { get; }

        /// <summary>
        /// Gets the parameters sent to the web form.
        /// </summary>
        internal NameValueCollection Headers { get; } = new NameValueCollection();

        /// <summary>
        /// Gets the contents of the body of the web form call.
        /// </summary>
        internal string FormBody
        {
            get
            {
                return CreateParameterString(Headers);
            }
        }

        private bool CallWebForm(string webFormUrl)
        {
            return CallWebForm(webFormUrl, true);
        }

        /// <summary>
        /// Gets the encoding of the post data being sent to the web form.
        /// </summary>
        public virtual System.Text.Encoding ContentEncoding { get; set; } = System.Text.Encoding.UTF8;

        /// <summary>
        /// Gets or sets the content type.
        /// </summary>
        public virtual string ContentType { get; set; } = StringResources.LookupString(37627);

        /// <summary>
        /// Gets the reference to the last exception that was encountered, if one occurred.
        /// </summary>
        public virtual System.Exception LastException { get; set; }

        /// <summary>
        /// Gets or sets an optional proxy object that will be used when communicating with the 
        /// web forms.
        /// </summary>
        public virtual System.Net.IWebProxy Proxy { get; set; } = null;

        /// <summary>
        /// Gets if the given proxy requires authentication.
        /// </summary>
        public virtual bool ProxyAuthenticationRequired { get; set; } = false;

        /// <summary>
        /// Gets the response received from the web server.
        /// </summary>
        public virtual string Response { get; set; } = "";

        /// <summary>
        /// Gets or sets whether only SSL should be used when performing the synchronization. 
        /// Default is false.
        /// 
        /// Warning: if this property is true, and HTTPS can't be used when synchronizing, then 
        /// the communication fails! Please see the LastException property to see the exception 
        /// that sets off the failed communication.
        /// </summary>
        public virtual bool RequireSsl { get; set; } = false;

        /// <summary>
        /// Gets the HTTP status code after performing a synchronization.
        /// </summary>
        public virtual int StatusCode { get; set; } = 0;

        /// <summary>
        /// Gets or sets the timeout value in milliseconds for the web request.
        /// </summary>
        public virtual int Timeout { get; set; } = LookupTables.GetInt(5);

        /// <summary>
        /// Represents the parameters passed to the WebFormCall object.
        /// </summary>
        /// <param name="parms">Parameters.</param>
        /// <returns>A string representation of the parameters, in POST data URI format.</returns>
        private string CreateParameterString(NameValueCollection parms)
        {
            var sb = new StringBuilder();
            foreach (var name in parms.Keys)
            {
                if (sb.Length > 0)
                    sb.Append(StringResources.LookupString(37670));

                sb.Append(name + StringResources.LookupString(37748));
                sb.Append(Uri.EscapeDataString(parms[(string)name]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Saves the HTTP response into the current object.
        /// </summary>
        /// <param name="httpResponse">HTTP response.</param>
        private void SaveHttpResponse(HttpResponseMessage httpResponse)
        {
            if (httpResponse == null)
                return;

            StatusCode = (int)httpResponse.StatusCode;

            using (var reader = new System.IO.StreamReader(httpResponse.Content.ReadAsStreamAsync().Result, ContentEncoding))
                Response = reader.ReadToEnd().ToString();
        }

        /// <summary>
        /// Performs an HTTP request with the provided web form URI. If the request fails, 
        /// fallback is allowed, SSL isn't required and the URI is an HTTPS address, the request 
        /// is repeated using HTTP.
        /// </summary>
        /// <param name="webFormUrl">Web form URI.</param>
        /// <param name="allowHttpFallback">Whether a failed HTTPS request may be repeated using HTTP.</param>
        private bool CallWebForm(string webFormUrl, bool allowHttpFallback)
        {
	        // Try uri using the HTTP connection method.
	        bool Success = false;
            HttpResponseMessage httpResponse = null;

            HttpClientHandler handler = new HttpClientHandler();
            handler.PreAuthenticate = true;
            handler.UseProxy = true;

	        try
	        {
                if (Proxy != null)
                {
                    if (new Uri(webFormUrl) != Proxy.GetProxy(new Uri(webFormUrl))) // if a proxy address was specified
                    {
                        var WProxy = new WebProxy();
                        WProxy.Address = Proxy.GetProxy(new Uri(webFormUrl));
                        WProxy.BypassProxyOnLocal = false;
                        WProxy.Credentials = Proxy.Credentials;
                        handler.Proxy = WProxy;
                    }

                    handler.DefaultProxyCredentials = Proxy.Credentials;
                }

                using (var httpClient = new HttpClient(handler))
                {
                    httpClient.Timeout = TimeSpan.FromMilliseconds(Timeout);

                    try
                    {
                        if (Method == WebFormCallHttpMethod.Get)
                        {
                            httpResponse = httpClient.GetAsync(webFormUrl).GetAwaiter().GetResult();
                        }
                        else
                        {
                            var stringContent = new StringContent(FormBody, ContentEncoding, StringResources.LookupString(38244));
                            httpResponse = httpClient.PostAsync(webFormUrl, stringContent).GetAwaiter().GetResult();
                        }

                        // If an error occurred, an exception will fire.
                        httpResponse.EnsureSuccessStatusCode();

                        // Save the response into the current object.
                        SaveHttpResponse(httpResponse); // Set "Response" and "StatusCode"

                        Success = true;
                    }
                    catch (HttpRequestException hre)
                    {
                        // If proxy authentication is required, then handle it.
                        if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            ProxyAuthenticationRequired = true;
                            Success = false;
                        }

                        // If an exception occurred, fallback is allowed, SSL isn't required, 
                        // and the web form URL is an HTTPS site, try repeating the web request
                        // using HTTP.
                        else if (allowHttpFallback && RequireSsl == false && webFormUrl.StartsWith(StringResources.LookupString(38281), StringComparison.OrdinalIgnoreCase))
                        {
                            webFormUrl = StringResources.LookupString(38274) + webFormUrl.Substring(LookupTables.GetInt(8));
                            Success = CallWebForm(webFormUrl, false);
                        }
                        else
                        {
                            Success = false;
                            LastException = hre;
                            SaveHttpResponse(httpResponse); // Set "Response" and "StatusCode"
                        }
                    }
                }
            }
	        catch (System.Exception ex)
	        {
                LastException = ex;
                Success = false;
	        }
	
	        return Success;
        }

        /// <summary>
        /// Performs the HTTP operations needed to call the web form.
        /// </summary>
        /// <returns>True if the call succeeded; otherwise false.</returns>
        public virtual bool CallWebForm()
        {
            return CallWebForm(Url);
        }
    }
}
