namespace com.garravan.Client.WebService.XmlNetwork
{
    /// <summary>
    /// The network floating web service: its default address, used by <see cref="XmlNetworkFloatingService.XmlNetworkFloatingService"/>.
    /// </summary>
    public static class XmlNetworkWebService
    {
        public const string NETWORK_SERVICE_URL = "https://secure2.garravan.com/Server/XmlNetworkFloatingService.asmx";
    }
}
