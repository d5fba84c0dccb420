using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using Xunit;

namespace Security.Tests
{
    public class EncryptionTests
    {
        // An envelope laid out as the maker's (AES-encrypted, signed XML with PrivateData), signed with our own key.
        private static void MakeEnvelope(out string envelopeKey, out string envelope)
        {
            using (RsaHelper ownKey = new RsaHelper())
            using (Aes aes = Aes.Create())
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<Envelope><PrivateData><ClientKey>" + SecurityElementEscape(ownKey.ExportKey(true))
                    + "</ClientKey><ServerKey>" + SecurityElementEscape(ownKey.ExportKey(false))
                    + "</ServerKey><EncryptionKeyID>OWN</EncryptionKeyID><EnvelopeVersion>1</EnvelopeVersion></PrivateData></Envelope>");
                ownKey.SignXmlDocument(ref doc);
                byte[] plain = Encoding.UTF8.GetBytes(doc.OuterXml);
                envelope = Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
                byte[] keyAndIv = new byte[48];
                Array.Copy(aes.Key, keyAndIv, 32);
                Array.Copy(aes.IV, 0, keyAndIv, 32, 16);
                envelopeKey = "own_" + Convert.ToBase64String(keyAndIv);
            }
        }

        private static string SecurityElementEscape(string s)
        {
            return System.Security.SecurityElement.Escape(s);
        }

        [Fact]
        public void GarbageEnvelopeIsRefused()
        {
            using (AuthorEncryptionKey key = new AuthorEncryptionKey("not a key", "not an envelope"))
            {
                Assert.NotEqual(LicenseError.ERROR_NONE, key.LastError.ErrorNumber);
                Assert.False(key.IsValid);
                Assert.Equal("", key.EncryptionKeyID);
            }
        }

        [Fact]
        public void EnvelopeSignedWithOwnKeyIsRefusedAndStopsXmlEncryption()
        {
            MakeEnvelope(out string envelopeKey, out string envelope);
            using (AuthorEncryptionKey key = new AuthorEncryptionKey(envelopeKey, envelope))
            {
                // The envelope opens, but the maker's verification key (a placeholder) refuses it.
                Assert.NotEqual(LicenseError.ERROR_NONE, key.LastError.ErrorNumber);
                Assert.IsType<FormatException>(key.LastError.ErrorException);
                Assert.False(key.IsValid);
                Assert.False(key.IsEvaluation);
                Assert.Equal("", key.EncryptionKeyID);

                XmlRsaEncryption encryption = new XmlRsaEncryption(key, "<ProductKey><Key><LicenseID>1</LicenseID></Key></ProductKey>");
                Assert.True(encryption.HasError);
                Assert.Equal(key.LastError.ErrorNumber, encryption.Error.ErrorNumber);
                Assert.Equal("", encryption.EncryptedXML);

                XmlRsaDecryption decryption = new XmlRsaDecryption(key, "<ProductKey><Key /></ProductKey>");
                Assert.False(decryption.CheckSignature());
                Assert.Equal(key.LastError.ErrorNumber, decryption.LastError.ErrorNumber);
            }
        }

        private static XmlDocument Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void RsaSignatureVerifiesAndDetectsTampering()
        {
            using (RsaHelper key = new RsaHelper())
            using (RsaHelper otherKey = new RsaHelper())
            {
                XmlDocument doc = Load("<ProductKey><Key><LicenseID>1</LicenseID></Key></ProductKey>");
                key.SignXmlDocument(ref doc);
                string signed = doc.OuterXml;
                Assert.Contains("<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignatureValue", signed);

                Assert.True(key.VerifyXmlSignature(Load(signed)));
                Assert.False(otherKey.VerifyXmlSignature(Load(signed)));
                Assert.False(key.VerifyXmlSignature(Load(signed.Replace("<LicenseID>1<", "<LicenseID>2<"))));
                Assert.False(key.VerifyXmlSignature(Load("<ProductKey><Key /></ProductKey>")));
            }
        }

        [Fact]
        public void RsaElementEncryptionRoundTripsAfterSigning()
        {
            using (RsaHelper key = new RsaHelper())
            {
                string plain = "<ProductKey><Key><LicenseID>1</LicenseID><Name>" + new string('x', 300) + "</Name></Key></ProductKey>";
                XmlDocument doc = Load(plain);
                key.SignXmlDocument(ref doc);
                key.EncryptXmlElement(ref doc, "Key");
                string encrypted = doc.OuterXml;
                Assert.DoesNotContain("LicenseID", encrypted);
                Assert.Contains("<EncryptedData Id=\"Key\"", encrypted);

                XmlDocument received = Load(encrypted);
                key.DecryptElements(ref received, true);
                Assert.True(key.VerifyXmlSignature(received));
                Assert.Equal(plain, received.OuterXml);

                XmlDocument tampered = Load(encrypted);
                XmlNode cipherValue = tampered.GetElementsByTagName("CipherValue")[0];
                byte[] bytes = Convert.FromBase64String(cipherValue.InnerText);
                bytes[5] ^= 1;
                cipherValue.InnerText = Convert.ToBase64String(bytes);
                Assert.ThrowsAny<CryptographicException>(() => key.DecryptElements(ref tampered, true));

                key.UseOaep = false;
                using (RSA peer = RSA.Create())
                {
                    peer.FromXmlString(key.ExportKey(true));
                    Assert.Equal("seat", Encoding.UTF8.GetString(peer.Decrypt(Convert.FromBase64String(key.Encrypt("seat")), RSAEncryptionPadding.Pkcs1)));
                }
            }
        }

        // A 24-bit uncompressed bitmap of the given size, filled with a pattern.
        private static string MakeBitmap(int width, int height)
        {
            int rowSize = (width * 3 + 3) / 4 * 4;
            byte[] bmp = new byte[54 + rowSize * height];
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            for (int i = 54; i < bmp.Length; i++)
                bmp[i] = (byte)(i * 7);
            string path = Path.Combine(Path.GetTempPath(), "i4-" + Guid.NewGuid().ToString("N") + ".bmp");
            File.WriteAllBytes(path, bmp);
            return path;
        }

        [Fact]
        public void PayloadIsWrittenReadAndDeletedInABitmap()
        {
            string path = MakeBitmap(160, 120);
            try
            {
                string license = "<ProductKey><Key><LicenseID>1</LicenseID></Key></ProductKey>";
                Assert.True(LicenseFile.IsEncryptedFile(path));
                Assert.True(new LicenseFile(path, "KEY-1").Save(license));

                LicenseFile read = new LicenseFile(path, "KEY-1");
                Assert.Equal(LicenseError.ERROR_NONE, read.LastError.ErrorNumber);
                Assert.Equal(license, read.ProductKeyData);

                LicenseFile wrongKey = new LicenseFile(path, "KEY-2");
                Assert.Equal(LicenseError.ERROR_COULD_NOT_LOAD_LICENSE, wrongKey.LastError.ErrorNumber);
                Assert.Equal("", wrongKey.ProductKeyData);

                Assert.True(new LicenseFile(path, "KEY-1").Delete());
                LicenseFile deleted = new LicenseFile(path, "KEY-1");
                Assert.False(deleted.Load());
                Assert.Equal(LicenseError.ERROR_COULD_NOT_LOAD_LICENSE, deleted.LastError.ErrorNumber);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PayloadNeedsABitmapLargeEnough()
        {
            string path = MakeBitmap(40, 40);
            try
            {
                Assert.False(new LicenseFile(path, "KEY-1").Save("<ProductKey />"));
                Assert.Equal(LicenseError.ERROR_INSUFFICIENT_IMAGE_SIZE, new LicenseFile(path, "KEY-1").LastError.ErrorNumber);
                Assert.False(LicenseFile.IsEncryptedFile(Path.ChangeExtension(path, ".txt")));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
