using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using com.garravan.Client.Utils.SystemComponent;
using Xunit;

namespace Security.Tests
{
    public class LicenseTests : IDisposable
    {
        class TestLicense : WritableLicense
        {
            public TestLicense(AuthorEncryptionKey key, params SystemIdentifierAlgorithm[] algorithms)
                : base(key, true, true, 7, "1.0", new List<SystemIdentifierAlgorithm>(algorithms)) { }
        }

        // An envelope that is not the maker's: the author key is refused.
        readonly AuthorEncryptionKey key = new AuthorEncryptionKey(Convert.ToBase64String(new byte[48]), "bm90IGFuIGVudmVsb3Bl");
        readonly string dir = Directory.CreateTempSubdirectory("license-tests").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LoadAndWriteStopAtTheAuthorKeyCheck()
        {
            Assert.False(key.IsValid);
            TestLicense license = new TestLicense(key);
            string path = Path.Combine(dir, "license.xml");
            File.WriteAllText(path, "<ProductKey><Key><LicenseID>1</LicenseID></Key></ProductKey>");

            Assert.False(license.LoadFile(path));
            Assert.Equal(ErrorCodes.DllNotSetCode, license.LastError.Code);
            Assert.Equal(0, license.LicenseID);
            Assert.False(license.Load(File.ReadAllText(path)));
            Assert.Equal(key.LastError.Code, license.LastError.Code);

            license = new TestLicense(key);
            Assert.False(license.WriteLicenseFile(Path.Combine(dir, "out.xml")));
            Assert.Equal(ErrorCodes.DllNotSetCode, license.LastError.Code);
            Assert.False(File.Exists(Path.Combine(dir, "out.xml")));
        }

        [Fact]
        public void LicenseXmlHoldsWhatTheLoaderReads()
        {
            TestLicense license = new TestLicense(key, new ComputerNameIdentifierAlgorithm());
            license.LicenseID = 12;
            license.EffectiveEndDate = new DateTime(2030, 1, 2, 0, 0, 0, DateTimeKind.Utc);
            license.Product.ProductID = 5;
            XmlDocument xml = license.ToXml();

            Assert.Equal("12", xml.SelectSingleNode("/ProductKey/Key/LicenseID").InnerText);
            Assert.Equal("5", xml.SelectSingleNode("/ProductKey/Key/Product").InnerText);
            Assert.NotNull(xml.SelectSingleNode("/ProductKey/Key/EffectiveEndDate"));
            Assert.NotNull(xml.SelectSingleNode("/ProductKey/Key/LastUpdated"));
            // The identifiers are written under the element name License reads them back from.
            XmlNodeList identifiers = xml.GetElementsByTagName("SystemIdentifier");
            Assert.Equal(1, identifiers.Count);
            SystemIdentifier id = null;
            Assert.True(SystemIdentifier.FromXmlString(identifiers[0].OuterXml, ref id));
            Assert.True(id == license.CurrentIdentifiers[0]);
        }

        [Fact]
        public void EffectiveDatesAreEnforced()
        {
            TestLicense license = new TestLicense(key);
            license.EffectiveStartDate = DateTime.UtcNow.AddDays(1);
            license.EffectiveEndDate = DateTime.UtcNow.AddDays(30);
            LicenseEffectiveDateValidation validation = new LicenseEffectiveDateValidation(license);
            Assert.False(validation.Validate());
            Assert.Equal(LicenseError.ERROR_LICENSE_NOT_EFFECTIVE_YET, validation.LastError.Code);

            license.EffectiveStartDate = DateTime.UtcNow.AddDays(-30);
            license.EffectiveEndDate = DateTime.UtcNow.AddDays(-1);
            Assert.False(validation.Validate());
            Assert.Equal(LicenseError.ERROR_LICENSE_EXPIRED, validation.LastError.Code);
            Assert.Equal("License is expired.", validation.LastError.ErrorString);

            license.EffectiveEndDate = DateTime.UtcNow.AddDays(30);
            license.SignatureDate = DateTime.UtcNow.AddDays(2);
            Assert.False(validation.Validate());
            Assert.Equal(LicenseError.ERROR_SYSTEM_TIME_INVALID, validation.LastError.Code);

            license.SignatureDate = DateTime.UtcNow;
            Assert.True(validation.Validate());
        }

        [Fact]
        public void AnotherProductIsRefused()
        {
            TestLicense license = new TestLicense(key);
            license.Product.ProductID = 5;
            license.ProductOption.ProdOptionID = 2;
            LicenseProductValidation validation = new LicenseProductValidation(license, 6);
            Assert.False(validation.Validate());
            Assert.Equal(LicenseError.ERROR_INVALID_PRODUCTID, validation.LastError.Code);

            validation = new LicenseProductValidation(license, new[] { 6, 5 }, new[] { 3 });
            Assert.False(validation.Validate());
            Assert.Equal(LicenseError.ERROR_INVALID_PRODUCTOPTIONID, validation.LastError.Code);

            Assert.True(new LicenseProductValidation(license, 5, 2).Validate());
        }

        [Fact]
        public void IdentifiersMustMatch()
        {
            List<SystemIdentifier> authorized = new List<SystemIdentifier> { new CustomSystemIdentifier("a", "one", "one", "Custom"), new CustomSystemIdentifier("b", "two", "two", "Custom") };
            List<SystemIdentifier> current = new List<SystemIdentifier> { new CustomSystemIdentifier("a", "one", "one", "Custom"), new CustomSystemIdentifier("b", "other", "other", "Custom") };
            SystemIdentifierValidation validation = new SystemIdentifierValidation(authorized, current, SystemIdentifierValidation.REQUIRE_EXACT_MATCH);
            Assert.False(validation.Validate());
            Assert.Equal(LicenseError.ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH, validation.LastError.Code);

            validation.RequiredMatches = SystemIdentifierValidation.REQUIRE_AT_LEAST_ONE_MATCH;
            Assert.True(validation.Validate());

            Assert.False(new SystemIdentifierValidation(new List<SystemIdentifier>(), current, 1).Validate());
        }

        [Fact]
        public void HostChecksPassOnASteadyLocalHost()
        {
            SystemClockValidation clock = new SystemClockValidation();
            Assert.True(clock.Validate());

            Assert.True(new RemoteSessionValidation().Validate());

            VirtualMachineValidation vm = new VirtualMachineValidation();
            bool result = vm.Validate();
            Assert.Equal(!result, vm.IsVirtual);
            Assert.Equal(result ? LicenseError.ERROR_NONE : LicenseError.ERROR_VIRTUAL_MACHINE_DETECTED, vm.LastError.Code);
        }

        [Fact]
        public void SystemComponentsAreDescribedWhereWmiAnswers()
        {
            SystemComponentInformation info = new SystemComponentInformation();
            Assert.Equal(OperatingSystem.IsWindows(), info.ProcessorInformation.Names.Count > 0);
            Assert.Equal(OperatingSystem.IsWindows(), info.BIOSInformation.Versions.Count > 0);
        }

        [Fact]
        public void AliasesMissingOrTamperedAreRefused()
        {
            TestLicense license = new TestLicense(key);
            LicenseAliasValidation validation = new LicenseAliasValidation(license);
            Assert.False(validation.Validate());
            Assert.Equal(LicenseError.ERROR_LICENSE_ALIAS_VALIDATION_FAILED, validation.LastError.Code);
            validation.NumberOfValidAliasesRequired = 0;
            Assert.True(validation.Validate());

            string tampered = Path.Combine(dir, "tampered.dat");
            File.WriteAllText(tampered, "<ProductKey><Key>");
            license.AddAlias(new LicenseFileSystemAlias(Path.Combine(dir, "missing.dat"), key, true));
            license.AddAlias(new LicenseFileSystemAlias(tampered, key, true));
            license.AddAlias(new LicenseImageAlias(tampered, key, true));
            license.AddAlias(new LicenseWindowsRegistryAlias(@"Software\Security.Tests", key, true, "License"));

            int toCheck, valid;
            Assert.False(license.CheckAliases(out toCheck, out valid));
            Assert.Equal(4, toCheck);
            Assert.Equal(0, valid);
            foreach (LicenseAlias alias in license.Aliases)
                Assert.Equal(LicenseErrorEnum.ReadFailed, alias.LastError.Code);

            validation = new LicenseAliasValidation(license);
            Assert.False(validation.Validate());
            Assert.Equal(LicenseErrorEnum.ReadFailed, validation.LastError.Code);

            // Nothing is written over the aliases while the license cannot be signed.
            int toWrite, written;
            Assert.False(license.WriteAliases(out toWrite, out written));
            Assert.Equal(0, written);
            Assert.False(license.Aliases[2].WriteAlias("<ProductKey/>"));
            Assert.Equal(LicenseErrorEnum.WriteFailed, license.Aliases[2].LastError.Code);

            // An alias not written from the signed license is refused at the key check, its date unread.
            LicenseAlias unsigned = new LicenseFileSystemAlias(Path.Combine(dir, "unsigned.dat"), key, true);
            Assert.True(unsigned.WriteAlias("<ProductKey><Key><LastUpdated>2020-01-01T00:00:00Z</LastUpdated></Key></ProductKey>"));
            Assert.False(unsigned.CheckAlias());
            Assert.Equal(LicenseError.ERROR_INVALID_CLIENT_KEY, unsigned.LastError.Code);
            Assert.Equal(DateTime.MinValue, unsigned.LastUpdated);
        }
    }
}
