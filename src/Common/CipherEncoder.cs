/// <summary>
/// Gives a symmetric cipher's initialization vector, base64-encoded.
/// </summary>
internal static partial class CipherEncoder
{
    internal static string dnc(SymmetricCryptoBase cipher)
    {
        return System.Convert.ToBase64String(cipher.IV);
    }
}
