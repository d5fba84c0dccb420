/*
 * Builds hardware identifiers from disk volume serial numbers, using a different source on
 * Windows, Mac and other platforms. The filter picks which volumes are read: every logical drive,
 * the operating-system root volume, fixed drives through WMI, or, for any other filter value,
 * fixed drives found by enumerating local drives. Each volume then goes through GetIdentifier,
 * except in the WMI path, which builds its identifiers directly in the same name and value format.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    public class HardDiskVolumeSerialIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        internal const string thisAlgorithmId = "HardDiskVolumeSerial";
        private const string m_NameFormat = "HardDiskVolumeSerial_{0}";
        private static readonly RecognizedPlatforms[] supportedPlatforms = new RecognizedPlatforms[] { RecognizedPlatforms.Windows, RecognizedPlatforms.Mac, RecognizedPlatforms.Linux };
        /// <summary>
        /// The default depends on the platform: Windows reads only the system root volume, other
        /// platforms read every logical drive. The parameterless constructor keeps this default.
        /// </summary>
        private HardDiskVolumeSerialFilterType m_filter = PlatformInfo.PlatformKind == RecognizedPlatforms.Windows ? HardDiskVolumeSerialFilterType.OperatingSystemRootVolume : HardDiskVolumeSerialFilterType.NoFilter;

        public HardDiskVolumeSerialIdentifierAlgorithm()
            : base(AlgorithmIds.HardDiskVolumeSerial)
        {
            PlatformInfo.CheckPlatformSupport(supportedPlatforms);
        }

        public HardDiskVolumeSerialIdentifierAlgorithm(HardDiskVolumeSerialFilterType filter)
            : base(AlgorithmIds.HardDiskVolumeSerial)
        {
            PlatformInfo.CheckPlatformSupport(supportedPlatforms);
            Filter = filter;
        }

        public HardDiskVolumeSerialFilterType Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }

        public override List<SystemIdentifier> GetIdentifiers()
        {
            return GetIdentifiers(Filter);
        }
        public List<SystemIdentifier> GetIdentifiers(HardDiskVolumeSerialFilterType filter)
        {
            string[] drives;
            int driveIdx;
            HardDiskVolumeSerialIdentifier identifier;
            List<SystemIdentifier> result = null;
            switch (filter)
            {
                case HardDiskVolumeSerialFilterType.NoFilter:
                    // No drive type or empty-value checks here, so removable or unready drives are
                    // included too.
                    result = GetIdentifiers(Environment.GetLogicalDrives());
                    break;
                case HardDiskVolumeSerialFilterType.OperatingSystemRootVolume:
                    result = new List<SystemIdentifier>();
                    if (PlatformInfo.PlatformKind == RecognizedPlatforms.Windows)
                    {
                        // Reduces the system folder path to its root, for example
                        // "C:\Windows\System32" to "C:\".
                        result.Add(GetIdentifier(Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System))));
                    }
                    else
                    {
                        result.Add(GetIdentifier("/"));
                    }
                    break;
                case HardDiskVolumeSerialFilterType.WmiFixedOnly:
                    // The WMI path is checked against Windows alone, although the class accepts
                    // Mac and Linux too.
                    PlatformInfo.CheckPlatformSupport(new RecognizedPlatforms[] { RecognizedPlatforms.Windows });
                    result = GetIdentifiersFromWmi();
                    break;
                default:
                    // Reached by any filter value not handled above.
                    result = new List<SystemIdentifier>();
                    {
                        drives = Environment.GetLogicalDrives();
                        for (driveIdx = 0; driveIdx < drives.Length; ++driveIdx)
                        {
                            string driveName = drives[driveIdx];
                            DriveInfo driveInfo = new DriveInfo(driveName);
                            if (driveInfo.DriveType != DriveType.Fixed)
                            {
                                continue;
                            }

                            // The cast holds because every branch of GetIdentifier returns a
                            // HardDiskVolumeSerialIdentifier.
                            identifier = (HardDiskVolumeSerialIdentifier)GetIdentifier(driveName);
                            if (String.IsNullOrEmpty(identifier.Value))
                            {
                                continue;
                            }

                            string value = identifier.Value;
                            // Values equal to "SYSTEM_DRV", in any letter case, are dropped along
                            // with the empty ones.
                            if (!String.Equals(value, "SYSTEM_DRV", StringComparison.OrdinalIgnoreCase))
                                result.Add(identifier);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns one identifier per entry, in input order, with no filtering.
        /// </summary>
        public List<SystemIdentifier> GetIdentifiers(string[] drives)
        {
            int driveIdx;
            List<SystemIdentifier> result = new List<SystemIdentifier>();

            for (driveIdx = 0; driveIdx < drives.Length; ++driveIdx)
            {
                string driveName = drives[driveIdx];
                result.Add(GetIdentifier(driveName));
            }

            return result;
        }

        public SystemIdentifier GetIdentifier(string drive)
        {
            if (PlatformInfo.PlatformKind == RecognizedPlatforms.Windows)
            {
                // The name uses the first three characters of the drive, lowercased, so "C:\"
                // gives "HardDiskVolumeSerial_c:\". A drive string shorter than three characters
                // would make Substring throw.
                return new HardDiskVolumeSerialIdentifier(String.Format(m_NameFormat, drive.Substring(0, 3).ToLowerInvariant()), GetHardDriveSerialNumber(drive));
            }
            else if (PlatformInfo.PlatformKind == RecognizedPlatforms.Mac)
            {
                // The drive argument is not used on Mac, so every call yields the same fixed name.
                String serialNumber = LineExtractor.ExtractLine();
                return new HardDiskVolumeSerialIdentifier(String.Format(m_NameFormat, "HDVSERIAL"), serialNumber);
            }
            else
            {
                // On other platforms the name comes from the escaped mount path, and the value is
                // the drive label rather than a serial number.
                MachineProfile drv = new MachineProfile(drive);

                return new HardDiskVolumeSerialIdentifier(String.Format(m_NameFormat, drv.EscapedMountPath), drv.DriveLabel);
            }
        }

        private static string GetHardDriveSerialNumber(string drive)
        {
            StringBuilder volumeName = new StringBuilder(1024);
            StringBuilder fileSystemName = new StringBuilder(1024);
            uint serialNumber = 0;
            uint maxComponentLength = 0;
            uint flags = 0;

            RegistryNative.GetVolumeInformation(drive, volumeName, (uint)volumeName.Capacity, ref serialNumber, ref maxComponentLength, ref flags, fileSystemName, (uint)fileSystemName.Capacity);

            // The 32-bit serial is returned as a decimal string, the same format the WMI path
            // produces.
            return serialNumber.ToString();
        }

        private static List<SystemIdentifier> GetIdentifiersFromWmi()
        {
            List<SystemIdentifier> result = new List<SystemIdentifier>();
            using (WmiQuery wmiQuery = new WmiQuery())
            {
                // DriveType 3 limits the query to local fixed disks. Rows missing either column,
                // or with an empty serial, are skipped.
                foreach (Dictionary<string, string> row in wmiQuery.Query("SELECT DeviceID, VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType = 3"))
                {
                    string device, serial;
                    if (row.TryGetValue("DeviceID", out device) && row.TryGetValue("VolumeSerialNumber", out serial) && !String.IsNullOrEmpty(serial))
                    {
                        // WMI reports the serial in hex, so it is parsed base 16 and written in
                        // decimal, for example "1A2B3C4D" becomes "439041101". Appending a
                        // backslash to "C:" gives the name "c:\", which matches what GetIdentifier
                        // produces.
                        result.Add(new HardDiskVolumeSerialIdentifier(String.Format(m_NameFormat, device.ToLowerInvariant() + "\\"), Convert.ToUInt32(serial, 16).ToString()));
                    }
                }
            }
            return result;
        }
    }
}
