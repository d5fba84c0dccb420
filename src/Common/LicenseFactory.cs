using com.garravan.Client.Licensing;

/// <summary>
/// Gives the error that refused an envelope.
/// </summary>
internal static partial class LicenseFactory
{
    internal static LicenseError CreateError(LicenseEnvelope envelope)
    {
        return envelope.LastError ?? new LicenseError(LookupTables.GetInt(219));
    }
}
