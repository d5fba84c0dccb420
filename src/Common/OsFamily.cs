// One enum under the names its callers use: OsFamily (ProcessRunner, MachineProfile) and
// PredefinedCommandDirectorySets (CommandProcessor, LinuxVolumeInformation).
global using PredefinedCommandDirectorySets = OsFamily;

/// <summary>
/// The predefined sets of directories searched for a command.
/// </summary>
internal enum OsFamily
{
    ApplicationDirectory = 0,
    UnixBin = 1,
    Linux = UnixBin
}
