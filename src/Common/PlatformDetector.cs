/// <summary>
/// Tells the platform the code runs on (see PlatformInfo).
/// </summary>
internal static partial class PlatformDetector
{
    internal static InfoRequest GetPlatform()
    {
        return PlatformInfo.PlatformKind;
    }
}
