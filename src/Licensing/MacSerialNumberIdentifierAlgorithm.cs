using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Generates a unique identifier by looking up the serial number of the Mac.
    /// </summary>
    public class MacSerialNumberIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        /// <summary>
        /// The algorithm ID of this algorithm.
        /// </summary>
        protected const string thisAlgorithmId = "MacSerialNumber";

        /// <summary>
        /// See Apple headers on how IOKit module is imported into managed runtime.
        /// </summary>
        private const string IOKitModule = "/System/Library/Frameworks/IOKit.framework/IOKit";

        /// <summary>
        /// See Apple headers on how CoreFoundation module is imported to managed runtime.
        /// </summary>
        private const string CoreFoundationModule = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
        private const uint kIOMasterPortDefault = 0;
        private const int kCFStringEncodingUTF8 = 0x08000100;

        /// <summary>
        /// See Apple headers on how IOKit module is imported into managed runtime.
        /// </summary>
        [DllImport(IOKitModule)]
        private static extern uint IOServiceGetMatchingService(
            uint masterPort,
            IntPtr matching);

        /// <summary>
        /// See Apple headers on how IOKit module is imported into managed runtime.
        /// </summary>
        [DllImport(IOKitModule)]
        private static extern IntPtr IOServiceMatching(string serviceName);

        /// <summary>
        /// See Apple headers on how IOKit module is imported into managed runtime.
        /// </summary>
        [DllImport(IOKitModule)]
        private static extern IntPtr IORegistryEntryCreateCFProperty(
            uint entry,
            IntPtr key,
            IntPtr allocator,
            uint options);

        /// <summary>
        /// See Apple headers on how IOKit module is imported into managed runtime.
        /// </summary>
        [DllImport(IOKitModule)]
        private static extern int IOObjectRelease(uint entry);

        /// <summary>
        /// See Apple headers on how CoreFoundation module is imported to managed runtime.
        /// </summary>
        [DllImport(CoreFoundationModule)]
        private static extern void CFRelease(IntPtr cf);

        /// <summary>
        /// See Apple headers on how CoreFoundation module is imported to managed runtime.
        /// </summary>
        [DllImport(CoreFoundationModule)]
        private static extern bool CFStringGetCString(IntPtr theString, byte[] buffer, long bufferSize, int encoding);

        /// <summary>
        /// See Apple headers on how CoreFoundation module is imported to managed runtime.
        /// </summary>
        [DllImport(CoreFoundationModule)]
        private static extern IntPtr CFStringCreateWithCString(IntPtr alloc, string theString, int encoding);

        /// <summary>
        /// Initializes a new instance of the <see cref="MacSerialNumberIdentifierAlgorithm"/> class.
        /// </summary>
        public MacSerialNumberIdentifierAlgorithm() : base(AlgorithmIds.MacSerialNumber) { }


        private string GetSerialNumberViaIORegistry()
        {
            PlatformInfo.CheckPlatformSupport(new RecognizedPlatforms[] { RecognizedPlatforms.Mac });
            uint platformExpert = 0;
            IntPtr serialNumberKey = IntPtr.Zero;
            IntPtr serialString = IntPtr.Zero;
            try
            {
                IntPtr matching = IOServiceMatching("IOPlatformExpertDevice");
                if (matching == IntPtr.Zero)
                {
                    throw new InvalidOperationException("Failed to create a CFDictionary.");
                }

                platformExpert = IOServiceGetMatchingService(kIOMasterPortDefault, matching);
                if (platformExpert == 0)
                {
                    throw new InvalidOperationException("Failed to get a platform expert from IOService.");
                }

                serialNumberKey = CFStringCreateWithCString(IntPtr.Zero, "IOPlatformSerialNumber", kCFStringEncodingUTF8);
                if (serialNumberKey == IntPtr.Zero)
                {
                    throw new InvalidOperationException("Failed to create a CFStringRef.");
                }

                serialString = IORegistryEntryCreateCFProperty(platformExpert, serialNumberKey, IntPtr.Zero, 0);
                if (serialString == IntPtr.Zero)
                {
                    throw new InvalidOperationException("Failed to get the serial number from the IOService.");
                }

                byte[] chars = new byte[59];
                if (!CFStringGetCString(serialString, chars, chars.Length, kCFStringEncodingUTF8))
                {
                    throw new InvalidOperationException("Failed to convert a CFStringRef to system string.");
                }

                int zeroIndex = Array.IndexOf<byte>(chars, 0);
                if (zeroIndex < 0)
                    zeroIndex = chars.Length;
                return Encoding.UTF8.GetString(chars, 0, zeroIndex);
            }
            finally
            {
                if (serialString != IntPtr.Zero)
                {
                    CFRelease(serialString);
                }

                if (serialNumberKey != IntPtr.Zero)
                {
                    CFRelease(serialNumberKey);
                }

                if (platformExpert != 0)
                {
                    IOObjectRelease(platformExpert);
                }
            }
        }

        // already documented in base class
        public override List<SystemIdentifier> GetIdentifiers()
        {
            List<SystemIdentifier> identifiers = new List<SystemIdentifier>();
            string serialNumber = GetSerialNumberViaIORegistry();

            MacSerialNumberIdentifier identifier = new MacSerialNumberIdentifier("IOPlatformSerialNumber", serialNumber);
            identifiers.Add(identifier);

            return identifiers;
        }
    }
}
