using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

/// <summary>
/// Base of the symmetric ciphers: encrypts and decrypts data and XML elements with a key and initialization vector.
/// </summary>
internal abstract class SymmetricCryptoBase : IDisposable
{
    private SymmetricAlgorithm algorithm;

    /// <summary>
    /// Uses the key and initialization vector of the given algorithm (generated if not set).
    /// </summary>
    protected SymmetricCryptoBase(SymmetricAlgorithm algorithm)
    {
        this.algorithm = algorithm;
    }

    /// <summary>
    /// Uses a base64-encoded key and initialization vector.
    /// </summary>
    protected SymmetricCryptoBase(SymmetricAlgorithm algorithm, string key, string initVector)
        : this(algorithm)
    {
        this.algorithm.Key = Convert.FromBase64String(key);
        this.algorithm.IV = Convert.FromBase64String(initVector);
    }

    internal byte[] Key
    {
        get { return this.algorithm.Key; }
    }

    internal byte[] IV
    {
        get { return this.algorithm.IV; }
    }

    internal byte[] Encrypt(byte[] data)
    {
        using (ICryptoTransform transform = this.algorithm.CreateEncryptor())
        {
            return transform.TransformFinalBlock(data, 0, data.Length);
        }
    }

    internal byte[] Decrypt(byte[] data)
    {
        using (ICryptoTransform transform = this.algorithm.CreateDecryptor())
        {
            return transform.TransformFinalBlock(data, 0, data.Length);
        }
    }

    /// <summary>
    /// Replaces the first element of the given name by an EncryptedData element carrying the encrypted
    /// content and, in its Id and Name attributes, the element's name (read back by XmlRsaDecryption's legacy path).
    /// </summary>
    internal void EncryptElement(ref XmlDocument document, string elementName)
    {
        XmlElement element = document.GetElementsByTagName(elementName)[0] as XmlElement;
        EncryptedData encryptedData = new EncryptedData();
        encryptedData.Type = EncryptedXml.XmlEncElementUrl;
        encryptedData.Id = elementName;
        encryptedData.CipherData.CipherValue = this.Encrypt(Encoding.UTF8.GetBytes(element.InnerXml));
        XmlElement encryptedElement = (XmlElement)document.ImportNode(encryptedData.GetXml(), true);
        encryptedElement.SetAttribute(PPLUSXmlNodeNames.Name_Attribute, elementName);
        element.ParentNode.ReplaceChild(encryptedElement, element);
    }

    public void Dispose()
    {
        if (this.algorithm != null)
        {
            this.algorithm.Dispose();
            this.algorithm = null;
        }
    }
}
