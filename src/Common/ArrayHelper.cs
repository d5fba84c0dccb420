/// <summary>
/// Checks a list of supported platforms (see PlatformInfo.CheckPlatformSupport).
/// </summary>
internal static partial class ArrayHelper
{
    internal static void EnsureSupported(InfoRequest[] platforms)
    {
        PlatformInfo.CheckPlatformSupport(platforms);
    }
}
