/// <summary>
/// Disposes an RSA key.
/// </summary>
internal static class BlobDisposer
{
    internal static void Dispose(RsaHelper key)
    {
        key.Dispose();
    }
}
