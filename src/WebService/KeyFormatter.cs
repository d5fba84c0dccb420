using com.garravan.Client.Utils;

namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Gives the encryption key value a request names its author key by (AccessPassword).
    /// </summary>
    internal static class KeyFormatter
    {
        internal static string GetEncryptionKeyValue(AuthorEncryptionKey encryptionKey)
        {
            return AuthorEncryptionKey.GetEncryptionKeyFromAuthorEncryptionKey(encryptionKey);
        }
    }
}
