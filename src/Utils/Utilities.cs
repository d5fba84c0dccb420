using System;
using System.Runtime.InteropServices;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Lets Windows see a license alias that was just written: the shell is told a file changed,
    /// and the registry key holding an alias is flushed. Elsewhere the calls fail and the callers ignore it.
    /// </summary>
    internal static class Utilities
    {
        private const int SHCNE_UPDATEITEM = 0x2000;
        private const uint SHCNF_PATHW = 0x0005;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, string dwItem1, IntPtr dwItem2);

        [DllImport("advapi32.dll")]
        private static extern int RegFlushKey(UIntPtr hKey);

        internal static void RefreshFolderItem(string path)
        {
            SHChangeNotify(SHCNE_UPDATEITEM, SHCNF_PATHW, path, IntPtr.Zero);
        }

        internal static void RefreshRegistryKey(string location)
        {
            foreach (UIntPtr root in new UIntPtr[] { RegistryNative.CurrentUserKey, RegistryNative.LocalMachineKey })
            {
                UIntPtr key;
                if (RegistryNative.RegOpenKeyEx(root, location, 0u, RegistryNative.ReadAccess, out key) != 0)
                    continue;
                RegFlushKey(key);
                RegistryNative.RegCloseKey(key);
            }
        }
    }
}
