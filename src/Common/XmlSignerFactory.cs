using com.garravan.Client.Utils;

/// <summary>
/// Gives the author key's extended client key (AES format).
/// </summary>
internal static class XmlSignerFactory
{
    internal static RsaHelper GetExtendedClientKey(AuthorEncryptionKey key)
    {
        return key.SecondaryKey;
    }
}
