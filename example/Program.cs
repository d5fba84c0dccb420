namespace Example
{
    /// <summary>
    /// Shows what the library does, one topic at a time.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Identifiers.Run();
            Encryption.Run();
            License.Run();
            Web.Run(Stubs.LicenseServer.Start(0).Url);
            Plus4.Run();
            Network.Run(Stubs.LicenseServer.Start(0).Url);
        }
    }
}
