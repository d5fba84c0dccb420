/*
 * Static path and file helpers. ToUncPath rewrites a mapped Windows drive path into the network
 * path recorded for that drive in the current user's registry. FilePathIsRemote classifies a path
 * as network or local, and GetAssemblyFileVersion returns a validated four-part file version
 * string or an empty one.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace com.garravan.Client.Utils {
    public class IOHelper {
        public static string ToUncPath(string path) {
            // This function is only needed for Windows platforms.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                return path;
            }

            if (path.Length >= 3) {
                if (path.Substring(0, 2) != @"\\") {
                    string mappedPath = string.Empty;

                    // The key is Network\ followed by the path's first character, so
                    // "Z:\Docs\A.txt" is looked up under Network\Z. If the looked-up value exists
                    // and is non-empty, the rest after the first three characters, "Docs\A.txt",
                    // is combined with it and the whole result is lowercased.
                    if (RegistryNative.TryReadValue(RegistryNative.RegistryRoot.CurrentUser, @"Network\" + path[0], StringResources.LookupString(41933), ref mappedPath, (uint)LookupTables.GetInt(22))) {
                        if (mappedPath != string.Empty) {
                            if (path.Length < 4) {
                                return mappedPath.ToLowerInvariant();
                            } else {
                                return Path.Combine(mappedPath.ToLowerInvariant(), path.Substring(3, path.Length - 3).ToLowerInvariant());
                            }
                        }
                    }
                }
            }

            return path;
        }

        public static bool FilePathIsRemote(string path) {
            string[] remotePathIDs = { @"\\", };

            if (path == null) {
                throw new System.ArgumentNullException();
            }

            if (string.IsNullOrEmpty(path)) {
                throw new System.ArgumentException(StringResources.LookupString(42022));
            }

            // Paths with a leading double backslash count as remote without touching the file
            // system.
            foreach (string remotePathID in remotePathIDs) {
                if (path.StartsWith(remotePathID, (StringComparison)LookupTables.GetInt(7)) == true) {
                    return true;
                }
            }

            // A rooted path is judged by the drive type of its root, and a root that does not
            // exist throws DriveNotFoundException; a relative path cannot be judged and throws
            // ArgumentException.
            if (Path.IsPathRooted(path) == true) {
                string drivePath = Path.GetPathRoot(path);

                if (Directory.Exists(drivePath) == true) {
                    DriveInfo driveInfo = new DriveInfo(drivePath);

                    if (driveInfo.DriveType == DriveType.Network) {
                        return true;
                    }

                    return false;
                }

                throw new DriveNotFoundException();
            }

            throw new System.ArgumentException(StringResources.LookupString(42099));
        }

        public static void GrantControlToWorld(string path) {
            throw new PlatformNotSupportedException();
        }

        internal static void CheckPathAccess(string path) {
        }

        public static string GetEveryoneAccountNameString() {
            throw new PlatformNotSupportedException();
        }

        public static string GetAssemblyFileVersion(Assembly assembly) {
            string fileVersion = "";

            try {
                Version version = new Version(System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion);

                // All four components must be present and lie between 0 and the looked-up limit. A
                // short version such as "1.2" parses with Build and Revision of -1 and so yields
                // an empty string, as does any exception while reading or parsing the version.
                if ((version.Major >= 0) && (version.Major <= LookupTables.GetInt(1108)) && (version.Minor >= 0) && (version.Minor <= LookupTables.GetInt(1108)) && (version.Build >= 0) && (version.Build <= LookupTables.GetInt(1108)) && (version.Revision >= 0) && (version.Revision <= LookupTables.GetInt(1108))) {
                    fileVersion = version.ToString(4);
                }
            } catch (Exception ex) {
            }

            return fileVersion;
        }
    }
}
