/*
 * Flags are powers of two that combine, so 3 means ProcessorName plus ProcessorVendor.
 */
using System;
using System.Security.Cryptography;

namespace com.garravan.Client.Licensing {
    [Flags()]
    public enum ProcessorIdentifierAlgorithmTypes {
        ProcessorName = 1,
        ProcessorVendor = 2,
        ProcessorVersion = 4
    }
}
