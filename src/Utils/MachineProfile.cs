using System;
using System.IO;
using System.Text;
using System.Xml;

namespace com.garravan.Client.Utils {
    internal class MachineProfile {
        private long partitionSize;
        private string volumeId = "";
        private string computerId = "";
        private string driveLabel = "";
        private string computerName = "";
        private string path = StringResources.LookupString(42476);
        private string driveLetter = "";

        internal MachineProfile() {
            LoadMountEntry();
            LoadVolumeDetails();
        }

        internal MachineProfile(string path) {
            this.driveLetter = "";
            this.volumeId = "";
            this.computerId = "";
            this.driveLabel = "";
            this.computerName = "";
            this.path = path;

            LoadMountEntry();
            LoadVolumeDetails();
        }

        private void LoadMountEntry() {
            string[] tokens = null;
            string[] lines = File.ReadAllLines(StringResources.LookupString(42220));

            foreach (string line in lines) {
                if (line.StartsWith(StringResources.LookupString(42196), StringComparison.Ordinal)) {
                    continue;
                }

                tokens = line.Split(new char[] { (char)LookupTables.GetInt(102), (char)LookupTables.GetInt(21) }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length < 3) {
                    continue;
                }

                if (tokens[1] == path) {
                    if (line.StartsWith(StringResources.LookupString(42198), (StringComparison)LookupTables.GetInt(7))) {
                        driveLetter = tokens[0].Substring(LookupTables.GetInt(7));
                        driveLabel = driveLetter;
                    }

                    computerId = tokens[2];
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
                    volumeId = tokens[0];
                    computerId = tokens[2];
                    break;
                }
            }

            if (!string.IsNullOrEmpty(DeviceShortName) && Directory.Exists(IdentifierDirectory)) {
                foreach (string file in Directory.GetFiles(IdentifierDirectory)) {
                    ProcessRunner runner = new ProcessRunner();
                    runner.Arguments = file;
                    runner.FileName = StringResources.LookupString(42240);
                    runner.SearchPaths = ProcessRunner.GetSearchPaths(OsFamily.Linux);
                    runner.RunWithTimeout();

                    if (runner.Output.Trim().EndsWith(DeviceShortName, StringComparison.Ordinal)) {
                        driveLetter = Path.GetFileName(file);
                        driveLabel = driveLetter;
                        break;
                    }
                }
            }

            if (File.Exists(DeviceInfoFilePath)) {
                computerName = File.ReadAllText(DeviceInfoFilePath);
            }

            DriveInfo driveInfo = new DriveInfo(path);
            partitionSize = driveInfo.TotalSize;
            if (string.IsNullOrEmpty(driveLabel)) {
                driveLabel = computerName + XmlConvert.ToString(partitionSize) + computerId;
            }
        }

        internal string VolumeId {
            get {
                return volumeId;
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
                foreach (char c in DeviceShortName.ToCharArray()) {
                    if (char.IsDigit(c)) {
                        break;
                    }

                    builder.Append(c);
                }

                return builder.ToString();
            }
        }

        internal string ComputerId {
            get {
                return computerId;
            }
        }

        internal string DriveLabel {
            get {
                return driveLabel;
            }
        }

        internal string ComputerName {
            get {
                return computerName;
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

                if (path != StringResources.LookupString(42476)) {
                    return StringResources.LookupString(42463) + path.Replace(StringResources.LookupString(42476), StringResources.LookupString(42433)).Replace(StringResources.LookupString(42544), StringResources.LookupString(42546));
                }

                return StringResources.LookupString(42463);
            }
        }

        internal string DeviceShortName {
            get {
                return VolumeId.Replace(StringResources.LookupString(42548), "");
            }
        }

        internal double PartitionSize {
            get {
                return partitionSize;
            }
        }

        internal string DriveLetter {
            get {
                return driveLetter;
            }
        }
    }
}
