using System.Security.Cryptography;

/// <summary>
/// Exports an RSA key as .NET RSA XML.
/// </summary>
internal static partial class KeyExporter
{
    internal static string dmm(RSA rsa, bool includePrivateParameters)
    {
        return rsa.ToXmlString(includePrivateParameters);
    }
}
