using com.garravan.Client.Utils;

/// <summary>
/// Gives an author key's certificate type.
/// </summary>
internal static partial class KeyIdentity
{
    internal static AuthorEncryptionKey.AuthorEncryptionKeyCertType czw(AuthorEncryptionKey key)
    {
        return KeyValueReader.dca(KeyConverter.dfa(key));
    }
}
