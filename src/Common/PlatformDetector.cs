/// <summary>
/// Tells the platform the code runs on (see PlatformInfo).
/// </summary>
internal static partial class PlatformDetector
{
    internal static InfoRequest GetPlatform()
    {
        return PlatformInfo.PlatformKind;
    }

    internal static InfoRequest GetPlatformType()
    {
        return PlatformInfo.PlatformKind;
    }

    internal static OSType GetOSType()
    {
        return PlatformInfo.PlatformKind;
    }
}
