using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService;
using com.garravan.Client.WebService.XmlActivationService;
using com.garravan.Client.WebService.XmlLicenseFileService;
using com.garravan.Client.WebService.XmlLicenseService;
using Stubs;
using Xunit;

namespace Security.Tests
{
    public class WebServiceTests : IDisposable
    {
        private readonly LicenseServer server = LicenseServer.Start(0);

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void OnlineLicenseCallsStopAtTheAuthorKeyCheck()
        {
            AuthorEncryptionKey key = RefusedKey();
            Assert.NotEqual(LicenseError.ERROR_NONE, key.LastError.ErrorNumber);
            License license = new License(key, true, true, 7, "1.0", new List<SystemIdentifierAlgorithm>());
            string url = server.Url + "XmlActivationService.asmx";
            string content = "";
            // Status, refresh, deactivation and the counter need the installation a license was activated as.
            Assert.False(license.CheckInstallationStatus(url));
            Assert.Equal(ErrorCodes.RefreshRequestWithoutInstallationCode, license.LastError.Code);
            license = new InstalledLicense(key) { InstallationID = "installation" };
            Func<bool>[] calls =
            {
                () => license.ActivateOnline(1, "pw", url),
                () => license.ActivateInstallationLicenseFile(1, "pw", url, ref content),
                () => license.CheckInstallationStatus(url),
                () => license.RefreshLicense(url, ref content),
                () => license.DeactivateInstallation(url),
                () => license.DecrementLicenseCounter(url, 1),
            };
            foreach (Func<bool> call in calls)
            {
                Assert.False(call());
                Assert.Equal(key.LastError.ErrorNumber, license.LastError.ErrorNumber);
            }
            Assert.Equal("", content);
        }

        [Fact]
        public void ManualActivationRequestAndResponseAreRefusedWithoutTheAuthorKey()
        {
            AuthorEncryptionKey key = RefusedKey();
            License license = new License(key, true, true, 7, "1.0", new List<SystemIdentifierAlgorithm>());
            Assert.Equal("", license.GetActivationRequest(1, "pw"));
            Assert.Equal(key.LastError.ErrorNumber, license.LastError.ErrorNumber);
            Assert.False(license.ProcessActivationResponse("<WebServiceResponse><ResultSet>x</ResultSet><ResultCode>0</ResultCode></WebServiceResponse>"));
            Assert.Equal(key.LastError.ErrorNumber, license.LastError.ErrorNumber);
            ActivateInstallation call = new ActivateInstallation(key) { LicenseID = 1, Password = "pw" };
            string notXml = "Refused";
            Assert.False(call.ProcessResponse(ref notXml));
            Assert.Equal(LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE, call.LastError.ErrorNumber);
        }

        [Fact]
        public void LegacyLicenseServiceCallsReadTheServersRefusal()
        {
            XmlLicenseService client = new XmlLicenseService() { Url = server.Url + "XmlLicenseService.asmx" };
            WebServiceCall[] calls =
            {
                NewUpdateCheck(client.Url),
                new ValidateRegistration(client) { LicenseID = 1, Password = "pw" },
                new Register(client) { LicenseID = 1, Password = "pw", Company = "Co" },
                new UpdateRegistration(client) { LicenseID = 1, Password = "pw", NewPassword = "new" },
                new InfoCheck(client) { LicenseID = 1, Password = "pw" },
            };
            foreach (WebServiceCall call in calls)
            {
                Assert.False(call.CallWebService());
                Assert.Equal(LicenseServer.RefusalCode, call.ResultCode);
                Assert.Equal(LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE, call.LastError.ErrorNumber);
                Assert.Equal(LicenseServer.RefusalCode, call.LastError.ExtendedErrorNumber);
            }
            UpdateCheck unnamed = NewUpdateCheck(client.Url);
            unnamed.ProductUpdateName = "";
            Assert.False(unnamed.CallWebService());
            Assert.Equal(LicenseError.ERROR_INVALID_ARGUMENTS, unnamed.LastError.ErrorNumber);
        }

        [Fact]
        public void UpdateDownloadUrlIsSplitOnItsSeparator()
        {
            UpdateCheckDownloadUrl ftp = new UpdateCheckDownloadUrl("ftp://ftp:@files.example|0|/app.exe|user|secret");
            Assert.Equal("ftp://Anonymous:@files.example", ftp.ServerName);
            Assert.Equal(21, ftp.Port);
            Assert.Equal("/app.exe", ftp.PathOrFileName);
            Assert.Equal("user", ftp.UserName);
            Assert.Equal("secret", ftp.Password);
            Assert.Equal(8080, new UpdateCheckDownloadUrl("http://files.example|8080|app.exe").Port);
            UpdateCheckDownloadUrl plain = new UpdateCheckDownloadUrl("http://files.example/app.exe");
            Assert.Equal("http://files.example/app.exe", plain.ServerName);
            Assert.Equal(0, plain.Port);
        }

        [Fact]
        public void ManualRequestFileIsSavedAsOneHtmlDocument()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".htm");
            try
            {
                ManualRequestFile file = new ManualRequestFile("<Request>a+b=c&d</Request>", path) { RequestFormUrl = server.Url + "ManualRequest.aspx" };
                file.Save();
                string html = File.ReadAllText(path);
                Assert.Contains("<form action=\"" + server.Url + "ManualRequest.aspx?type=1\" method=\"post\">", html);
                Assert.Contains("value=\"<Request>a%2bb%3dc%26d</Request>\"", html);
                Assert.Matches(@"</body>\s*</html>$", html);
                Assert.Equal(1, html.Split("</html>").Length - 1);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void InternetConnectionIsTestedAgainstAServer()
        {
            Assert.True(new InternetConnectionInformation(server.Url).IsConnected);
            Assert.False(new InternetConnectionInformation(ClosedUrl(), 5000).IsConnected);
            Assert.True(new InternetConnectionInformation(ClosedUrl(), 5000, new WebProxy(server.Url)).ProxyRequired);
        }

        [Theory]
        [InlineData(200, "<WebServiceResponse><ResultCode>3241</ResultCode></WebServiceResponse>", LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE)]
        [InlineData(200, "Refused", LicenseError.ERROR_WEBSERVICE_CALL_FAILED)]
        [InlineData(500, "<WebServiceResponse><ResultSet>x</ResultSet><ResultCode>3241</ResultCode></WebServiceResponse>", LicenseError.ERROR_WEBSERVICE_CALL_FAILED)]
        public void ResponsesWithoutAResultSetOrXmlOrSuccessStatusAreRefused(int status, string body, int error)
        {
            using (FixedAnswer answer = new FixedAnswer(status, body))
            {
                UpdateCheck call = NewUpdateCheck(answer.Url);
                Assert.False(call.CallWebService());
                Assert.Equal(error, call.LastError.ErrorNumber);
                Assert.Equal(0, call.ResultCode);
            }
        }

        [Fact]
        public void AResultSetWithoutAResultCodeIsSuccess()
        {
            using (FixedAnswer answer = new FixedAnswer(200, "<WebServiceResponse><ResultSet>x</ResultSet><ReplacedBy>7</ReplacedBy></WebServiceResponse>"))
            {
                UpdateCheck call = NewUpdateCheck(answer.Url);
                Assert.True(call.CallWebService());
                Assert.Equal(7, call.ReplacedBy);
            }
        }

        private static UpdateCheck NewUpdateCheck(string url)
        {
            UpdateCheck call = new UpdateCheck() { LicenseID = 1, ProductUpdateName = "App", LanguageCode = "en", CurrentVersion = "1.0" };
            call.WebServiceClient.Url = url;
            return call;
        }

        private sealed class InstalledLicense : WritableLicense
        {
            public InstalledLicense(AuthorEncryptionKey key) : base(key, true, true, 7, "1.0", new List<SystemIdentifierAlgorithm>()) { }
        }

        private static AuthorEncryptionKey RefusedKey()
        {
            return new AuthorEncryptionKey("not the maker's envelope key", "not the maker's envelope");
        }

        // Answers every request with one status and body.
        private sealed class FixedAnswer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public readonly string Url = ClosedUrl();

            public FixedAnswer(int status, string body)
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = listener.GetContext();
                            byte[] bytes = Encoding.UTF8.GetBytes(body);
                            context.Response.StatusCode = status;
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        private static string ClosedUrl()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
