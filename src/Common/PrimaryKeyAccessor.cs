/// <summary>
/// Reads the envelope's primary (client) key.
/// </summary>
internal static partial class PrimaryKeyAccessor
{
    internal static RsaHelper Get(LicenseEnvelope envelope)
    {
        return envelope.PrimaryKey;
    }
}
