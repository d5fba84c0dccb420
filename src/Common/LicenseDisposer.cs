/// <summary>
/// Clears an envelope (obsolete Clear pattern).
/// </summary>
internal static partial class LicenseDisposer
{
    internal static void Dispose(LicenseEnvelope envelope)
    {
#pragma warning disable 618
        envelope.Clear();
#pragma warning restore 618
    }
}
