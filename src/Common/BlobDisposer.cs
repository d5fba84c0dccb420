/// <summary>
/// Disposes an RSA key.
/// </summary>
internal static partial class BlobDisposer
{
    internal static void Dispose(RsaHelper key)
    {
        key.Dispose();
    }
}
