using System.Security.Cryptography;

/// <summary>
/// Represents the AES encryption transform
/// </summary>
internal class AesSymmetricCipher : SymmetricCryptoBase
{
    #region Constructors

    /// <summary>
    /// Default constructor for accepting default values
    /// </summary>
    internal AesSymmetricCipher() : base(new AesCryptoServiceProvider()) { }

    /// <summary>
    /// Constructor that takes a key and initialization vector
    /// </summary>
    /// <param name="key">A string that is your encryption key</param>
    /// <param name="initVector">A string that is your initialization vector</param>
    internal AesSymmetricCipher(
            string key, string initVector
        ) : base(new AesCryptoServiceProvider(), key, initVector) { }

    internal AesSymmetricCipher(
            byte[] initVector, byte[] key
        ) : base(CreateProvider(initVector, key)) { }

    private static AesCryptoServiceProvider CreateProvider(byte[] initVector, byte[] key)
    {
        AesCryptoServiceProvider provider = new AesCryptoServiceProvider();
        provider.IV = initVector;
        provider.Key = key;
        return provider;
    }

    #endregion
}
