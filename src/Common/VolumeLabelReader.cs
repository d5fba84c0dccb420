using com.garravan.Client.Utils;

/// <summary>
/// Reads the label of a mounted volume: its mount path, formatted for an XML attribute.
/// </summary>
internal static partial class VolumeLabelReader
{
    internal static string GetVolumeLabel(MachineProfile volume)
    {
        return volume.EscapedMountPath;
    }
}
