namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// The IDs of the system identifier algorithms.
    /// </summary>
    internal static class AlgorithmIds
    {
        internal const string HardDiskVolumeSerial = "HardDiskVolumeSerial";
        internal const string NicMac = "NicMac";
        internal const string LicenseID = "LicenseID";
        internal const string MacSerialNumber = "MacSerialNumber";
        internal const string MD5 = "MD5";
    }
}
