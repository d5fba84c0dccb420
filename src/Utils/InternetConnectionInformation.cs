/*
 * Probes reachability by sending one blocking HTTP GET to a test URL, optionally through a
 * caller-supplied proxy, and records whether it succeeded and whether the proxy demanded
 * authentication. Every constructor runs the probe immediately, so assigning Proxy afterwards has
 * no effect until RunTestRequest is called again. IsConnected, ProxyRequired and
 * ProxyAuthenticationRequired read the state the runs leave behind.
 */
using System;
using System.Net;
using System.Net.Http;

namespace com.garravan.Client.Utils {
    public class InternetConnectionInformation {
        private bool isConnected;
        private IWebProxy proxy;
        private bool proxyAuthenticationRequired;
        private string testUrl = StringResources.LookupString(41691);
        private string testResult_ProxyAddress = "";
        /// <summary>
        /// Timeout in milliseconds, applied to HttpClient.Timeout on each run.
        /// </summary>
        private int testTimeout = LookupTables.GetInt(23);

        public InternetConnectionInformation() {
            RunTestRequest();
        }

        public InternetConnectionInformation(string testUrl) {
            this.testUrl = testUrl;
            RunTestRequest();
        }

        public InternetConnectionInformation(string testUrl, int testTimeout) {
            this.testUrl = testUrl;
            this.testTimeout = testTimeout;
            RunTestRequest();
        }

        public InternetConnectionInformation(string testUrl, int testTimeout, IWebProxy proxy) {
            this.testUrl = testUrl;
            this.testTimeout = testTimeout;
            this.proxy = proxy;
            RunTestRequest();
        }

        public bool IsConnected => isConnected;
        public IWebProxy Proxy {
            get => proxy;
            set => proxy = value;
        }

        public bool ProxyRequired {
            get {
                // True when a proxy was supplied and a run routed the test URL through it, or when
                // a run was answered with status 407.
                if ((proxy != null) && !string.IsNullOrEmpty(testResult_ProxyAddress)) {
                    return true;
                }

                if (ProxyAuthenticationRequired) {
                    return true;
                }

                return false;
            }
        }

        public bool ProxyAuthenticationRequired => proxyAuthenticationRequired;

        public bool RunTestRequest() {
            bool success = false;

            HttpClientHandler msgHandler = new HttpClientHandler();
            if (proxy != null) {
                WebProxy msgProxy = null;

                msgHandler.UseProxy = true;
                // IWebProxy.GetProxy returns the destination itself when the proxy would be
                // bypassed. An explicit WebProxy is therefore built, and its address recorded,
                // only when the URL is actually routed through a proxy.
                if (new Uri(testUrl) != proxy.GetProxy(new Uri(testUrl))) {
                    msgProxy = new WebProxy();
                    msgProxy.Address = proxy.GetProxy(new Uri(testUrl));
                    msgProxy.BypassProxyOnLocal = false;
                    msgProxy.Credentials = proxy.Credentials;
                    msgHandler.Proxy = msgProxy;
                    testResult_ProxyAddress = msgProxy.Address?.ToString();
                }

                msgHandler.DefaultProxyCredentials = proxy.Credentials;
                msgHandler.PreAuthenticate = true;
            }

            using (HttpClient httpClient = new HttpClient(msgHandler)) {
                try {
                    HttpResponseMessage response = null;

                    httpClient.Timeout = TimeSpan.FromMilliseconds(testTimeout);
                    try {
                        // Blocks on the asynchronous call. A timeout or network error throws
                        // before response is assigned, which leaves response null so that only
                        // IsConnected turns false.
                        response = httpClient.GetAsync(testUrl).Result;
                        response.EnsureSuccessStatusCode();

                        success = true;
                    } catch (Exception ex) {
                        if ((response != null) && (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)) {
                            // Nothing here resets this flag or the recorded proxy address, so once
                            // set they persist across later runs.
                            proxyAuthenticationRequired = true;
                        }
                    }
                } finally {
                    if (httpClient != null) {
                        ((IDisposable)httpClient).Dispose();
                    }
                }
            }

            isConnected = success;
            return success;
        }
    }
}
