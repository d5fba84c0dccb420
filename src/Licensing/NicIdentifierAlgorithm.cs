using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Generates a unique identifier by looking up the unique physical address of all of the network cards/devices installed on the machine.
    /// </summary>
    public class NicIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        /// <summary>
        /// The algorithm ID of this algorithm.
        /// </summary>
        private const string ThisAlgorithmId = "NicMac";

        /// <summary>
        /// Initializes a new instance of the <see cref="NicIdentifierAlgorithm"/> class.
        /// </summary>
        public NicIdentifierAlgorithm() : base(AlgorithmIds.NicMac) { }

        // already documented in base class
        public override List<SystemIdentifier> GetIdentifiers()
        {
            List<SystemIdentifier> identifiers = new List<SystemIdentifier>();
            int nicNameIndex = 1;

            NetworkInterface[] ifaces = NetworkInterface.GetAllNetworkInterfaces();
            for (int ifaceIdx = 0; ifaceIdx < ifaces.Length; ++ifaceIdx)
            {
                NetworkInterface iface = ifaces[ifaceIdx];

                if (!ShouldBeIgnored(iface))
                {
                    PhysicalAddress address = iface.GetPhysicalAddress();
                    identifiers.Add(new NicIdentifier(ThisAlgorithmId + nicNameIndex.ToString(), address.ToString()));

                    nicNameIndex++;
                }
            }

            return identifiers;
        }

        /// <summary>
        /// Decides whether or not a network interface should be ignored.
        /// </summary>
        /// <param name="iface">The network interface.</param>
        /// <returns>True if the network interface should be ignored; otherwise, False.</returns>
        protected static bool ShouldBeIgnored(NetworkInterface iface)
        {
            bool isHardwareNic;
            PhysicalAddress address;
            NetworkInterfaceType type = iface.NetworkInterfaceType;

            if (type == (NetworkInterfaceType)53 || type == (NetworkInterfaceType)54 || type == NetworkInterfaceType.Loopback)
            {
                return true;
            }

            address = iface.GetPhysicalAddress();
            if (String.IsNullOrEmpty(address.ToString()))
                return true;

            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // only keep interfaces whose names start with a known prefix
                string[] hardwareIfacePrefixes = new String[] { "eth", "en", "wl", "em" };

                isHardwareNic = false;
                foreach (string prefix in hardwareIfacePrefixes)
                {
                    if (iface.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        isHardwareNic = true;
                        break;
                    }
                }

                if (!isHardwareNic)
                {
                    return true;
                }
            }

            // check to see if the address consists of leading zeros
            string addressString = address.ToString();
            string[] ignorePrefixes = { "000000000000" };

            foreach (string prefix in ignorePrefixes)
            {
                if (addressString.Length >= prefix.Length)
                {
                    if (String.Equals(addressString.Substring(0, prefix.Length), prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            if (iface.Description.IndexOf("tunnel", StringComparison.OrdinalIgnoreCase) >= 0)
                return false;

            string[] ignorePrefixString = { "isatap", "6to4", "vEthernet", "Teredo Virtual Adapter", "Virtual", "tun", "VirtualBox", "VMware", "Hyper-V", "Parallels" };

            foreach (string prefix in ignorePrefixString)
            {
                try
                {
                    if (iface.Name.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                    if (iface.Description.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }

            return false;
        }
    }
}
