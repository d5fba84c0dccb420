using com.garravan.Client.Utils;

/// <summary>
/// Gives the author key's server (public) key: verifies and encrypts.
/// </summary>
internal static class XmlCipherFactoryAlt
{
    internal static RsaHelper GetServerKey(AuthorEncryptionKey key)
    {
        return key.PrimaryIv;
    }
}
