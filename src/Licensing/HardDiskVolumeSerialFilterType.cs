/*
 * Lists filter choices for hard disk volume serials, stored as int values 0 through 3.
 */
using System.Security;
using System.Security.Cryptography;

namespace com.garravan.Client.Licensing {
    public enum HardDiskVolumeSerialFilterType : int {
        NoFilter = 0,
        OperatingSystemRootVolume = 1,
        StandardFixedOnly = 2,
        WmiFixedOnly = 3
    }
}
