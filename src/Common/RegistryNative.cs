/*
 * Wraps advapi32 registry calls, plus volume and system-metrics imports, behind bool-returning
 * helpers that read, write and delete string values under HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE.
 * Each helper maps its RegistryRoot to a predefined root handle, opens or creates the subkey,
 * makes one call and closes the handle in a finally block. Any nonzero Win32 result or thrown
 * exception becomes false, so callers learn only success or failure. Reads return the value
 * through a ref string that stays untouched on failure.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using com.garravan.Client.Utils;

internal static class RegistryNative
{
    internal const uint QueryValueAccess = 1;

    /// <summary>
    /// KEY_WOW64_64KEY selects the 64-bit registry view. The write and delete helpers OR it into
    /// their access mask.
    /// </summary>
    internal const uint Wow64Access64 = 256;

    internal const uint Wow64Access32 = 512;

    internal const uint NoOptions = 0;

    internal const uint ErrorMoreData = 234;

    /// <summary>
    /// The value types follow the Win32 REG_* codes. Only RegSz is passed by the helpers here.
    /// </summary>
    internal const uint RegSz = 1;

    internal const uint RegDword = 4;

    internal const uint RegQword = 11;

    internal const uint RegMultiSz = 7;

    internal const uint RegBinary = 3;

    internal const uint RegExpandSz = 2;

    /// <summary>
    /// KEY_READ (0x20019) is used by both read helpers.
    /// </summary>
    internal const uint ReadAccess = 131097;

    internal const uint WriteAccess = 131078;

    /// <summary>
    /// KEY_ALL_ACCESS (0xF003F) is used by the write and delete helpers.
    /// </summary>
    internal const uint AllAccess = 983103;

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int GetVolumeInformation(string lpRootPathName, System.Text.StringBuilder lpVolumeNameBuffer, uint nVolumeNameSize, ref uint lpVolumeSerialNumber, ref uint lpMaximumComponentLength, ref uint lpFileSystemFlags, System.Text.StringBuilder lpFileSystemNameBuffer, uint nFileSystemNameSize);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetSystemMetrics", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int GetSystemMetrics(int nIndex);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int RegOpenKeyEx(System.UIntPtr hKey, string lpSubKey, uint ulOptions, uint samDesired, out System.UIntPtr phkResult);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int RegQueryValueEx(System.UIntPtr hKey, string lpValueName, uint lpReserved, out uint lpType, System.Text.StringBuilder lpData, ref uint lpcbData);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegCloseKey", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int RegCloseKey(System.UIntPtr hKey);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int RegSetValueEx(System.UIntPtr hKey, string lpValueName, uint lpReserved, uint dwType, byte[] lpData, uint cbData);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int RegCreateKeyEx(System.UIntPtr hKey, string lpSubKey, uint Reserved, string lpClass, uint dwOptions, uint samDesired, System.IntPtr lpSecurityAttributes, out System.UIntPtr phkResult, out uint lpdwDisposition);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegDeleteKeyEx", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int RegDeleteKeyEx(System.UIntPtr key, string subKey, uint reserved, uint samDesired);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegDeleteValue", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int RegDeleteValue(System.UIntPtr key, string value);

    /// <summary>
    /// Any value other than CurrentUser maps to LocalMachineKey.
    /// </summary>
    internal enum RegistryRoot
    {
        CurrentUser,
        LocalMachine
    }

    /// <summary>
    /// This is the predefined HKEY_CURRENT_USER handle (0x80000001). It is only passed as a parent
    /// key and is never closed.
    /// </summary>
    public static System.UIntPtr CurrentUserKey = new System.UIntPtr((uint)2147483649);

    public static System.UIntPtr LocalMachineKey = new System.UIntPtr((uint)2147483650);

    /// <summary>
    /// Follows the same steps as TryReadValue, with a 102400 default for longer values. The size
    /// serves as the StringBuilder capacity and as the in/out size for RegQueryValueEx.
    /// </summary>
    internal static bool TryReadLargeValue(RegistryRoot root, string subKeyName, string valueName, ref string data, uint bufferSize = (uint)102400)
    {
        // Empty names or a zero size fail before any handle is opened. Because bufferSize is
        // unsigned, the <= test only catches 0.
        if (subKeyName == string.Empty || valueName == string.Empty || bufferSize <= (uint)0)
        {
            return false;
        }
        // Zero means there is no handle to close. The finally block checks this, and it runs on
        // every return inside the try.
        System.UIntPtr key = System.UIntPtr.Zero;
        try
        {
            if (RegOpenKeyEx((root == RegistryRoot.CurrentUser) ? CurrentUserKey : LocalMachineKey, subKeyName, 0u, ReadAccess, out key) != 0)
            {
                return false;
            }
            System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)bufferSize);
            uint dataSize = bufferSize;
            uint valueType = 0u;
            // valueType is not checked, so a value of any type is returned as buffer text.
            if (RegQueryValueEx(key, valueName, 0u, out valueType, buffer, ref dataSize) != 0)
            {
                return false;
            }
            // data is assigned only after a successful query, so a failed read leaves the caller's
            // string unchanged.
            data = buffer.ToString();
        }
        catch
        {
            return false;
        }
        finally
        {
            if (key != System.UIntPtr.Zero)
            {
                RegCloseKey(key);
            }
        }
        return true;
    }

    /// <summary>
    /// Writes data as a REG_SZ value and creates the subkey if it is missing. An empty subkey or
    /// value name, a nonzero Win32 result or an exception each return false.
    /// </summary>
    internal static bool TryWriteValue(RegistryRoot root, string subKeyName, string valueName, string data)
    {
        System.UIntPtr key = System.UIntPtr.Zero;
        bool is64BitOs = System.Environment.Is64BitOperatingSystem;
        bool is32BitProcess = System.Environment.Is64BitProcess == false;
        uint access = AllAccess;
        // A 32-bit process on 64-bit Windows gets KEY_WOW64_64KEY added so it targets the 64-bit
        // view, making access 0xF003F | 0x100 = 0xF013F.
        if (is64BitOs && is32BitProcess)
        {
            access |= Wow64Access64;
        }
        if (!(subKeyName == string.Empty) && !(valueName == string.Empty))
        {
            try
            {
                // RegCreateKeyEx opens the key if it already exists. The disposition saying which
                // case happened is discarded.
                if (RegCreateKeyEx((root == RegistryRoot.CurrentUser) ? CurrentUserKey : LocalMachineKey, subKeyName, 0u, null, 0u, access, System.IntPtr.Zero, out key, out _) != 0)
                {
                    return false;
                }
                // The value is stored as UTF-16 without a terminating null, so "ab" gives 4 bytes
                // and cbData is 4. Null data makes GetBytes throw, and the catch turns that into
                // false.
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(data);
                if (RegSetValueEx(key, valueName, 0u, RegSz, bytes, (uint)bytes.Length) != 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != System.UIntPtr.Zero)
                {
                    RegCloseKey(key);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Deletes one value from an existing subkey, using TryWriteValue's WOW64 view rule. Only
    /// subKeyName is checked for empty; valueName goes to RegDeleteValue as given.
    /// </summary>
    internal static bool TryDeleteValue(RegistryRoot root, string subKeyName, string valueName)
    {
        System.UIntPtr key = System.UIntPtr.Zero;
        bool is64BitOs = System.Environment.Is64BitOperatingSystem;
        bool is32BitProcess = !System.Environment.Is64BitProcess;
        uint access = AllAccess;
        if (is64BitOs && is32BitProcess)
        {
            access |= Wow64Access64;
        }
        if (!(subKeyName == string.Empty))
        {
            try
            {
                if (RegOpenKeyEx((root == RegistryRoot.CurrentUser) ? CurrentUserKey : LocalMachineKey, subKeyName, 0u, access, out key) != 0)
                {
                    return false;
                }
                // A missing value gives a nonzero result and so returns false.
                if (RegDeleteValue(key, valueName) != 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != System.UIntPtr.Zero)
                {
                    RegCloseKey(key);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads a value as text into a buffer of bufferSize, 1024 by default, and adds no WOW64 flag,
    /// so it opens the process's default registry view.
    /// </summary>
    internal static bool TryReadValue(RegistryRoot root, string subKeyName, string valueName, ref string data, uint bufferSize = 1024u)
    {
        if (subKeyName == string.Empty || valueName == string.Empty || bufferSize <= (uint)0)
        {
            return false;
        }
        System.UIntPtr key = System.UIntPtr.Zero;
        try
        {
            if (RegOpenKeyEx((root == RegistryRoot.CurrentUser) ? CurrentUserKey : LocalMachineKey, subKeyName, 0u, ReadAccess, out key) != 0)
            {
                return false;
            }
            System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)bufferSize);
            uint dataSize = bufferSize;
            uint valueType = 0u;
            if (RegQueryValueEx(key, valueName, 0u, out valueType, buffer, ref dataSize) != 0)
            {
                return false;
            }
            data = buffer.ToString();
        }
        catch
        {
            return false;
        }
        finally
        {
            if (key != System.UIntPtr.Zero)
            {
                RegCloseKey(key);
            }
        }
        return true;
    }

    /// <summary>
    /// Works like TryWriteValue, but RegOpenKeyEx fails when the subkey does not exist, and no
    /// WOW64 view flag is added.
    /// </summary>
    internal static bool TryWriteStringValue(RegistryRoot root, string subKeyName, string valueName, string data)
    {
        System.UIntPtr key = System.UIntPtr.Zero;
        if (!(subKeyName == string.Empty) && !(valueName == string.Empty))
        {
            try
            {
                if (RegOpenKeyEx((root == RegistryRoot.CurrentUser) ? CurrentUserKey : LocalMachineKey, subKeyName, 0u, AllAccess, out key) != 0)
                {
                    return false;
                }
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(data);
                if (RegSetValueEx(key, valueName, 0u, RegSz, bytes, (uint)bytes.Length) != 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != System.UIntPtr.Zero)
                {
                    RegCloseKey(key);
                }
            }
            return true;
        }
        return false;
    }
}
