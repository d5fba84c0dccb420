namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// The type names of the system identifiers, as they are written to and parsed from XML.
    /// </summary>
    internal static class Constants
    {
        internal const string BiosUuidIdentifierType = "BiosUuid";
        internal const string ComputerNameIdentifierType = "ComputerName";
        internal const string DomainNameIdentifierType = "DomainName";
        internal const string HardDiskVolumeSerialIdentifierType = "HardDiskVolumeSerial";
    }
}
