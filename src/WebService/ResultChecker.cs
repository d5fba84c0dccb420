namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Reads whether a web service call succeeded.
    /// </summary>
    internal static class ResultChecker
    {
        internal static bool IsSuccess(CallWebServiceResult result)
        {
            return result.IsSuccess;
        }
    }
}
