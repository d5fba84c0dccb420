/// <summary>
/// Releases an RSA key (obsolete Clear pattern).
/// </summary>
internal static class BlobReleaser
{
    internal static void Release(RsaHelper key)
    {
#pragma warning disable 618
        key.ReleaseKey();
#pragma warning restore 618
    }
}
