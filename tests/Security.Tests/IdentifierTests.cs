using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using Xunit;

namespace Security.Tests
{
    public class IdentifierTests
    {
        private static List<SystemIdentifier> GatherHere()
        {
            SystemIdentifierAlgorithm[] algorithms =
            {
                new ComputerNameIdentifierAlgorithm(), new DomainNameIdentifierAlgorithm(), new UserNameIdentifierAlgorithm(),
                new ServerHostNameIdentifierAlgorithm(), new NicIdentifierAlgorithm(), new TpmIdentifierAlgorithm(),
                new HardDiskVolumeSerialIdentifierAlgorithm(HardDiskVolumeSerialFilterType.OperatingSystemRootVolume),
            };
            List<SystemIdentifier> identifiers = algorithms.SelectMany(a => a.GetIdentifiers()).ToList();
            identifiers.AddRange(new LicenseIDIdentifierAlgorithm().GetIdentifier(1234));
            identifiers.Add(new CustomSystemIdentifier("Seat", "seat-7", null, "Seat"));
            return identifiers;
        }

        [Fact]
        public void ThisMachinesIdentifiersAreGathered()
        {
            List<SystemIdentifier> ids = GatherHere();
            foreach (string type in new[] { "ComputerName", "DomainName", "UserName", "ServerHostName", "NicIdentifier", "TpmIdentifier", "HardDiskVolumeSerial", "LicenseIDIdentifier", "Seat" })
            {
                Assert.Contains(ids, id => id.Type == type && !string.IsNullOrEmpty(id.Value));
            }
            Assert.Equal(Environment.MachineName, ids.First(id => id is ComputerNameIdentifier).Value);
            Assert.Equal("HardDiskVolumeSerial_root", ids.Single(id => id is HardDiskVolumeSerialIdentifier).Name);
            Assert.Equal(new MachineProfile("/").DriveLabel, new MachineProfile().DriveLabel);
        }

        [Fact]
        public void IdentifiersWrittenAsXmlReadBackEqual()
        {
            List<SystemIdentifier> ids = GatherHere();
            XmlDocument xml = SystemIdentifier.GenerateActivationDataXml(ids);

            XmlNodeList nodes = xml.GetElementsByTagName("SystemIdentifier");
            Assert.Equal(ids.Count, nodes.Count);
            for (int i = 0; i < ids.Count; i++)
            {
                SystemIdentifier read = null;
                Assert.True(SystemIdentifier.FromXmlString(nodes[i].OuterXml, ref read));
                Assert.True(read == ids[i] && read.IsMatch(ids[i]));
                Assert.Equal(ids[i].Name, read.Name);
            }
        }

        [Fact]
        public void AChangedValueNoLongerMatches()
        {
            SystemIdentifier stored = null;
            Assert.True(SystemIdentifier.TryParse(new ComputerNameIdentifier("ComputerName", "alpha").ToXml().OuterXml, out stored));

            Assert.True(stored == new ComputerNameIdentifier("ComputerName", "alpha"));
            Assert.False(stored == new ComputerNameIdentifier("ComputerName", "alphb"));
            Assert.False(stored == new DomainNameIdentifier("ComputerName", "alpha"));
        }

        [Theory]
        [InlineData("ComputerName", typeof(ComputerNameIdentifier))]
        [InlineData("DomainName", typeof(DomainNameIdentifier))]
        [InlineData("UserName", typeof(UserNameIdentifier))]
        [InlineData("LicenseIDIdentifier", typeof(LicenseIDIdentifier))]
        [InlineData("NicIdentifier", typeof(NicIdentifier))]
        [InlineData("ServerHostName", typeof(ServerHostNameIdentifier))]
        [InlineData("TpmIdentifier", typeof(TpmIdentifier))]
        [InlineData("MacSerialNumberIdentifier", typeof(MacSerialNumberIdentifier))]
        [InlineData("ProcessorName", typeof(CustomSystemIdentifier))]
        public void EachTypeParsesToItsClass(string type, Type expected)
        {
            SystemIdentifier id;
            Assert.True(SystemIdentifier.TryParse("<SystemIdentifier name=\"n1\" type=\"" + type + "\" hash=\"h\"/>", out id));
            Assert.IsType(expected, id);
            Assert.Equal(type, id.Type);
            Assert.Equal("n1", id.Name);

            Assert.True(SystemIdentifier.TryParse("<SystemIdentifier><Name>n2</Name><FingerPrint>" + type + "</FingerPrint><Hash>h</Hash></SystemIdentifier>", out id));
            Assert.Equal("h", id.ValueHash);
            Assert.Equal("n2", id.Name);
        }

        [Fact]
        public void UnparsableXmlIsRefused()
        {
            SystemIdentifier id;
            Assert.False(SystemIdentifier.TryParse("<SystemIdentifier", out id));
            Assert.False(SystemIdentifier.TryParse("<Other/>", out id));
            Assert.Null(id);
        }

        [Fact]
        public void PlatformFiltersKeepWindowsAndMacSourcesOut()
        {
            Assert.Empty(new ProcessorIdentifierAlgorithm(new[] { ProcessorIdentifierAlgorithmTypes.ProcessorName }).GetIdentifiers());
            Assert.Empty(new BiosUuidIdentifierAlgorithm().GetIdentifiers());
            Assert.Throws<PlatformNotSupportedException>(() => new MacSerialNumberIdentifierAlgorithm().GetIdentifiers());
            Assert.Throws<PlatformNotSupportedException>(() => new HardDiskVolumeSerialIdentifierAlgorithm().GetIdentifiers(HardDiskVolumeSerialFilterType.WmiFixedOnly));
            List<SystemIdentifier> volumes = new HardDiskVolumeSerialIdentifierAlgorithm().GetIdentifiers();
            Assert.Contains(volumes, id => id.Name == "HardDiskVolumeSerial_root-proc");
            Assert.Contains(volumes, id => id.Name == "HardDiskVolumeSerial_root");
        }

        [Fact]
        public void CommandsFillingTheirPipesOrOverrunningTheTimeoutDoNotHang()
        {
            ProcessRunner runner = new ProcessRunner { FileName = "sh", Arguments = "-c \"head -c 200000 /dev/zero >&2; echo done\"" };
            Assert.True(Task.Run(runner.RunWithTimeout).Wait(20000));
            Assert.Equal("done", runner.Output.Trim());
            CommandProcessor processor = new CommandProcessor { Command = "sh", Arguments = runner.Arguments };
            Assert.True(Task.Run(processor.Run).Wait(20000));
            Assert.Equal("done", processor.StandardOutput.Trim());

            Assert.True(Task.Run(new ProcessRunner { FileName = "sleep", Arguments = "60", TimeoutMs = 500 }.RunWithTimeout).Wait(20000));
            Assert.True(Task.Run(new CommandProcessor { Command = "sleep", Arguments = "60", TimeOutSeconds = 1 }.Run).Wait(20000));
        }

        [Fact]
        public void LicenseDataObjectsWriteAndReadBackTheSameXml()
        {
            LicenseAuthor author = new LicenseAuthor { IsEditable = true };
            author.AuthorID = 7; author.CompanyName = "Acme"; author.SupportEmail = "s@acme.test"; author.CustomData = "<x>1</x>";
            LicenseCustomer customer = new LicenseCustomer { IsEditable = true };
            customer.CustomerID = 8; customer.CompanyName = "Buyer"; customer.City = "Oslo"; customer.NotifyPartners = true; customer.Unregistered = false;
            LicenseDistributor distributor = new LicenseDistributor { IsEditable = true };
            distributor.DistributorID = 9; distributor.CompanyName = "Reseller"; distributor.Address3 = "Floor 3";
            LicenseProduct product = new LicenseProduct { IsEditable = true };
            product.ProductID = 10; product.ProductName = "Tool"; product.CustomData = "<c/>";
            LicenseProductOption option = new LicenseProductOption { IsEditable = true };
            option.ProdOptionID = 11; option.OptionType = LicenseProductOption.ProductOptionType.VolumeLicense; option.CustomData = "<d>2</d>";
            LicenseGroup group = new LicenseGroup { IsEditable = true };
            group.LicenseGroupID = 12; group.LicenseGroupName = "Team";
            LicenseValidationOptions options = new LicenseValidationOptions(13, "Strict", true, 1, 2, 3);

            XmlDocument license = XmlUtil.CreateDocument("ProductKey");
            XmlElement key = XmlUtil.SetDocumentElement(ref license, "ProductKey", "");
            key = XmlUtil.AppendNewChild(ref license, ref key, "Key", "");
            foreach (XmlDocument part in new[] { author.ToXml(), customer.ToXml(), distributor.ToXml(), product.ToXml(), option.ToXml(), group.ToXml(), options.ToXml() })
            {
                XmlUtil.AppendNewChild(ref license, ref key, part);
            }
            XmlNode root = license.DocumentElement;

            LicenseAuthor a = new LicenseAuthor(root);
            Assert.Equal((7, "Acme", "s@acme.test", "<x>1</x>"), (a.AuthorID, a.CompanyName, a.SupportEmail, a.CustomData));
            LicenseCustomer c = new LicenseCustomer(root);
            Assert.Equal((8, "Buyer", "Oslo", true, false), (c.CustomerID, c.CompanyName, c.City, c.NotifyPartners, c.Unregistered));
            LicenseDistributor d = new LicenseDistributor(root);
            Assert.Equal((9, "Reseller", "Floor 3"), (d.DistributorID, d.CompanyName, d.Address3));
            LicenseProduct p = new LicenseProduct(root);
            Assert.Equal((10, 10, "Tool", "<c />"), (p.ID, p.ProductID, p.ProductName, p.CustomData));
            LicenseProductOption o = new LicenseProductOption(root);
            Assert.Equal((11, LicenseProductOption.ProductOptionType.VolumeLicense, "<d>2</d>"), (o.ID, o.OptionType, o.CustomData));
            LicenseGroup g = new LicenseGroup(root);
            Assert.Equal((12, "Team"), (g.LicenseGroupID, g.LicenseGroupName));
            LicenseValidationOptions v = new LicenseValidationOptions(root);
            Assert.Equal((13, "Strict", true, 1, 2, 3), (v.LicenseValidationOptionID, v.LicenseValidationOptionName, v.RefreshLicenseAlwaysRequired,
                v.RefreshLicenseAttemptFrequency, v.RefreshLicenseRequireFrequency, v.RefreshLicenseRequireWarningPeriod));
            Assert.Equal("ProductKey/Key", license.DocumentElement.Name + "/" + key.Name);
        }
    }
}
