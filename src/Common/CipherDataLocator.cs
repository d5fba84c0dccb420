using System.Security.Cryptography.Xml;

/// <summary>
/// Gives the cipher data of an EncryptedData.
/// </summary>
internal static partial class CipherDataLocator
{
    internal static CipherData dms(EncryptedData encryptedData)
    {
        return encryptedData.CipherData;
    }
}
