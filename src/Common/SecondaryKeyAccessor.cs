/// <summary>
/// Reads the envelope's secondary (server) key.
/// </summary>
internal static partial class SecondaryKeyAccessor
{
    internal static RsaHelper Get(LicenseEnvelope envelope)
    {
        return envelope.SecondaryKey;
    }
}
