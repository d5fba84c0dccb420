/// <summary>
/// The predefined sets of directories searched for a command.
/// </summary>
internal enum PredefinedCommandDirectorySets
{
    ApplicationDirectory = 0,
    UnixBin = 1
}
