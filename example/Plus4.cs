using System;
using System.Collections.Generic;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Licensing;
using Stubs;

namespace Example
{
    /// <summary>
    /// PLUS4 compatibility: user codes, a trigger code and a manual activation key checked (wrong ones are refused),
    /// and the automation web forms posted to the stand-in licence server (which refuses them).
    /// </summary>
    internal static class Plus4
    {
        internal static void Run()
        {
            Console.WriteLine("== PLUS4 trigger codes, activation keys and web forms");
            List<SystemIdentifier> identifiers = new ComputerNameIdentifierAlgorithm().GetIdentifiers();
            int userCode1 = PLUS4Methods.GenerateUserCode1Value();
            int userCode2 = PLUS4Methods.GenerateUserCode2Value(identifiers);
            Console.WriteLine("UserCode1 (today and a random part): " + userCode1 + ", UserCode2 (this computer's name): " + userCode2);

            const int seed = 1234, dataSeed = 77;
            int data = PLUS4Methods.NEncrypt(4321, dataSeed);
            Console.WriteLine("NEncrypt(4321, 77) = " + data + "; NDecrypt with seed 77: " + PLUS4Methods.NDecrypt(data, dataSeed)
                + ", with seed 78: " + PLUS4Methods.NDecrypt(data, 78));

            int code, tcData;
            bool valid = PLUS4Methods.ValidateTriggerCode(123456789, data, userCode1, userCode2, seed, dataSeed, out code, out tcData);
            Console.WriteLine("Activation code 123456789: " + (valid ? "accepted, trigger code " + code : "refused (trigger code " + code + ")"));

            const int requestUserCode1 = 908593716; // the UserCode1 shown when the key was requested
            using (ManualActivationKey key = new ManualActivationKey("3KQD-1YL4-5V71-71G9-9R3R-D3NN-8VGJ-1GPF", seed, requestUserCode1))
            {
                int triggerCode, fixedValue;
                bool decrypted = key.DecryptActivationKey(out triggerCode, out fixedValue);
                Console.WriteLine("Activation key " + key.ActivationKey + ": " + (decrypted ? "trigger code " + triggerCode : "refused"));
            }

            using (LicenseServer server = LicenseServer.Start(0))
            {
                PostEvalData eval = new PostEvalData(server.Url + "PostEvalData") { ProductID = 1, Email = "user@example.com" };
                Console.WriteLine("PostEvalData: " + (eval.CallWebForm() ? "RegistrationID " + eval.RegistrationID
                    : "refused, AutomationClientError " + (AutomationClientError)eval.AutomationClientErrorCode));
                PostRegData reg = new PostRegData(server.Url + "PostRegData") { LicenseID = 1, Password = "password" };
                Console.WriteLine("PostRegData: " + (reg.CallWebForm() ? "registered"
                    : "refused, server result code " + reg.AutomationClientErrorCode));
            }
        }
    }
}
