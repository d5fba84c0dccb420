using System;
using System.IO;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService;
using com.garravan.Client.WebService.XmlActivationService;
using com.garravan.Client.WebService.XmlLicenseFileService;
using com.garravan.Client.WebService.XmlLicenseService;

namespace Example
{
    // The web-service calls against the stand-in licence server (stubs/LicenseServer), e.g.
    // Web.Run("http://127.0.0.1:8080/"): each call prints the server's refusal or the author-key check's error.
    internal static class Web
    {
        public static void Run(string url)
        {
            Console.WriteLine("== Web service calls against " + url);
            Console.WriteLine("Internet connection test: " + new InternetConnectionInformation(url).IsConnected);

            XmlLicenseService legacy = new XmlLicenseService() { Url = url + "XmlLicenseService.asmx" };
            UpdateCheck update = new UpdateCheck() { LicenseID = 1, ProductUpdateName = "Example", LanguageCode = "en", CurrentVersion = "1.0" };
            update.WebServiceClient = legacy;
            Report("UpdateCheck", update);
            Report("ValidateRegistration", new ValidateRegistration(legacy) { LicenseID = 1, Password = "pw" });
            Report("Register", new Register(legacy) { LicenseID = 1, Password = "pw", Company = "Example Co" });
            Report("UpdateRegistration", new UpdateRegistration(legacy) { LicenseID = 1, Password = "pw", NewPassword = "new" });
            Report("InfoCheck", new InfoCheck(legacy) { LicenseID = 1, Password = "pw" });
            UpdateCheckDownloadUrl download = new UpdateCheckDownloadUrl("ftp://ftp:@files.example|0|/app.exe");
            Console.WriteLine("Download URL: server " + download.ServerName + ", port " + download.Port + ", file " + download.PathOrFileName);

            // The signed calls start with the library's own licence check, which refuses every envelope here.
            AuthorEncryptionKey key = new AuthorEncryptionKey("not the maker's envelope key", "not the maker's envelope");
            XmlActivationService activation = new XmlActivationService() { Url = url + "XmlActivationService.asmx" };
            Report("ActivateInstallation", new ActivateInstallation(activation, key) { LicenseID = 1, Password = "pw" });
            Report("ActivateInstallationLicenseFile", new ActivateInstallationLicenseFile(activation, key) { LicenseID = 1, Password = "pw" });
            Report("CheckInstallationStatus", new CheckInstallationStatus(activation, key) { InstallationID = "example" });
            Report("DeactivateInstallation", new DeactivateInstallation(activation, key) { InstallationID = "example" });
            Report("DecrementLicenseCounter", new DecrementLicenseCounter(activation, key) { InstallationID = "example" });
            Report("GetLicenseFile", new GetLicenseFile(new XmlLicenseFileService() { Url = url + "XmlLicenseFileService.asmx" }, key) { InstallationID = "example" });
            ActivateInstallation manual = new ActivateInstallation(activation, key) { LicenseID = 1, Password = "pw" };
            string request = manual.Request();
            Console.WriteLine("Manual activation request: " + (request.Length > 0 ? request.Length + " characters" : "none, error " + manual.LastError.ErrorNumber + " " + manual.LastError.ErrorString));

            string path = Path.Combine(Path.GetTempPath(), "ManualRequest.htm");
            new ManualRequestFile("<ActivationRequest>example</ActivationRequest>", path) { RequestFormUrl = url + "ManualRequest.aspx" }.Save();
            Console.WriteLine("Manual request file written: " + path);
        }

        private static void Report(string name, WebServiceCall call)
        {
            if (call.CallWebService())
                Console.WriteLine(name + ": accepted");
            else
                Console.WriteLine(name + ": refused, error " + call.LastError.ErrorNumber + " (" + call.LastError.ErrorString + "), server code " + call.LastError.ExtendedErrorNumber);
        }
    }
}
