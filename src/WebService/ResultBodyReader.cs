namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Reads the XML body a web service call returned.
    /// </summary>
    internal static class ResultBodyReader
    {
        internal static string GetBody(CallWebServiceResult result)
        {
            return result.XmlResponse;
        }

        internal static string ReadBody(CallWebServiceResult result)
        {
            return result.XmlResponse;
        }
    }
}
