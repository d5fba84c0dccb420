/// <summary>
/// Reads the encryption key ID the envelope carries.
/// </summary>
internal static partial class KeyIdReader
{
    internal static string GetKeyId(LicenseEnvelope envelope)
    {
        return envelope.ResponseData ?? string.Empty;
    }
}
