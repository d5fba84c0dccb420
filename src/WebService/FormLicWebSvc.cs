namespace com.garravan.Client.WebService
{
    /// <summary>
    /// The default address of the legacy XmlLicenseService (Info_Check, Register, Update_Check, ...).
    /// </summary>
    internal static class FormLicWebSvc
    {
        internal static string GetUrl()
        {
            return "https://secure2.garravan.com/Server/XmlLicenseService.asmx";
        }
    }
}
