using com.garravan.Client.Utils;

/// <summary>
/// Reads an envelope's information and the certificate type it gives its key.
/// </summary>
internal static class KeyValueReader
{
    internal static LicenseInfo GetInfo(LicenseEnvelope envelope)
    {
        return (envelope == null) ? LicenseInfo.Standard : envelope.LicenseInformation;
    }

    internal static AuthorEncryptionKey.AuthorEncryptionKeyCertType ReadValue(LicenseInfo info)
    {
        return (AuthorEncryptionKey.AuthorEncryptionKeyCertType)(int)info;
    }
}
