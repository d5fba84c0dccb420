/// <summary>
/// Disposes an envelope.
/// </summary>
internal static partial class LicenseFinalizer
{
    internal static void Dispose(LicenseEnvelope envelope)
    {
        envelope.Dispose();
    }
}
