using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Licensing;
using com.garravan.Client.WebService;
using Stubs;
using Xunit;

namespace Security.Tests
{
    public class Plus4Tests
    {
        private static List<SystemIdentifier> Identifiers(string seat)
        {
            return new List<SystemIdentifier> { new CustomSystemIdentifier("Seat", seat, null, "Seat") };
        }

        [Fact]
        public void WrongTriggerCodeIsRefused()
        {
            int userCode1 = 908593716, userCode2 = PLUS4Methods.GenerateUserCode2Value(Identifiers("seat-7"));
            int data = PLUS4Methods.NEncrypt(77, 5);
            Assert.False(PLUS4Methods.ValidateTriggerCode(123456789, data, userCode1, userCode2, 1234, 5, out int code, out int tcData));
            Assert.Equal(0, code);
            Assert.Equal(77, tcData);
            Assert.Equal(0, PLUS4Methods.TCode(123456789, userCode1, userCode2, 1234));
        }

        [Fact]
        public void UserCodesComeFromTodayAndTheIdentifiers()
        {
            int userCode1 = PLUS4Methods.GenerateUserCode1Value();
            DateTime today = DateTime.UtcNow.Date;
            Assert.Equal(today.Month, (userCode1 & LookupTables.GetInt(1187)) >> LookupTables.GetInt(1188));
            Assert.Equal(today.Day, (userCode1 & LookupTables.GetInt(1189)) >> 8);
            Assert.Equal(today.Year, ((userCode1 & LookupTables.GetInt(1190)) >> LookupTables.GetInt(1115)) + LookupTables.GetInt(1191));

            int userCode2 = PLUS4Methods.GenerateUserCode2Value(Identifiers("seat-7"));
            Assert.Equal(userCode2, PLUS4Methods.GenerateUserCode2Value(SystemIdentifier.GenerateActivationDataXml(Identifiers("seat-7")).OuterXml));
            Assert.NotEqual(userCode2, PLUS4Methods.GenerateUserCode2Value(Identifiers("seat-8")));
            Assert.InRange(userCode2, 0, LookupTables.GetInt(1194));
        }

        [Fact]
        public void NumbersRoundTripUnderTheirSeedOnly()
        {
            foreach (int seed in new[] { 0, 77, 255 })
                for (int number = 0; number <= 16383; number++)
                    Assert.Equal(number, PLUS4Methods.NDecrypt(PLUS4Methods.NEncrypt(number, seed), seed));
            Assert.Equal(-1, PLUS4Methods.NDecrypt(PLUS4Methods.NEncrypt(4321, 77), 78));
            Assert.Equal(-1, PLUS4Methods.NDecrypt(4321, 77));
            Assert.Equal(-1, PLUS4Methods.NEncrypt(16384, 77));
        }

        [Fact]
        public void WrongActivationKeyIsRefused()
        {
            foreach (string wrong in new[] { "3KQD-1YL4-5V71-71G9-9R3R-D3NN-8VGJ-1GPF", "0000-AAAA-2222-EEEE" })
            {
                using (ManualActivationKey key = new ManualActivationKey(wrong, 5000, 123456789))
                {
                    Assert.False(key.DecryptActivationKey(out int triggerCode, out int fixedValue));
                    Assert.Equal(0, triggerCode);
                    Assert.Equal(0, fixedValue);
                }
            }
        }

        [Fact]
        public void ActivationKeyCipherIsKeyedBySeedAndUserCode1()
        {
            using (ManualActivationKey key = new ManualActivationKey("3KQD-1YL4-5V71-71G9-9R3R-D3NN-8VGJ-1GPF", 0x01020304, 0x0A0B0C0D))
            {
                Assert.False(key.DecryptActivationKey(out _, out _));
                Assert.Equal(new byte[] { 0xAA, 0xBB }, key.RandomIVSection);
                Assert.Equal(Enumerable.Repeat(new byte[] { 4, 3, 2, 1 }, 8).SelectMany(b => b), key.AesKey);
                byte[] userCode = { 0x0D, 0x0C, 0x0B, 0x0A };
                Assert.Equal(userCode.Concat(userCode).Concat(userCode).Concat(userCode.Take(2)).Concat(key.RandomIVSection), key.IV);
            }
        }

        [Fact]
        public void PostEvalDataRefusedByTheServer()
        {
            using (LicenseServer server = LicenseServer.Start(0))
            {
                var post = new PostEvalData(server.Url + "PostEvalData") { ProductID = 7, Email = "a@b.c", FirstName = "Ann Lee" };
                Assert.False(post.CallWebForm());
                Assert.Equal((int)AutomationClientError.SWKERR_INVALID_SERVER_RESPONSE, post.AutomationClientErrorCode);
                Assert.Equal(0, post.RegistrationID);
                Assert.Equal("Command=Eval&ProductID=7&Email=a%40b.c&FirstName=Ann%20Lee", post.FormBody);
            }
        }

        [Fact]
        public void PostRegDataRefusedWithTheServersResultCode()
        {
            using (LicenseServer server = LicenseServer.Start(0))
            {
                var post = new PostRegData(server.Url + "PostRegData") { LicenseID = 12, Password = "pw", NotifyPartners = true, Overwrite = true };
                Assert.False(post.CallWebForm());
                Assert.Equal(LicenseServer.RefusalCode, post.AutomationClientErrorCode);
                Assert.Equal("LicenseID=12&Password=pw&Flags=" + new string('0', 29) + "101", post.FormBody);
            }
        }

        [Theory]
        [InlineData("<html><ResultCode>-3</ResultCode>", "ResultCode", true, -3)]
        [InlineData("<RegistrationID>4x</RegistrationID>", "RegistrationID", false, 0)]
        public void ResponseValuesAreIntegerElements(string response, string name, bool found, int value)
        {
            var call = new FormCall { Response = response };
            Assert.Equal(found, call.TryParse(name, out int read));
            Assert.Equal(value, read);
        }

        [Fact]
        public void PostsFailWithoutRequiredFields()
        {
            var eval = new PostEvalData("http://127.0.0.1:1/PostEvalData") { ProductID = 7 };
            Assert.False(eval.CallWebForm());
            Assert.IsType<ArgumentException>(eval.LastException);
            var reg = new PostRegData("http://127.0.0.1:1/PostRegData") { Password = "pw" };
            Assert.False(reg.CallWebForm());
            Assert.IsType<ArgumentException>(reg.LastException);
        }

        [Fact]
        public void FailedHttpsPostFallsBackToHttpUnlessSslIsRequired()
        {
            using (LicenseServer server = LicenseServer.Start(0))
            {
                string https = "https://" + server.Url.Substring("http://".Length) + "PostRegData";
                var post = new PostRegData(https) { LicenseID = 12, Password = "pw" };
                Assert.False(post.CallWebForm());
                Assert.Equal(LicenseServer.RefusalCode, post.AutomationClientErrorCode);

                post = new PostRegData(https) { LicenseID = 12, Password = "pw", RequireSsl = true };
                Assert.False(post.CallWebForm());
                Assert.IsType<HttpRequestException>(post.LastException);
                Assert.Equal(0, post.AutomationClientErrorCode);
            }
        }

        private sealed class FormCall : AutomationClientWebFormCall
        {
            public FormCall() : base("http://127.0.0.1:1/", WebFormCallHttpMethod.Post) { }

            public bool TryParse(string name, out int value) => TryParseValueFromResponse(name, out value);
        }
    }
}
