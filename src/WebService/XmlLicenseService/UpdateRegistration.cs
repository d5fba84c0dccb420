/*
 * Reuses the Register request and response handling unchanged, only pointing it at the
 * UpdateRegistration operation with either a new XmlLicenseService or a caller-supplied client.
 */
namespace com.garravan.Client.WebService.XmlLicenseService
{
    using com.garravan.Client.Utils;

    public class UpdateRegistration : Register
    {
        public UpdateRegistration() : base("http://ws.licensing.example/LicenseGenerator/LicGen.asp", "UpdateRegistration", new XmlLicenseService(), null)
        {
        }

        public UpdateRegistration(XmlLicenseService client) : base("http://ws.licensing.example/LicenseGenerator/LicGen.asp", "UpdateRegistration", client, null)
        {
        }
    }
}
