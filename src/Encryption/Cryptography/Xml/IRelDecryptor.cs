using System.Security.Cryptography.Xml;
using System.IO;

namespace com.garravan.Client.Encryption.Cryptography.Xml {
    /// <summary>
    /// An interface for a class that can decrypt the encrypted content in a cipher reference.
    /// </summary>
    public interface IRelDecryptor {
        Stream Decrypt(EncryptionMethod encryptionMethod, KeyInfo keyInfo, Stream toDecrypt);
    }
}
