using com.garravan.Client.Utils;

/// <summary>
/// Gives the information of the envelope an author key comes from.
/// </summary>
internal static class KeyConverter
{
    internal static LicenseInfo Convert(AuthorEncryptionKey key)
    {
        return (key == null) ? LicenseInfo.Standard : key.EnvelopeInfo;
    }
}
