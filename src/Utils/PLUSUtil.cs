using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// File helpers of the license classes.
    /// </summary>
    internal static class PLUSUtil
    {
        /// <summary>
        /// Lets every user of this machine read and write the license file at <paramref name="path"/>.
        /// </summary>
        internal static void SetFilePermissions(string path)
        {
            if (OperatingSystem.IsWindows())
            {
                FileInfo file = new FileInfo(path);
                FileSecurity security = file.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                file.SetAccessControl(security);
            }
            else
            {
                File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.GroupRead | UnixFileMode.GroupWrite | UnixFileMode.OtherRead | UnixFileMode.OtherWrite);
            }
        }
    }
}
