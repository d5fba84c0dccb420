using com.garravan.Client.Utils;

/// <summary>
/// Gives the author key's client (private) key: signs and decrypts.
/// </summary>
internal static class XmlCipherFactory
{
    internal static RsaHelper GetClientKey(AuthorEncryptionKey key)
    {
        return key.PrimaryKey;
    }
}
