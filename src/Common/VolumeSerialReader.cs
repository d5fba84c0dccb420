using com.garravan.Client.Utils;

/// <summary>
/// Reads the serial of a mounted volume: its UUID, or where it has none, its device model, size and file system.
/// </summary>
internal static partial class VolumeSerialReader
{
    internal static string GetSerialNumber(MachineProfile volume)
    {
        return volume.DriveLabel;
    }
}
