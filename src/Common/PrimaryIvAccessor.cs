/// <summary>
/// Reads the envelope's extended (version 2) primary key.
/// </summary>
internal static partial class PrimaryIvAccessor
{
    internal static RsaHelper Get(LicenseEnvelope envelope)
    {
        return envelope.PrimaryExtendedKey;
    }
}
