/*
 * Declares enums for registry hives, registry value kinds and 32- or 64-bit registry views within
 * the licensing namespace.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace com.garravan.Client.Licensing {
    public enum RegistryHive {
        /// <summary>
        /// Hive values count up from int.MinValue, so read as unsigned they are 0x80000000 through
        /// 0x80000005.
        /// </summary>
        ClassesRoot = -2147483648,
        CurrentUser = -2147483647,
        LocalMachine = -2147483646,
        Users = -2147483645,
        PerformanceData = -2147483644,
        CurrentConfig = -2147483643
    }

    public enum RegistryValueKind {
        None = -1,
        Unknown = 0,
        String = 1,
        ExpandString = 2,
        Binary = 3,
        DWord = 4,
        MultiString = 7,
        QWord = 11
    }

    public enum RegistryViews {
        DefaultView = 0,
        Use32BitView = 1,
        Use64BitView = 2
    }
}
