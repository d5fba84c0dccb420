/*
 * Wraps one RSA key for encrypting, decrypting and signing text and XML, with the ciphertext and
 * signatures carried as Base64. Text is turned into bytes with a settable encoding, then passed
 * through ProcessBlocks, which splits it into chunks small enough for one RSA operation and joins
 * the results. The XML methods build on these. Signing hashes the canonical form of a document and
 * appends the signature to its root, and verifying removes that element again before it checks the
 * hash. Encryption swaps an element for an EncryptedData node, and decryption rebuilds elements
 * from such nodes. Every instance method uses the shared rsa field, so none of them can run after
 * ReleaseKey or Dispose has set it to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Timers;
using System.Net;
using com.garravan.Client.Encryption.Cryptography.Xml;
using System.Security.Cryptography.Xml;

internal class RsaHelper : IDisposable {
    internal enum CipherMode {
        Encrypt = 0,
        Decrypt = 1,
    }

    internal enum KeyStoreLocation {
        LocalMachine = 1,
        CurrentUser = 2,
    }

    /// <summary>
    /// Owned by this instance. ImportKey replaces it with a new key, and ReleaseKey and Dispose set
    /// it to null.
    /// </summary>
    private RSA rsa;
    /// <summary>
    /// Picks OAEP SHA-1 or PKCS#1 v1.5 padding for both directions in ProcessBlocks, and it also
    /// changes the size of each encryption block, so the encrypting and decrypting sides must agree
    /// on it.
    /// </summary>
    private bool useOaep;
    private KeyStoreLocation keyStore;
    /// <summary>
    /// Converts between text and bytes in Encrypt, Decrypt, SignData, VerifyData and the XML
    /// methods, so signer and verifier, or encryptor and decryptor, must use the same encoding.
    /// </summary>
    private System.Text.Encoding encoding;
    // Minimum padding is 11
    // For OAEP SHA-1, minimum padding is 2 + 2 * hLen = 42
    internal const int PkcsPaddingOverhead = 11;
    internal const int OaepPaddingOverhead = 42;
    internal const int KeySize1024 = 1024;
    internal const int KeySize4096 = 4096;

    private bool disposed;

    // NOTE: The addition of the keyStore parameter has no effect as the .NET data protection system employs a discovery mechanism by default to
    // determine where cryptographic keys should be persisted.

    internal RsaHelper() {
        // The padding choice and the key size both come from the lookup tables rather than from
        // arguments.
        this.useOaep = LookupTables.GetInt(3) != 0;
        this.keyStore = (KeyStoreLocation)LookupTables.GetInt(3);
        this.encoding = System.Text.Encoding.UTF8;
        this.rsa = CreateKey(LookupTables.GetInt(22));
    }

    internal RsaHelper(int keyLength) {
        this.useOaep = LookupTables.GetInt(3) != 0;
        this.keyStore = (KeyStoreLocation)LookupTables.GetInt(3);
        this.encoding = System.Text.Encoding.UTF8;
        this.rsa = CreateKey(keyLength);
    }

    [Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the parameterless RsaHelper constructor instead.", false)]
    internal RsaHelper(KeyStoreLocation storeLocation) {
        this.useOaep = LookupTables.GetInt(3) != 0;
        this.keyStore = (KeyStoreLocation)LookupTables.GetInt(3);
        this.encoding = System.Text.Encoding.UTF8;
        // The argument overwrites the value taken from the table just above.
        this.keyStore = storeLocation;
        this.rsa = CreateKey(LookupTables.GetInt(22));
    }

    internal static RSA CreateKey(int keyLength) {
        // Setting KeySize on a new RSA object sets the length of the key it will hold, and a size
        // the platform does not support makes this assignment throw CryptographicException.
        RSA provider = RSA.Create();
        provider.KeySize = keyLength;
        return provider;
    }

    [Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the override GetNewProvider(int keyLength) method instead.", false)]
    internal static RSA CreateKeyWithStore(int keyLength, KeyStoreLocation storeLocation) {
        // storeLocation is never read, so the result is the same as from CreateKey.
        RSA provider = RSA.Create();
        provider.KeySize = keyLength;
        return provider;
    }

    [Obsolete("The Clear method is obsolete as the IDisposable pattern is implemented on this class.", false)]
    internal void ReleaseKey() {
        if (this.rsa != null) {
            // Clear releases the key's resources. Because rsa is then null, every other instance
            // method on this object would throw afterwards.
            this.rsa.Clear();
            this.rsa = null;
        }
    }

    internal bool UseOaep {
        get {
            return this.useOaep;
        }
        set {
            this.useOaep = value;
        }
    }

    internal System.Text.Encoding TextEncoding {
        get {
            return this.encoding;
        }
        set {
            this.encoding = value;
        }
    }

    internal String ExportKey(bool includePrivateParameters) {
        // Throws if rsa has already been released or disposed.
        return this.rsa.ToXmlString(includePrivateParameters);
    }

    internal void ImportKey(String keyXml) {
        // The old key is disposed before the replacement is built, so a failing FromXmlString
        // leaves a fresh key of the table size in place rather than the earlier one. Once the
        // import succeeds, the size of the key comes from the imported modulus.
        this.rsa.Dispose();
        this.rsa = CreateKey(LookupTables.GetInt(22));
        this.rsa.FromXmlString(keyXml);
    }

    internal static string ExportNewKeyPair(int keyLength) {
        // Whether private parameters are included is decided by a table flag.
        return GenerateKeyXml(keyLength, LookupTables.GetInt(3) != 0);
    }

    internal static String GenerateKeyXml(int keyLength, bool includePrivateParameters) {
        RSA provider = CreateKey(keyLength);
        try {
            // The temporary key exists only for this export, and the finally block disposes it
            // even when ToXmlString throws.
            return provider.ToXmlString(includePrivateParameters);
        } finally {
            if (provider != null) {
                provider.Dispose();
            }
        }
    }

    [Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the override GetNewProvider(int keyLength) method instead.", false)]
    internal static String GenerateKeyXmlWithStore(int keyLength, bool includePrivateParameters, KeyStoreLocation storeLocation) {
        RSA provider = CreateKeyWithStore(keyLength, storeLocation);
        try {
            return provider.ToXmlString(includePrivateParameters);
        } finally {
            if (provider != null) {
                provider.Dispose();
            }
        }
    }

    internal string Encrypt(string text) {
        // Throws NullReferenceException on null text, while an empty string encodes to zero bytes.
        byte[] data = this.TextEncoding.GetBytes(text.ToCharArray());
        return Convert.ToBase64String(this.ProcessBlocks(this.rsa, data, CipherMode.Encrypt));
    }

    internal string Decrypt(string encryptedText) {
        // Throws FormatException if the input is not valid Base64.
        byte[] data = Convert.FromBase64String(encryptedText);
        byte[] unencryptedData = this.ProcessBlocks(this.rsa, data, CipherMode.Decrypt);
        return this.TextEncoding.GetString(unencryptedData);
    }

    internal String SignData(String text) {
        byte[] data = this.TextEncoding.GetBytes(text.ToCharArray());
        // The data is hashed with SHA-1 and the hash is signed with PKCS#1 v1.5 padding, and
        // VerifyData repeats the same pair of choices.
        using (SHA1CryptoServiceProvider cryptoServiceProvider = new SHA1CryptoServiceProvider()) {
            return Convert.ToBase64String(this.rsa.SignHash(cryptoServiceProvider.ComputeHash(data), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
        }
    }

    internal bool VerifyData(String text, string signature) {
        byte[] data = this.TextEncoding.GetBytes(text.ToCharArray());
        using (SHA1CryptoServiceProvider cryptoServiceProvider = new SHA1CryptoServiceProvider()) {
            // A signature that is not valid Base64 throws instead of returning false.
            return this.rsa.VerifyHash(cryptoServiceProvider.ComputeHash(data), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        }
    }

    /// <summary>
    /// Splits data into blocks that each fit one RSA operation, runs Encrypt or Decrypt on each
    /// block in order, and concatenates the outputs. Every encrypted block is as long as the
    /// modulus, so decryption cuts the input at the full modulus length. A round trip therefore
    /// needs keys of the same size and the same padding setting.
    /// </summary>
    internal byte[] ProcessBlocks(System.Security.Cryptography.RSA provider, byte[] data, CipherMode mode) {
        int dataLength = data.Length;
        int outputLength = LookupTables.GetInt(0);
        byte[] result = null;
        using (MemoryStream memoryStream = new MemoryStream()) {
            // Parameters are exported only to read the modulus length in bytes, for example 128
            // for a 1024-bit key or 512 for a 4096-bit key.
            int blockSize = provider.ExportParameters(LookupTables.GetInt(0) != 0).Modulus.Length;
            if (mode == CipherMode.Encrypt) {
                // For encryption the block size is shrunk, first by division and then by
                // subtracting a padding allowance that depends on useOaep, so that each plaintext
                // chunk stays within what one RSA encryption can take.
                blockSize /= LookupTables.GetInt(2);
                if (this.useOaep && blockSize > provider.ExportParameters(LookupTables.GetInt(0) != 0).Modulus.Length - LookupTables.GetInt(55)) {
                    blockSize -= LookupTables.GetInt(55);
                } else if (blockSize > provider.ExportParameters(LookupTables.GetInt(0) != 0).Modulus.Length - LookupTables.GetInt(50)) {
                    blockSize -= LookupTables.GetInt(50);
                }
            }
            int blockCount = dataLength / blockSize;
            // A remainder adds one more, shorter block at the end.
            if (dataLength % blockSize != 0) {
                blockCount += LookupTables.GetInt(3);
            }
            for (int i = LookupTables.GetInt(0); i < blockCount; i += LookupTables.GetInt(3)) {
                int length = blockSize;
                if (i == blockCount - LookupTables.GetInt(3)) {
                    // The last block takes whatever bytes are left. For example, with a 250-byte
                    // input and a block size of 100, the block at i = 2 starts at byte 200 and is
                    // 50 bytes long.
                    length = dataLength - i * blockSize;
                }
                byte[] block = new byte[length];
                Array.Copy(data, i * blockSize, block, LookupTables.GetInt(0), length);
                byte[] processed;
                if (mode == CipherMode.Encrypt) {
                    processed = provider.Encrypt(block, this.useOaep ? RSAEncryptionPadding.OaepSHA1 : RSAEncryptionPadding.Pkcs1);
                } else if (mode == CipherMode.Decrypt) {
                    processed = provider.Decrypt(block, this.useOaep ? RSAEncryptionPadding.OaepSHA1 : RSAEncryptionPadding.Pkcs1);
                } else {
                    return null;
                }
                memoryStream.Write(processed, LookupTables.GetInt(0), processed.Length);
                // The lengths of all processed blocks are added up so that the output array
                // matches exactly what was written to the stream.
                outputLength += processed.Length;
            }
            byte[] output = new byte[outputLength];
            // The stream has to be rewound before reading, or the read would begin at the end of
            // the written data.
            memoryStream.Seek((long)LookupTables.GetInt(0), SeekOrigin.Begin);
            memoryStream.Read(output, LookupTables.GetInt(0), outputLength);
            result = output;
        }
        return result;
    }

    internal string CanonicalizeXml(System.Xml.XmlDocument document) {
        // Resolver is null, so the transform resolves no external resources. Whether comments are
        // kept is decided by a table flag.
        XmlDsigC14NTransform xmlDsigC14NTransform = new XmlDsigC14NTransform(LookupTables.GetInt(0) != 0) { Resolver = null };
        xmlDsigC14NTransform.LoadInput(document);
        // The cast depends on the transform's output stream being a MemoryStream.
        using (MemoryStream memoryStream = (MemoryStream)xmlDsigC14NTransform.GetOutput()) {
            return this.TextEncoding.GetString(memoryStream.ToArray());
        }
    }

    internal void SignXmlDocument(ref System.Xml.XmlDocument document) {
        System.Xml.XmlElement xmlElement = null;
        // The document is canonicalized before the signature element is appended, so the signature
        // covers the document without that element. The verify methods remove the element again
        // before they canonicalize, so that both sides hash the same text.
        string canonicalXml = this.CanonicalizeXml(document);
        using (SHA1CryptoServiceProvider cryptoServiceProvider = new SHA1CryptoServiceProvider()) {
            System.Xml.XmlAttribute xmlAttribute = document.CreateAttribute(StringResources.LookupString(415));
            xmlAttribute.Value = StringResources.LookupString(467);
            xmlElement = XmlUtil.AppendToRoot(ref document, StringResources.LookupString(566), "");
            xmlElement.Attributes.Append(xmlAttribute);
            // The signature is stored as Base64 text in a child of the new element, and the verify
            // methods read it from the first child of that element.
            XmlUtil.AppendNewChild(ref document, ref xmlElement, StringResources.LookupString(484), System.Convert.ToBase64String(this.rsa.SignHash(cryptoServiceProvider.ComputeHash(this.TextEncoding.GetBytes(canonicalXml.ToCharArray())), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1)));
        }
    }

    internal void EncryptXmlElement(ref System.Xml.XmlDocument document, string elementName) {
        // Only the first element with this tag is encrypted. If none exists, the indexer yields
        // null and the InnerXml access below throws.
        System.Xml.XmlElement xmlElement = document.GetElementsByTagName(elementName)[LookupTables.GetInt(0)] as System.Xml.XmlElement;
        // Only the element's inner XML is encrypted. The tag name is kept in Id so that decryption
        // can recreate the element around the recovered content.
        byte[] cipherValue = this.ProcessBlocks(this.rsa, this.TextEncoding.GetBytes(xmlElement.InnerXml.ToCharArray()), CipherMode.Encrypt);
        EncryptedData encryptedData = new EncryptedData();
        encryptedData.Type = StringResources.LookupString(623);
        encryptedData.Id = elementName;
        encryptedData.CipherData.CipherValue = cipherValue;
        // The table flag decides whether the whole element or only its content is replaced by the
        // EncryptedData node.
        EncryptedXml.ReplaceElement(xmlElement, encryptedData, LookupTables.GetInt(0) != 0);
    }

    internal void DecryptXmlNodes(ref System.Xml.XmlDocument document) {
        this.DecryptElements(ref document, LookupTables.GetInt(3) != 0);
    }

    internal void DecryptElements(ref System.Xml.XmlDocument document, bool searchWholeDocument) {
        // The document is searched again after each replacement because replacing a node changes
        // the tree. One node is decrypted per pass, and the loop ends when none is left. Encrypted
        // nodes that come out of a decrypted element are picked up by later passes when the whole
        // document is searched.
        while (true) {
            List<System.Xml.XmlNode> list = new List<System.Xml.XmlNode>();
            // With searchWholeDocument the search covers matching elements at any depth. Otherwise
            // only direct children of the root element are checked.
            if (searchWholeDocument) {
                System.Xml.XmlNodeList xmlNodeList = document.GetElementsByTagName(StringResources.LookupString(862));
                for (int i = LookupTables.GetInt(0); i < xmlNodeList.Count; i += LookupTables.GetInt(3)) {
                    // The matches are copied into a list so that the live node list is not read
                    // while the tree changes.
                    list.Add(xmlNodeList[i]);
                }
            } else {
                for (int i = LookupTables.GetInt(0); i < document.DocumentElement.ChildNodes.Count; i += LookupTables.GetInt(3)) {
                    if (StringResources.LookupString(862) == document.DocumentElement.ChildNodes[i].Name) {
                        list.Add(document.DocumentElement.ChildNodes[i]);
                    }
                }
            }
            if (list.Count < LookupTables.GetInt(3)) {
                break;
            }
            XmlNode xmlNode = list[LookupTables.GetInt(0)];
            // The name of the element to rebuild is read from an attribute, and a node without
            // that attribute throws NullReferenceException here.
            string elementName = xmlNode.Attributes[StringResources.LookupString(834)].Value;
            // The Base64 cipher text is expected in the first child of the first child, which in
            // an EncryptedData with no method or key info is CipherData followed by CipherValue.
            XmlNode cipherNode = xmlNode.ChildNodes[LookupTables.GetInt(0)].ChildNodes[LookupTables.GetInt(0)];
            XmlNode replacement = document.CreateElement(elementName);
            // The decrypted text is parsed as XML, so content that is not well formed throws
            // XmlException.
            replacement.InnerXml = this.Decrypt(cipherNode.InnerXml);
            xmlNode.ParentNode.ReplaceChild(replacement, xmlNode);
        }
    }

    internal void DecryptNamedElement(ref System.Xml.XmlDocument document, bool searchWholeDocument, string tagName, string elementId) {
        while (true) {
            List<XmlNode> list = new List<XmlNode>();
            if (searchWholeDocument) {
                XmlNodeList xmlNodeList = document.GetElementsByTagName(tagName);
                for (int i = LookupTables.GetInt(0); i < xmlNodeList.Count; i += LookupTables.GetInt(3)) {
                    list.Add(xmlNodeList[i]);
                }
            } else {
                for (int i = LookupTables.GetInt(0); i < document.DocumentElement.ChildNodes.Count; i += LookupTables.GetInt(3)) {
                    if (tagName == document.DocumentElement.ChildNodes[i].Name) {
                        list.Add(document.DocumentElement.ChildNodes[i]);
                    }
                }
            }
            if (list.Count < LookupTables.GetInt(3)) {
                break;
            }
            XmlNode xmlNode = null;
            // With no elementId given, the first match is taken. Otherwise every match is compared
            // and the last one with that id is kept.
            if (string.IsNullOrEmpty(elementId)) {
                xmlNode = list[LookupTables.GetInt(0)];
            } else {
                for (int i = LookupTables.GetInt(0); i < list.Count; i += LookupTables.GetInt(3)) {
                    if (list[i].Attributes[StringResources.LookupString(938)].Value == elementId) {
                        xmlNode = list[i];
                    }
                }
            }
            if (xmlNode == null) {
                // The loop stops when no matching node carries the requested id. This also ends it
                // after all nodes with that id have been decrypted.
                break;
            }
            string elementName = xmlNode.Attributes[StringResources.LookupString(938)].Value;
            XmlNode cipherNode = xmlNode.ChildNodes[LookupTables.GetInt(0)].ChildNodes[LookupTables.GetInt(0)];
            XmlNode replacement = document.CreateElement(elementName);
            replacement.InnerXml = this.Decrypt(cipherNode.InnerXml);
            xmlNode.ParentNode.ReplaceChild(replacement, xmlNode);
        }
    }

    internal bool VerifyXmlSignature(System.Xml.XmlDocument document) {
        System.Xml.XmlNode signatureNode = null;
        // Only direct children of the root element are searched, and the first one with the
        // signature name is used.
        for (int i = LookupTables.GetInt(0); i < document.DocumentElement.ChildNodes.Count; i += LookupTables.GetInt(3)) {
            if (StringResources.LookupString(941) == document.DocumentElement.ChildNodes[i].Name) {
                signatureNode = document.DocumentElement.ChildNodes[i];
                break;
            }
        }
        if (signatureNode == null) {
            // A document with no signature element gets the table-defined result instead of an
            // exception.
            return LookupTables.GetInt(0) != 0;
        }
        System.Xml.XmlNode valueNode = signatureNode.ChildNodes[LookupTables.GetInt(0)];
        // ChildNodes returns null for an index out of range, so a signature element with no
        // children ends here.
        if (valueNode == null) {
            return LookupTables.GetInt(0) != 0;
        }
        // The signature element is removed from the caller's document, which is not restored
        // afterwards, so that the canonical form matches what was signed.
        document.DocumentElement.RemoveChild(signatureNode);
        return this.VerifyData(this.CanonicalizeXml(document), valueNode.InnerText);
    }

    internal bool VerifyXmlDocument(string signatureElementName, System.Xml.XmlDocument document) {
        System.Xml.XmlNode signatureNode = null;
        // A null or empty name falls back to the default signature element name from the string
        // resources.
        string text = ((!string.IsNullOrEmpty(signatureElementName)) ? signatureElementName : StringResources.LookupString(935));
        for (int i = LookupTables.GetInt(0); i < document.DocumentElement.ChildNodes.Count; i += LookupTables.GetInt(3)) {
            if (text == document.DocumentElement.ChildNodes[i].Name) {
                signatureNode = document.DocumentElement.ChildNodes[i];
                break;
            }
        }
        if (signatureNode == null) {
            return LookupTables.GetInt(0) != 0;
        }
        System.Xml.XmlNode valueNode = signatureNode.ChildNodes[LookupTables.GetInt(0)];
        if (valueNode == null) {
            return LookupTables.GetInt(0) != 0;
        }
        // As in VerifyXmlSignature, the caller's document loses the signature element.
        document.DocumentElement.RemoveChild(signatureNode);
        return this.VerifyData(this.CanonicalizeXml(document), valueNode.InnerText);
    }

    protected virtual void Dispose(bool disposing) {
        // The disposed flag makes repeated calls do nothing, and the key is only released when the
        // call comes from Dispose rather than from finalization.
        if (!this.disposed) {
            if (disposing) {
                if (this.rsa != null) {
                    this.rsa.Dispose();
                    this.rsa = null;
                }
            }
            this.disposed = LookupTables.GetInt(3) != 0;
        }
    }

    public void Dispose() {
        // Passes the table flag as disposing, which controls whether the key itself is disposed.
        this.Dispose(LookupTables.GetInt(3) != 0);
    }
}
