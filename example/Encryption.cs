using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace Example
{
    /// <summary>
    /// The author key envelope (an envelope of our own making is refused), XML encryption behind that check,
    /// and a license payload hidden in a bitmap image.
    /// </summary>
    internal static class Encryption
    {
        internal static void Run()
        {
            Console.WriteLine("== Author key envelope and XML encryption");
            string envelopeKey;
            string envelope;
            MakeEnvelope(out envelopeKey, out envelope);
            using (AuthorEncryptionKey key = new AuthorEncryptionKey(envelopeKey, envelope))
            {
                Console.WriteLine("Envelope signed with our own key: valid = {0}, error {1} ({2})",
                    key.IsValid, key.LastError.ErrorNumber, key.LastError.ErrorString);

                XmlRsaEncryption encryption = new XmlRsaEncryption(key, "<ProductKey><Key><LicenseID>1</LicenseID></Key></ProductKey>");
                Console.WriteLine("XmlRsaEncryption with that key: error {0}", encryption.Error.ErrorNumber);
            }

            Console.WriteLine("== License payload in a bitmap");
            string path = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N") + ".bmp");
            WriteBitmap(path, 160, 120);
            try
            {
                string license = "<ProductKey><Key><LicenseID>1</LicenseID></Key></ProductKey>";
                Console.WriteLine("Is an image license file: {0}", LicenseFile.IsEncryptedFile(path));
                Console.WriteLine("Written: {0}", new LicenseFile(path, "KEY-1").Save(license));
                Console.WriteLine("Read back: {0}", new LicenseFile(path, "KEY-1").ProductKeyData);
                Console.WriteLine("Read with another key ID: error {0}", new LicenseFile(path, "KEY-2").LastError.ErrorNumber);
                Console.WriteLine("Deleted: {0}; read after delete: error {1}",
                    new LicenseFile(path, "KEY-1").Delete(), new LicenseFile(path, "KEY-1").LastError.ErrorNumber);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // An envelope laid out as the maker's: AES-encrypted XML holding PrivateData, signed with our own RSA key.
        private static void MakeEnvelope(out string envelopeKey, out string envelope)
        {
            using (RsaHelper ownKey = new RsaHelper())
            using (Aes aes = Aes.Create())
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<Envelope><PrivateData><ClientKey /><ServerKey /><EncryptionKeyID>OWN</EncryptionKeyID></PrivateData></Envelope>");
                doc.SelectSingleNode("//ClientKey").InnerText = ownKey.ExportKey(true);
                doc.SelectSingleNode("//ServerKey").InnerText = ownKey.ExportKey(false);
                ownKey.SignXmlDocument(ref doc);
                byte[] plain = Encoding.UTF8.GetBytes(doc.OuterXml);
                envelope = Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
                byte[] keyAndIv = new byte[48];
                Array.Copy(aes.Key, keyAndIv, 32);
                Array.Copy(aes.IV, 0, keyAndIv, 32, 16);
                envelopeKey = Convert.ToBase64String(keyAndIv);
            }
        }

        // A 24-bit uncompressed bitmap with a pixel pattern.
        private static void WriteBitmap(string path, int width, int height)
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
            File.WriteAllBytes(path, bmp);
        }
    }
}
