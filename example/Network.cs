using System;
using System.Collections.Generic;
using System.IO;
using com.garravan.Client.Licensing;
using com.garravan.Client.Licensing.Network;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService.XmlNetworkFloatingService;

namespace Example
{
    // A network floating session opened against the stand-in licence server (stubs/LicenseServer), e.g.
    // Network.Run("http://127.0.0.1:8080/"): refused; then a file-based network semaphore (Windows file shares).
    internal static class Network
    {
        public static void Run(string url)
        {
            Console.WriteLine("== Network floating session against " + url);
            using (AuthorEncryptionKey key = new AuthorEncryptionKey("not a key", "not an envelope"))
            {
                string certificatePath = Path.Combine(Path.GetTempPath(), "example-network-session.xml");
                NetworkSession session = new NetworkSession(key, false, false, new List<SystemIdentifierAlgorithm>(), certificatePath, false);
                XmlNetworkFloatingService client = new XmlNetworkFloatingService() { Url = url + "XmlNetworkFloatingService.asmx" };
                bool opened = session.OpenSession(1, "password", client);
                Console.WriteLine("OpenSession: " + opened + ", error " + session.LastError.ErrorNumber + " (" + session.LastError.ErrorString + ")");
                Console.WriteLine("The server answered: " + session.LastWebServiceResponse);
            }

            Console.WriteLine("== Network semaphore");
            try
            {
                NetworkSemaphore semaphore = new NetworkSemaphore(Path.GetTempPath(), "seat", 2, false, 10, false);
                Console.WriteLine("Open: " + semaphore.Open() + ", seats active " + semaphore.SeatsActive);
            }
            catch (PlatformNotSupportedException ex)
            {
                Console.WriteLine("NetworkSemaphore: " + ex.Message);
            }
        }
    }
}
