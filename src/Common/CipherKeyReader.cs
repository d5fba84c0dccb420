/// <summary>
/// Gives a symmetric cipher's key, base64-encoded.
/// </summary>
internal static partial class CipherKeyReader
{
    internal static string dne(SymmetricCryptoBase cipher)
    {
        return System.Convert.ToBase64String(cipher.Key);
    }
}
