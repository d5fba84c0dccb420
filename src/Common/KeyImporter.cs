using System.Security.Cryptography;

/// <summary>
/// Imports an RSA key from .NET RSA XML.
/// </summary>
internal static partial class KeyImporter
{
    internal static void dmo(RSA rsa, string keyXml)
    {
        rsa.FromXmlString(keyXml);
    }
}
