// VirtualMachineValidation names the platforms OSType.
global using OSType = RecognizedPlatforms;

/// <summary>
/// The operating system platforms the library recognizes.
/// </summary>
internal enum RecognizedPlatforms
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
