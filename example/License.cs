using System;
using System.Collections.Generic;
using System.IO;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using com.garravan.Client.Utils.SystemComponent;

namespace Example
{
    /// <summary>
    /// A license the program writes itself: the library's caller subclasses WritableLicense.
    /// </summary>
    internal class ExampleLicense : WritableLicense
    {
        public ExampleLicense(AuthorEncryptionKey key, int productId)
            : base(key, true, true, productId, "1.0", new List<SystemIdentifierAlgorithm> { new ComputerNameIdentifierAlgorithm() }) { }
    }

    /// <summary>
    /// Loads a license file (refused at the author-key check), writes its file aliases and runs each validation.
    /// </summary>
    internal static class License
    {
        internal static void Run()
        {
            Console.WriteLine("== License");
            string dir = Path.Combine(Path.GetTempPath(), "security-example-license");
            Directory.CreateDirectory(dir);

            // No envelope of the maker's is at hand, so the author key is refused and so is every load.
            AuthorEncryptionKey key = new AuthorEncryptionKey(Convert.ToBase64String(new byte[48]), "bm90IGFuIGVudmVsb3Bl");
            Console.WriteLine("author key valid: {0}, error {1}", key.IsValid, key.LastError.Code);

            ExampleLicense license = new ExampleLicense(key, 100);
            string path = Path.Combine(dir, "license.xml");
            File.WriteAllText(path, "<ProductKey><Key><LicenseID>1</LicenseID></Key></ProductKey>");
            Console.WriteLine("LoadFile: {0}, error {1}: {2}", license.LoadFile(path), license.LastError.Code, license.LastError.ErrorString);
            Console.WriteLine("WriteLicenseFile: {0}, error {1}", license.WriteLicenseFile(Path.Combine(dir, "written.xml")), license.LastError.Code);

            // The file aliases this machine can hold: a plain file and a bitmap image.
            license.AddAlias(new LicenseFileSystemAlias(Path.Combine(dir, "alias.dat"), key, true));
            license.AddAlias(new LicenseImageAlias(Path.Combine(dir, "alias.bmp"), key, true));
            int toWrite, written, toCheck, valid;
            Console.WriteLine("WriteAliases: {0} ({1} of {2}), error {3}", license.WriteAliases(out toWrite, out written), written, toWrite, license.LastError.Code);
            Console.WriteLine("CheckAliases: {0} ({1} of {2}), error {3}", license.CheckAliases(out toCheck, out valid), valid, toCheck, license.LastError.Code);

            // Each validation on the license's own values, set through the writable license.
            license.EffectiveStartDate = DateTime.UtcNow.AddDays(-1);
            license.EffectiveEndDate = DateTime.UtcNow.AddDays(30);
            license.SignatureDate = DateTime.UtcNow.AddDays(-1);
            Print("LicenseEffectiveDateValidation", new LicenseEffectiveDateValidation(license));
            license.Product.ProductID = 100;
            Print("LicenseProductValidation (product 100)", new LicenseProductValidation(license, 100));
            Print("LicenseProductValidation (product 101)", new LicenseProductValidation(license, 101));
            Print("SystemIdentifierValidation (no authorized identifiers)", new SystemIdentifierValidation(license.AuthorizedIdentifiers, license.CurrentIdentifiers, SystemIdentifierValidation.REQUIRE_EXACT_MATCH));
            Print("SystemIdentifierValidation (this machine's own)", new SystemIdentifierValidation(license.CurrentIdentifiers, license.CurrentIdentifiers, SystemIdentifierValidation.REQUIRE_EXACT_MATCH));
            Print("SystemClockValidation", new SystemClockValidation());
            Print("RemoteSessionValidation", new RemoteSessionValidation());
            // The virtual-machine check reads the system components from WMI on Windows (empty elsewhere).
            SystemComponentInformation components = new SystemComponentInformation();
            Console.WriteLine("System components (WMI): processors [{0}], BIOS versions [{1}], computer model '{2}'",
                string.Join(", ", components.ProcessorInformation.Names), string.Join(", ", components.BIOSInformation.Versions),
                components.ComputerSystemInformation.Model);
            VirtualMachineValidation vm = new VirtualMachineValidation();
            Print("VirtualMachineValidation", vm);
            Console.WriteLine("  virtual machine: {0}", vm.Type);
            Print("LicenseAliasValidation", new LicenseAliasValidation(license));
        }

        static void Print(string name, SystemValidation validation)
        {
            bool result = validation.Validate();
            Console.WriteLine("{0}: {1}, error {2}{3}", name, result, validation.LastError.Code,
                result ? "" : ": " + validation.LastError.ErrorString);
        }
    }
}
