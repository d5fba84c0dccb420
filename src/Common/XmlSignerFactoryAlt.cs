using com.garravan.Client.Utils;

/// <summary>
/// Gives the author key's extended server key (AES format).
/// </summary>
internal static class XmlSignerFactoryAlt
{
    internal static RsaHelper GetExtendedServerKey(AuthorEncryptionKey key)
    {
        return key.SecondaryIv;
    }
}
