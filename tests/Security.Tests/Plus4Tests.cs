using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using Xunit;

namespace Security.Tests
{
    public class Plus4Tests
    {
        private const string Alphabet = "13456789BCDFGHJKLMNPQRTVWXY";

        [Fact]
        public void WrongActivationKeyIsRefused()
        {
            foreach (string wrong in new[] { "9QJ4-XW7C-PL3B-K8TH-4MVN-R6GD-Y5F1-CJX8", "0000-AAAA-2222-EEEE" })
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
            using (ManualActivationKey key = new ManualActivationKey("9QJ4-XW7C-PL3B-K8TH-4MVN-R6GD-Y5F1-CJX8", 0x01020304, 0x0A0B0C0D))
            {
                key.DecryptActivationKey(out _, out _);
                Assert.Equal(Enumerable.Repeat(new byte[] { 4, 3, 2, 1 }, 8).SelectMany(b => b), key.AesKey);
                byte[] userCode = { 0x0D, 0x0C, 0x0B, 0x0A };
                Assert.Equal(userCode.Concat(userCode).Concat(userCode).Concat(userCode.Take(2)).Concat(key.RandomIVSection), key.IV);
            }
        }

        [Fact]
        public void KeyTextIsBase27OverTheKeyAlphabet()
        {
            var encoder = new ManualActivationKey.KeyEncoder(Alphabet, ManualActivationKey.CodecMode.Ordered, true);
            byte[] data = Enumerable.Range(1, 18).Select(i => (byte)(i * 13)).Concat(new byte[] { 16 }).ToArray();
            string text = encoder.Encode(data);
            Assert.Equal(32, text.Length);
            Assert.All(text, c => Assert.Contains(c, Alphabet));
            Assert.Equal(data, encoder.Decode(text).Take(data.Length));
        }

        [Fact]
        public void PostEvalDataRefusedWithoutRegistrationId()
        {
            using (var server = new FormServer(200, "<ResultCode>1</ResultCode>"))
            {
                var post = new PostEvalData(server.Url) { ProductID = 7, Email = "a@b.c", FirstName = "Ann Lee" };
                Assert.False(post.CallWebForm());
                Assert.Equal((int)AutomationClientError.SWKERR_INVALID_SERVER_RESPONSE, post.AutomationClientErrorCode);
                Assert.Equal("Command=Eval&ProductID=7&Email=a%40b.c&FirstName=Ann%20Lee", server.Body);
                Assert.Equal("application/x-www-form-urlencoded; charset=utf-8", server.ContentType);
            }
        }

        [Fact]
        public void PostRegDataRefusedWithServerResultCode()
        {
            using (var server = new FormServer(200, "<html><ResultCode>26</ResultCode></html>"))
            {
                var post = new PostRegData(server.Url) { LicenseID = 12, Password = "pw", NotifyPartners = true, Overwrite = true };
                Assert.False(post.CallWebForm());
                Assert.Equal(26, post.AutomationClientErrorCode);
                Assert.Equal("LicenseID=12&Password=pw&Flags=" + new string('0', 29) + "101", server.Body);
            }
        }

        [Theory]
        [InlineData(200, "<RegistrationID> 42 </RegistrationID>", true, 42, 0)]
        [InlineData(200, "<RegistrationID>4x</RegistrationID>", false, 0, 8)]
        [InlineData(500, "<RegistrationID>42</RegistrationID>", false, 0, 0)]
        public void PostEvalDataReadsAnIntegerRegistrationIdFromA2xxResponse(int status, string body, bool ok, int id, int error)
        {
            using (var server = new FormServer(status, body))
            {
                var post = new PostEvalData(server.Url) { ProductID = 7, Email = "a@b.c" };
                Assert.Equal(ok, post.CallWebForm());
                Assert.Equal(id, post.RegistrationID);
                Assert.Equal(error, post.AutomationClientErrorCode);
                Assert.Equal(status == 500, post.LastException is HttpRequestException);
            }
        }

        [Fact]
        public void PostsWithoutRequiredFieldsAreNotSent()
        {
            var eval = new PostEvalData("http://127.0.0.1:1/") { ProductID = 7 };
            Assert.False(eval.CallWebForm());
            Assert.IsType<ArgumentException>(eval.LastException);
            var reg = new PostRegData("http://127.0.0.1:1/") { LicenseID = 12 };
            Assert.False(reg.CallWebForm());
            Assert.IsType<ArgumentException>(reg.LastException);
        }

        /// <summary>A web form on 127.0.0.1 that answers every post with one status and body.</summary>
        private sealed class FormServer : IDisposable
        {
            private readonly HttpListener m_Listener = new HttpListener();
            public string Url { get; }
            public string Body { get; private set; }
            public string ContentType { get; private set; }

            public FormServer(int status, string body)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/form/";
                probe.Stop();
                m_Listener.Prefixes.Add(Url);
                m_Listener.Start();
                Task.Run(() =>
                {
                    HttpListenerContext context = m_Listener.GetContext();
                    ContentType = context.Request.ContentType;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        Body = reader.ReadToEnd();
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });
            }

            public void Dispose() => m_Listener.Close();
        }
    }
}
