// Stand-in for the licence server (SOLO-style XML web services and PLUS4 web forms).
// It is not the real server: it reads each request it gets and REFUSES it, in the form the calling
// client reads, so that every call of the library can be run against 127.0.0.1 instead of the hosts
// the code names. Start it with `dotnet run --project stubs/LicenseServer -- 8080`, or in-process
// with LicenseServer.Start(port) (port 0 picks a free one).
//
// Routes (the last path segment names the method, so any base URL such as
// http://127.0.0.1:8080/XmlActivationService.asmx works):
//   GET  anything                                   200 "OK" (InternetConnectionInformation)
//   POST .../PostEvalData*, .../PostRegData*         200 <Response><ResultCode>3241</ResultCode></Response>
//                                                   (PLUS4 web forms: a non-zero result code, no RegistrationID)
//   POST .../{WebMethod} with form body Data=<xml>  200 text/xml:
//     <WebServiceResponse><ResultSet>Refused</ResultSet><ResultCode>3241</ResultCode>
//     <ErrorMessage>License authorization is prohibited.</ErrorMessage>[<SessionCode>..</SessionCode>]
//     </WebServiceResponse>
//     The session code is echoed when the request carries one in plain text (SessionCode, or the
//     GUID WebServiceCall writes as RequestType). Per method the result code
//     also stands under the name that method's client reads:
//       Info_Check[_S], Register[_S], Update_Registration[_S]          result_code
//       Update_Check[_S], Validate_Registration[_S]                    ResultCode
//       OpenSession, PollSession, CloseSession, CheckoutSession,
//       CheckinSession                                                 ResultCode and ErrorCode
//       ActivateInstallation, ActivateInstallationLicenseFile, CheckInstallationStatus,
//       DeactivateInstallation, DecrementLicenseCounter, GetLicenseFile, others   ResultCode
namespace Stubs
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Security;
    using System.Text;
    using System.Threading;
    using System.Xml;

    public sealed class LicenseServer : IDisposable
    {
        public const int RefusalCode = 3241;
        public const string RefusalMessage = "License authorization is prohibited.";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Thread m_Thread;

        public string Url { get; }

        public int Port { get; }

        /// <summary>Where each request is noted (Program sets the console); null notes nothing.</summary>
        public TextWriter Log { get; set; }

        private LicenseServer(int port)
        {
            Port = port == 0 ? FreePort() : port;
            Url = "http://127.0.0.1:" + Port + "/";
            m_Listener.Prefixes.Add(Url);
            m_Listener.Start();
            m_Thread = new Thread(Serve) { IsBackground = true };
            m_Thread.Start();
        }

        public static LicenseServer Start(int port)
        {
            return new LicenseServer(port);
        }

        public void Dispose()
        {
            try { m_Listener.Close(); } catch (Exception) { }
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_Listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception) { }
                finally { try { context.Response.Close(); } catch (Exception) { } }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string method = path.Substring(path.LastIndexOf('/') + 1);
            if (request.HttpMethod != "POST")
            {
                Write(context, "text/plain", "OK");
                return;
            }
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                body = reader.ReadToEnd();
            Log?.WriteLine("POST " + request.Url.AbsolutePath + " refused");
            if (method.StartsWith("PostEvalData", StringComparison.OrdinalIgnoreCase) || method.StartsWith("PostRegData", StringComparison.OrdinalIgnoreCase))
            {
                Write(context, "text/xml", "<Response><ResultCode>" + RefusalCode + "</ResultCode></Response>");
                return;
            }
            string code = RefusalCode.ToString();
            StringBuilder xml = new StringBuilder("<WebServiceResponse><ResultSet>Refused</ResultSet>");
            xml.Append("<ResultCode>").Append(code).Append("</ResultCode>");
            xml.Append("<ErrorMessage>").Append(RefusalMessage).Append("</ErrorMessage>");
            switch (method.EndsWith("_S") ? method.Substring(0, method.Length - 2) : method)
            {
                case "Info_Check":
                case "Register":
                case "Update_Registration":
                    xml.Append("<result_code>").Append(code).Append("</result_code>");
                    break;
                case "OpenSession":
                case "PollSession":
                case "CloseSession":
                case "CheckoutSession":
                case "CheckinSession":
                    xml.Append("<ErrorCode>").Append(code).Append("</ErrorCode>");
                    break;
            }
            string sessionCode = SessionCode(body);
            if (!string.IsNullOrEmpty(sessionCode))
                xml.Append("<SessionCode>").Append(SecurityElement.Escape(sessionCode)).Append("</SessionCode>");
            xml.Append("</WebServiceResponse>");
            Write(context, "text/xml", xml.ToString());
        }

        // The session code of a plain-text request (form field Data), or "" when there is none to read.
        private static string SessionCode(string body)
        {
            foreach (string pair in body.Split('&'))
            {
                if (!pair.StartsWith("Data=", StringComparison.Ordinal))
                    continue;
                try
                {
                    XmlDocument doc = new XmlDocument() { XmlResolver = null };
                    doc.LoadXml(WebUtility.UrlDecode(pair.Substring(5)));
                    XmlNodeList nodes = doc.GetElementsByTagName("SessionCode");
                    if (nodes.Count > 0)
                        return nodes[0].InnerText;
                    // WebServiceCall.AppendSessionCode writes the session code (a GUID) as RequestType.
                    nodes = doc.GetElementsByTagName("RequestType");
                    Guid guid;
                    return nodes.Count > 0 && Guid.TryParse(nodes[0].InnerText, out guid) ? nodes[0].InnerText : "";
                }
                catch (Exception) { return ""; }
            }
            return "";
        }

        private static void Write(HttpListenerContext context, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = 200;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (LicenseServer server = LicenseServer.Start(port))
            {
                server.Log = Console.Out;
                Console.WriteLine("Stand-in licence server (refuses every request) on " + server.Url + "; Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
