/// <summary>
/// Reads the envelope's extended (version 2) secondary key.
/// </summary>
internal static partial class SecondaryIvAccessor
{
    internal static RsaHelper Get(LicenseEnvelope envelope)
    {
        return envelope.SecondaryExtendedKey;
    }
}
