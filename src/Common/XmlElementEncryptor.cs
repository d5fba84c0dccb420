using System.Security.Cryptography.Xml;
using System.Xml;

/// <summary>
/// Replaces an element (or its content) by an EncryptedData element.
/// </summary>
internal static partial class XmlElementEncryptor
{
    internal static void dmu(XmlElement element, EncryptedData encryptedData, bool content)
    {
        EncryptedXml.ReplaceElement(element, encryptedData, content);
    }
}
