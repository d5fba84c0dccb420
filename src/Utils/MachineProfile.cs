/*
 * Gathers identifying details of the volume mounted at a given path by reading two system files,
 * scanning a directory of identifier entries with an external command, and querying DriveInfo. The
 * constructor runs LoadMountEntry and then LoadVolumeDetails, which may overwrite the file system
 * type and volume identifier found first. All results sit in private fields exposed through
 * read-only properties. Nothing catches exceptions, so a missing file or a failed drive query
 * propagates out of the constructor.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace com.garravan.Client.Utils {
    internal class MachineProfile {
        private long partitionSize;
        private string device = "";
        private string fileSystemType = "";
        private string driveLabel = "";
        private string model = "";
        /// <summary>
        /// Default mount path used by the parameterless constructor; EscapedMountPath compares
        /// against the same looked-up string.
        /// </summary>
        private string path = StringResources.LookupString(42476);
        private string volumeUuid = "";

        internal MachineProfile() {
            LoadMountEntry();
            LoadVolumeDetails();
        }

        internal MachineProfile(string path) {
            this.volumeUuid = "";
            this.device = "";
            this.fileSystemType = "";
            this.driveLabel = "";
            this.model = "";
            this.path = path;

            LoadMountEntry();
            LoadVolumeDetails();
        }

        private void LoadMountEntry() {
            string[] tokens = null;
            string[] lines = File.ReadAllLines(StringResources.LookupString(42220));

            foreach (string line in lines) {
                // Lines with the looked-up prefix are skipped. The rest are split on two separator
                // characters with empty entries dropped, and each needs at least three fields:
                // field 1 is compared with the mount path and field 2 becomes the file system
                // type.
                if (line.StartsWith(StringResources.LookupString(42196), StringComparison.Ordinal)) {
                    continue;
                }

                tokens = line.Split(new char[] { (char)LookupTables.GetInt(102), (char)LookupTables.GetInt(21) }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length < 3) {
                    continue;
                }

                // Only the first line whose second field equals the mount path is used. When that
                // line also begins with the second looked-up prefix, field 0 from a looked-up
                // offset onward becomes both the volume UUID and the drive label.
                if (tokens[1] == path) {
                    if (line.StartsWith(StringResources.LookupString(42198), (StringComparison)LookupTables.GetInt(7))) {
                        volumeUuid = tokens[0].Substring(LookupTables.GetInt(7));
                        driveLabel = volumeUuid;
                    }

                    fileSystemType = tokens[2];
                    return;
                }
            }
        }

        private void LoadVolumeDetails() {
            string[] tokens = null;
            string[] lines = File.ReadAllLines(StringResources.LookupString(42279));

            foreach (string line in lines) {
                if (line.StartsWith(StringResources.LookupString(42254), StringComparison.Ordinal)) {
                    continue;
                }

                tokens = line.Split(new char[] { (char)LookupTables.GetInt(102), (char)LookupTables.GetInt(21) }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length < 3) {
                    continue;
                }

                if (tokens[1] == path) {
                    device = tokens[0];
                    fileSystemType = tokens[2];
                    break;
                }
            }

            // Each entry in the identifier directory is passed to an external command. The first
            // entry whose trimmed output ends with the device short name supplies its file name as
            // the volume UUID and label, overriding any value taken from the mount entry.
            if (!string.IsNullOrEmpty(DeviceShortName) && Directory.Exists(IdentifierDirectory)) {
                foreach (string file in Directory.GetFiles(IdentifierDirectory)) {
                    ProcessRunner runner = new ProcessRunner();
                    runner.Arguments = file;
                    runner.FileName = StringResources.LookupString(42240);
                    runner.SearchPaths = ProcessRunner.GetSearchPaths(PredefinedCommandDirectorySets.UnixBin);
                    runner.RunWithTimeout();

                    if (runner.Output.Trim().EndsWith(DeviceShortName, StringComparison.Ordinal)) {
                        volumeUuid = Path.GetFileName(file);
                        driveLabel = volumeUuid;
                        break;
                    }
                }
            }

            if (File.Exists(DeviceInfoFilePath)) {
                // The model text is stored exactly as read, without trimming.
                model = File.ReadAllText(DeviceInfoFilePath);
            }

            DriveInfo driveInfo = new DriveInfo(path);
            partitionSize = driveInfo.TotalSize;
            // Fallback label when no UUID was found: model, invariant size in bytes and type are
            // concatenated, so model "Disk", size 1024 and type "t" give "Disk1024t".
            if (string.IsNullOrEmpty(driveLabel)) {
                driveLabel = model + XmlConvert.ToString(partitionSize) + fileSystemType;
            }
        }

        internal string Device {
            get {
                return device;
            }
        }

        internal string IdentifierDirectory {
            get {
                return StringResources.LookupString(42418);
            }
        }

        internal string BaseDeviceName {
            get {
                if (string.IsNullOrEmpty(DeviceShortName)) {
                    return "";
                }

                StringBuilder builder = new StringBuilder();
                // Keeps the characters before the first digit, so a short name "abc12" gives
                // "abc", which then selects the device info file.
                foreach (char c in DeviceShortName.ToCharArray()) {
                    if (char.IsDigit(c)) {
                        break;
                    }

                    builder.Append(c);
                }

                return builder.ToString();
            }
        }

        internal string FileSystemType {
            get {
                return fileSystemType;
            }
        }

        internal string DriveLabel {
            get {
                return driveLabel;
            }
        }

        internal string Model {
            get {
                return model;
            }
        }

        internal string DeviceInfoFilePath {
            get {
                return StringResources.LookupString(42389) + BaseDeviceName + StringResources.LookupString(42369);
            }
        }

        internal string MountPath {
            get {
                return path;
            }
        }

        internal string EscapedMountPath {
            get {
                if (string.IsNullOrEmpty(path)) {
                    return "";
                }

                // A path equal to the default path yields the looked-up prefix alone; any other
                // path gets the prefix plus the path with two looked-up substitutions applied in
                // order.
                if (path != StringResources.LookupString(42476)) {
                    return StringResources.LookupString(42463) + path.Replace(StringResources.LookupString(42476), StringResources.LookupString(42433)).Replace(StringResources.LookupString(42544), StringResources.LookupString(42546));
                }

                return StringResources.LookupString(42463);
            }
        }

        internal string DeviceShortName {
            get {
                // Removes every occurrence of the looked-up substring from the device. An empty
                // device gives an empty short name, which skips the identifier scan.
                return Device.Replace(StringResources.LookupString(42548), "");
            }
        }

        internal double PartitionSize {
            get {
                return partitionSize;
            }
        }

        internal string VolumeUuid {
            get {
                return volumeUuid;
            }
        }
    }
}
