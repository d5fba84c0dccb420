using com.garravan.Client.Utils;

namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Whether the author encryption key may sign and encrypt requests: the library's own licence check.
    /// </summary>
    internal static class EncryptionKeyChecked
    {
        internal static bool IsAuthorKeyValid(AuthorEncryptionKey encryptionKey)
        {
            return encryptionKey != null && encryptionKey.IsValid;
        }
    }
}
