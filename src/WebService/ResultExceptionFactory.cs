namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Gives the exception a failed web service call carries, for the client to throw.
    /// </summary>
    internal static class ResultExceptionFactory
    {
        internal static System.Exception Create(CallWebServiceResult result)
        {
            return result.ExceptionResult;
        }
    }
}
