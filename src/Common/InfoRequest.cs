// One enum under the names its callers use: InfoRequest (PlatformInfo, the identifier algorithms),
// RecognizedPlatforms (EnvironmentHelper) and OSType (VirtualMachineValidation).
global using RecognizedPlatforms = InfoRequest;
global using OSType = InfoRequest;

/// <summary>
/// The operating system platforms the library recognizes.
/// </summary>
internal enum InfoRequest
{
    FreeBSD = 0,
    Linux = 1,
    Mac = 2,
    MacOSX = Mac,
    NetBSD = 3,
    OpenBSD = 4,
    OtherUnix = 5,
    Solaris = 6,
    Windows = 7
}
