using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using com.garravan.Client.Licensing;
using com.garravan.Client.Licensing.Network;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService.XmlNetworkFloatingService;
using Stubs;
using Xunit;

namespace Security.Tests
{
    public class NetworkTests
    {
        private static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        }

        private static NetworkSession Session(AuthorEncryptionKey key, bool encrypted, string certificatePath, bool loadCertificate)
        {
            return new NetworkSession(key, encrypted, encrypted, new List<SystemIdentifierAlgorithm>(), certificatePath, loadCertificate);
        }

        [Fact]
        public void FloatingSessionCallIsRefusedAsTheClientReportsIt()
        {
            using (LicenseServer server = LicenseServer.Start(0))
            using (AuthorEncryptionKey key = new AuthorEncryptionKey("not a key", "not an envelope"))
            {
                XmlNetworkFloatingService client = new XmlNetworkFloatingService() { Url = server.Url + "XmlNetworkFloatingService.asmx" };

                // Unencrypted: the stand-in refuses, and the client's author-key check refuses its answer.
                NetworkSession session = Session(key, false, TempFile(), false);
                Assert.False(session.OpenSession(7, "password", client));
                Assert.Equal(key.LastError.ErrorNumber, session.LastError.ErrorNumber);
                Assert.Contains("<ResultCode>" + LicenseServer.RefusalCode + "</ResultCode>", session.LastWebServiceResponse);
                Assert.Null(session.Certificate);

                // Encrypted: the check refuses before anything is sent.
                NetworkSession encrypted = Session(key, true, TempFile(), false);
                Assert.False(encrypted.OpenSession(7, "password", client));
                Assert.Equal(key.LastError.ErrorNumber, encrypted.LastError.ErrorNumber);
                Assert.Null(encrypted.LastWebServiceResponse);

                // The other calls need the session's certificate.
                Assert.False(session.PollSession(client));
                Assert.Equal(LicenseError.ERROR_NETWORK_CERTIFICATE_REQUIRED, session.LastError.ErrorNumber);
                Assert.False(session.CloseSession(client));
                Assert.False(session.CheckoutSession(1m, client));
                Assert.False(session.CheckinSession(client));
                Assert.Equal(LicenseError.ERROR_NETWORK_CERTIFICATE_REQUIRED, session.LastError.ErrorNumber);
            }
        }

        [Fact]
        public void CertificateIsReadBackFromItsXmlAndATamperedOneRefused()
        {
            using (AuthorEncryptionKey key = new AuthorEncryptionKey("not a key", "not an envelope"))
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml("<WebServiceResponse><ResultCode>0</ResultCode><SessionID>s-1</SessionID><CheckedOut>true</CheckedOut></WebServiceResponse>");
                NetworkSessionCertificate certificate = new NetworkSessionCertificate(key, xml, false, false);
                // Its values are read only behind the author-key check, which refuses every key here.
                Assert.Equal(key.LastError.ErrorNumber, certificate.LastError.ErrorNumber);
                Assert.Equal("", certificate.SessionID);

                string path = TempFile();
                Assert.True(certificate.Save(path));
                NetworkSession session = Session(key, false, path, true);
                Assert.Equal(xml.OuterXml, session.Certificate.CertificateXml.OuterXml);
                Assert.Equal(key.LastError.ErrorNumber, session.LastError.ErrorNumber);

                File.WriteAllText(path, xml.OuterXml.Replace("</WebServiceResponse>", ""));
                Assert.Throws<XmlException>(() => new NetworkSessionCertificate(key, path, false, false));
                Assert.False(certificate.Save(Path.Combine(path, "no-such-folder", "c.xml")));
                Assert.Equal(LicenseError.ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE, certificate.LastError.ErrorNumber);
                File.Delete(path);
            }
        }

        [Fact]
        public void SessionValidationRefusesASessionWithoutIdentifiersOrTime()
        {
            using (AuthorEncryptionKey key = new AuthorEncryptionKey("not a key", "not an envelope"))
            {
                string path = TempFile();
                new NetworkSessionCertificate(key, new XmlDocument() { InnerXml = "<WebServiceResponse />" }, false, false).Save(path);
                NetworkSession session = Session(key, false, path, true);

                NetworkSessionValidation validation = new NetworkSessionValidation(session);
                Assert.False(validation.Validate());
                Assert.Equal(LicenseError.ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH, validation.LastError.ErrorNumber);

                validation = new NetworkSessionValidation(session, false, -1, true);
                Assert.False(validation.Validate());
                Assert.Equal(LicenseError.ERROR_LICENSE_EXPIRED, validation.LastError.ErrorNumber);
                File.Delete(path);
            }
        }

        [Fact]
        public void FileLockLocksAndUnlocksAFile()
        {
            string path = TempFile();
            FileLock fileLock = new FileLock(path, true, FileLock.FileLockDeleteMode.AlwaysRequired);
            Assert.True(fileLock.Lock());
            Assert.True(fileLock.IsLocked);
            Assert.True(File.Exists(path));
            Assert.True(fileLock.Unlock());
            Assert.False(fileLock.IsLocked);
            Assert.False(File.Exists(path));

            File.WriteAllText(path, "seat");
            string holdLock = "-c \"import fcntl,sys; f=open(sys.argv[1],'r+'); fcntl.lockf(f, fcntl.LOCK_EX); print(1, flush=True); sys.stdin.read()\" " + path;
            using (Process holder = Process.Start(new ProcessStartInfo("python3", holdLock) { RedirectStandardInput = true, RedirectStandardOutput = true }))
            {
                holder.StandardOutput.ReadLine();
                fileLock = new FileLock(path);
                Assert.False(fileLock.Lock());
                Assert.IsType<IOException>(fileLock.LastException);
                holder.StandardInput.Close();
                holder.WaitForExit();
            }
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(path);
        }

        [Fact]
        public void FileLockRefusesAMissingFileUnlessToldToCreateIt()
        {
            FileLock fileLock = new FileLock(TempFile(), FileLock.FileLockDeleteMode.Never);
            Assert.False(fileLock.Lock());
            Assert.IsType<FileNotFoundException>(fileLock.LastException);
        }

        [Fact]
        public void SemaphoreServesWindowsFileSharesOnly()
        {
            Assert.Throws<PlatformNotSupportedException>(() => new NetworkSemaphore(Path.GetTempPath(), "seat", 2, false, 1, false));
        }

        [Fact]
        public void PathHelpersTellNetworkPathsFromLocalOnes()
        {
            Assert.Equal("/tmp/x", IOHelper.ToUncPath("/tmp/x"));
            Assert.True(IOHelper.FilePathIsRemote(@"\\server\share\seats"));
            Assert.False(IOHelper.FilePathIsRemote(Path.GetTempPath()));
            Assert.Throws<ArgumentException>(() => IOHelper.FilePathIsRemote("relative"));
            Assert.Throws<ArgumentNullException>(() => IOHelper.FilePathIsRemote(null));
        }
    }
}
