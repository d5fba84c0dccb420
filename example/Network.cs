using System;
using System.Collections.Generic;
using System.IO;
using com.garravan.Client.Licensing;
using com.garravan.Client.Licensing.Network;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService.XmlNetworkFloatingService;

/// <summary>
/// A network floating session opened against the stand-in licence server (refused), and a file-based
/// network semaphore (it serves Windows file shares).
/// </summary>
internal static class Network
{
    public static void Run(string url)
    {
        Console.WriteLine("== Network floating session and network semaphore");
        using (AuthorEncryptionKey key = new AuthorEncryptionKey("not a key", "not an envelope"))
        {
            string certificatePath = Path.Combine(Path.GetTempPath(), "example-network-session.xml");
            NetworkSession session = new NetworkSession(key, false, false, new List<SystemIdentifierAlgorithm>(), certificatePath, false);
            XmlNetworkFloatingService client = new XmlNetworkFloatingService();
            client.Url = url + "XmlNetworkFloatingService.asmx";
            bool opened = session.OpenSession(1, "password", client);
            Console.WriteLine("OpenSession: {0}, error {1} ({2})", opened, session.LastError.ErrorNumber, session.LastError.ErrorString);
            Console.WriteLine("The server answered: {0}", session.LastWebServiceResponse);
        }

        try
        {
            NetworkSemaphore semaphore = new NetworkSemaphore(Path.GetTempPath(), "seat", 2, false, 10, false);
            Console.WriteLine("NetworkSemaphore created: Open() = {0}", semaphore.Open());
        }
        catch (PlatformNotSupportedException ex)
        {
            Console.WriteLine("NetworkSemaphore: {0}", ex.Message);
        }
    }
}
