using System;
using System.Collections.Generic;
using System.Xml;
using com.garravan.Client.Licensing;

namespace Example
{
    /// <summary>
    /// Gathers this machine's system identifiers, prints them and their XML, reads the XML back and compares.
    /// </summary>
    internal static class Identifiers
    {
        internal static void Run()
        {
            Console.WriteLine("== System identifiers of this machine");
            SystemIdentifierAlgorithm[] algorithms =
            {
                new ComputerNameIdentifierAlgorithm(), new DomainNameIdentifierAlgorithm(), new UserNameIdentifierAlgorithm(),
                new ServerHostNameIdentifierAlgorithm(), new NicIdentifierAlgorithm(), new TpmIdentifierAlgorithm(),
                new HardDiskVolumeSerialIdentifierAlgorithm(), new BiosUuidIdentifierAlgorithm(),
                new ProcessorIdentifierAlgorithm(new[] { ProcessorIdentifierAlgorithmTypes.ProcessorName, ProcessorIdentifierAlgorithmTypes.ProcessorVendor }),
                new MacSerialNumberIdentifierAlgorithm(),
            };

            List<SystemIdentifier> identifiers = new List<SystemIdentifier>();
            foreach (SystemIdentifierAlgorithm algorithm in algorithms)
            {
                try
                {
                    List<SystemIdentifier> found = algorithm.GetIdentifiers();
                    Console.WriteLine("{0}: {1} identifier(s)", algorithm.GetType().Name, found.Count);
                    foreach (SystemIdentifier identifier in found)
                    {
                        Console.WriteLine("  {0,-22} {1,-30} {2}", identifier.Type, identifier.Name, identifier.Value);
                    }
                    identifiers.AddRange(found);
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0}: {1}", algorithm.GetType().Name, e.GetType().Name);
                }
            }
            identifiers.AddRange(new LicenseIDIdentifierAlgorithm().GetIdentifier(1234));

            XmlDocument xml = SystemIdentifier.GenerateActivationDataXml(identifiers);
            Console.WriteLine();
            Console.WriteLine("== Their XML");
            Console.WriteLine(xml.OuterXml);

            Console.WriteLine();
            Console.WriteLine("== Read back and compared");
            XmlNodeList nodes = xml.GetElementsByTagName("SystemIdentifier");
            int matching = 0;
            for (int i = 0; i < nodes.Count; i++)
            {
                SystemIdentifier read = null;
                if (SystemIdentifier.FromXmlString(nodes[i].OuterXml, ref read) && read == identifiers[i])
                {
                    matching++;
                }
            }
            Console.WriteLine("{0} of {1} identifiers read back equal", matching, identifiers.Count);

            SystemIdentifier changed = new ComputerNameIdentifier("ComputerName", Environment.MachineName + "-changed");
            Console.WriteLine("a changed computer name matches: {0}", identifiers.Exists(id => id == changed));
        }
    }
}
