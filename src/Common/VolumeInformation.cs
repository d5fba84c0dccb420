using System.Text;

/// <summary>
/// Reads a Windows volume's name, serial number and file system (see RegistryNative).
/// </summary>
internal static partial class VolumeInformation
{
    internal static int GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, uint volumeNameSize, ref uint volumeSerialNumber, ref uint maximumComponentLength, ref uint fileSystemFlags, StringBuilder fileSystemNameBuffer, uint fileSystemNameSize)
    {
        return RegistryNative.GetVolumeInformation(rootPathName, volumeNameBuffer, volumeNameSize, ref volumeSerialNumber, ref maximumComponentLength, ref fileSystemFlags, fileSystemNameBuffer, fileSystemNameSize);
    }
}
