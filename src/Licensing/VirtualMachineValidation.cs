/*
 * Decides whether the process runs inside a virtual machine by probing the host for known
 * signatures; when one is found it records which kind and fails the validation. Validate picks a
 * probe for the current operating system (Windows, Mac or Linux) and returns true on any other.
 * Each probe returns false and sets detectedType at its first match, so the order of its checks
 * decides the reported type. The Mac and Linux probes read files, directories and command output
 * and discard any exception they hit. The Windows probe instead reads the hardware details held in
 * systemInfo, comparing each field with strings from StringResources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.garravan.Client.Utils;
using com.garravan.Client.Utils.SystemComponent;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Performs validations to determine if running inside one or more types of virtual machines.
    /// </summary>
    public class VirtualMachineValidation : SystemValidation
    {
        /// <summary>
        /// Holds the kind recorded by the probe that matched. The probes only ever assign a single
        /// member, never a combination. It stays None when nothing matched.
        /// </summary>
        private VirtualMachineType detectedType;
        /// <summary>
        /// Hardware details that only CheckWindows reads. The Mac and Linux probes never touch it.
        /// </summary>
        private SystemComponentInformation systemInfo;

        /// <summary>
        /// Indicates the types of virtual machines supported by the virtual machine validation.
        /// </summary>
        [Flags]
        public enum VirtualMachineType
        {
            /// <summary>
            /// None
            /// </summary>
            None = 0,

            /// <summary>
            /// Microsoft Hyper-V
            /// </summary>
            MicrosoftHyperV = 1,

            /// <summary>
            /// Virtual PC
            /// </summary>
            VirtualPC = 2,

            /// <summary>
            /// VirtualBox
            /// </summary>
            VirtualBox = 4,

            /// <summary>
            /// VMWare
            /// </summary>
            VMWare = 8,

            /// <summary>
            /// Parallels
            /// </summary>
            Parallels = 16,

            /// <summary>
            /// Xen Server
            /// </summary>
            XenServer = 32,

            /// <summary>
            /// KVM
            /// </summary>
            KVM = 64,

            /// <summary>
            /// Citrix Virtual Desktop / Citrix Presentation Server Platinum Edition
            /// </summary>
            CitrixVirtualDesktop = 128
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualMachineValidation()
        {
            // The component information is built only on Windows, so on Mac and Linux this field
            // stays null.
            if (PlatformInfo.PlatformKind == OSType.Windows)
                systemInfo = new SystemComponentInformation();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sysInfo">The system information to use</param>
        public VirtualMachineValidation(SystemComponentInformation sysInfo)
        {
            // The caller supplies the component information. This lets CheckWindows run against a
            // prepared set of values instead of the live machine.
            systemInfo = sysInfo;
        }

        /// <summary>
        /// Performs the virtual machine validation.
        /// </summary>
        /// <returns>True if no virtual machine was detected, otherwise false</returns>
        public override bool Validate()
        {
            bool isValid;

            // Clear any error left by an earlier call first, so a pass after a failure reports
            // success.
            lastError = new LicenseError(LicenseError.RESULT_SUCCESS);

            // An operating system kind outside these three falls to the default branch and passes
            // without any probe running.
            switch (PlatformInfo.PlatformKind)
            {
                case OSType.Windows:
                    isValid = CheckWindows();
                    break;
                case OSType.Mac:
                    isValid = CheckMac();
                    break;
                case OSType.Linux:
                    isValid = CheckLinux();
                    break;
                default:
                    isValid = true;
                    break;
            }

            // Only a failed check replaces the success error set above. The value returned and
            // lastError therefore always agree.
            if (!isValid) lastError = new LicenseError(LicenseError.RESULT_ERROR_VIRTUAL_MACHINE_NOT_FOUND);

            return isValid;
        }

        /// <summary>
        /// Indicates whether the current system is a virtual machine.
        /// </summary>
        public bool IsVirtual => Type > VirtualMachineType.None;

        /// <summary>
        /// Indicates the type of virtual machine that was detected.
        /// </summary>
        public VirtualMachineType Type => detectedType;

        /// <summary>
        /// Runs two independent stages, each in its own try block. An I/O error in the first stage,
        /// such as being unable to read /proc/cpuinfo, still lets the /proc/vz stage run. Any
        /// exception in the second stage ends the probe with a pass.
        /// </summary>
        private bool CheckLinux()
        {
            try
            {
                if (File.Exists("/proc/cpuinfo"))
                {
                    string info = File.ReadAllText("/proc/cpuinfo");

                    if (!string.IsNullOrEmpty(info))
                    {
                        // The text is upper-cased so the upper-case literals below match whatever
                        // case the file uses.
                        info = info.ToUpperInvariant();

                        // Only the first matching pattern counts, in this order. For example,
                        // cpuinfo containing both "QEMU" and "XEN" is reported as KVM, not
                        // XenServer.
                        if (info.Contains("QEMU"))
                        {
                            detectedType = VirtualMachineType.KVM;
                            return false;
                        }
                        else if (info.Contains("VMWARE"))
                        {
                            detectedType = VirtualMachineType.VMWare;
                            return false;
                        }
                        else if (info.Contains("VIRTUALBOX"))
                        {
                            detectedType = VirtualMachineType.VirtualBox;
                            return false;
                        }
                        else if (info.Contains("XEN"))
                        {
                            detectedType = VirtualMachineType.XenServer;
                            return false;
                        }
                        else if (info.Contains(StringResources.LookupString(7324)))
                        {
                            detectedType = VirtualMachineType.VMWare;
                            return false;
                        }
                    }
                }

                // Reached only if cpuinfo is missing, is empty or matched nothing. A VMware string
                // in the SCSI device list is the next signal checked.
                if (File.Exists("/proc/scsi/scsi"))
                {
                    string info = File.ReadAllText("/proc/scsi/scsi");

                    if (!string.IsNullOrEmpty(info))
                    {
                        info = info.ToUpperInvariant();

                        if (info.Contains("VMWARE"))
                        {
                            detectedType = VirtualMachineType.VMWare;
                            return false;
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                if (Directory.Exists("/proc/vz"))
                {
                    // Each entry of the /proc/vz directory is tested by the prefix of the string
                    // returned here.
                    string[] dirs = Directory.GetDirectories("/proc/vz");

                    for (int i = 0; i < dirs.Length; i++)
                    {
                        string dir = dirs[i];

                        if (dir.StartsWith("vmsystem", StringComparison.OrdinalIgnoreCase) || dir.StartsWith("balloon", StringComparison.OrdinalIgnoreCase))
                        {
                            // The mountinfo path is joined with "/" by hand, which matches the
                            // Linux-only use of this probe.
                            string filePath = string.Format(@"{0}/mountinfo", dir);

                            if (File.Exists(filePath))
                            {
                                string info = File.ReadAllText(filePath);

                                info = info.ToUpperInvariant();

                                // Both the Parallels and the OpenVZ markers report Parallels.
                                // "VENET MAJOR" is reported as VMWare.
                                if (info.Contains(@"PARALLELS"))
                                {
                                    detectedType = VirtualMachineType.Parallels;
                                    return false;
                                }
                                else if (info.Contains(@"OPENVZ"))
                                {
                                    detectedType = VirtualMachineType.Parallels;
                                    return false;
                                }
                                else if (info.Contains("VENET MAJOR"))
                                {
                                    detectedType = VirtualMachineType.VMWare;
                                    return false;
                                }
                            }
                        }

                        // This prefix test runs for every entry, whether or not the mountinfo
                        // check above ran. It can still match after a mountinfo file that held
                        // none of the markers.
                        if (dir.StartsWith("XCR", StringComparison.OrdinalIgnoreCase))
                        {
                            detectedType = VirtualMachineType.CitrixVirtualDesktop;
                            return false;
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached when neither stage matched or when the second stage threw an exception.
            return true;
        }

        /// <summary>
        /// Any failure, such as a missing sysctl or an exception from the process runner, is
        /// swallowed and counts as not virtual.
        /// </summary>
        private bool CheckMac()
        {
            try
            {
                // Only the presence of the VMware Fusion application bundle is tested here. Its
                // contents are not read.
                if (Directory.Exists(@"/Applications/VMware Fusion.app"))
                {
                    detectedType = VirtualMachineType.VMWare;
                    return false;
                }

            }
            catch { }
            try
            {
                ProcessRunner runner = new ProcessRunner();
                runner.FileName = @"/usr/sbin/sysctl";
                runner.Arguments = "-n machdep.cpu.features";
                // Waits up to 15000 ms, which is 15 seconds, for sysctl to finish.
                runner.TimeoutMs = 15000;

                runner.RunWithTimeout();

                if (!string.IsNullOrEmpty(runner.Output))
                {
                    // Upper-casing makes the match case-insensitive. "VMM" is checked first, so
                    // output containing both words is reported as VMWare.
                    string stdout = runner.Output.ToUpperInvariant();

                    if (stdout.Contains("VMM"))
                    {
                        detectedType = VirtualMachineType.VMWare;
                        return false;
                    }
                    else if (stdout.Contains("HYPERVISOR"))
                    {
                        detectedType = VirtualMachineType.MicrosoftHyperV;
                        return false;
                    }
                }
            }
            catch { }

            return true;
        }

        /// <summary>
        /// Works through the hardware fields in a fixed order: processor manufacturer, motherboard
        /// serial, BIOS versions, drive models, video card names, computer model, network
        /// descriptions, MAC addresses and processor names. After each stage it returns false once
        /// detectedType is set, so later stages run only when earlier ones found nothing.
        /// string.Contains is ordinal and case-sensitive, so every looked-up string must match
        /// exactly as stored. This method reads systemInfo's members without a null check.
        /// </summary>
        private bool CheckWindows()
        {
            List<string> lstValues;
            string value;

            value = systemInfo.ProcessorInformation.Manufacturer;

            if (value.Contains(StringResources.LookupString(255)))
                detectedType = VirtualMachineType.MicrosoftHyperV;
            else if (value.Contains(StringResources.LookupString(234)))
                detectedType = VirtualMachineType.VirtualPC;
            else if (value.Contains(StringResources.LookupString(218)))
                detectedType = VirtualMachineType.VMWare;
            else if (value.Contains(StringResources.LookupString(194)))
                detectedType = VirtualMachineType.VirtualBox;

            // The if/else chain above sets at most one type, and the first matching string wins.
            if (detectedType != VirtualMachineType.None) return false;

            // The single serial number is wrapped in a list so it can use the same loop as the
            // multi-valued fields below.
            lstValues = new List<string> { systemInfo.MotherboardInformation.SerialNumber };

            // The loop breaks at the first item that matches any pattern, so item order outweighs
            // pattern order. For example, if item 0 matches only the last pattern and item 1
            // matches the first, the last pattern's type is reported.
            foreach (string strItem in lstValues)
            {
                if (strItem.Contains(StringResources.LookupString(301)))
                {
                    detectedType = VirtualMachineType.MicrosoftHyperV;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(281)))
                {
                    detectedType = VirtualMachineType.VMWare;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(272)))
                {
                    detectedType = VirtualMachineType.MicrosoftHyperV;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(269)))
                {
                    detectedType = VirtualMachineType.VirtualPC;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(378)))
                {
                    detectedType = VirtualMachineType.VMWare;

                    break;
                }
            }

            if (detectedType != VirtualMachineType.None) return false;

            // Lookup 281 is tested in this loop as well as the serial loop and the drive loop, and
            // it maps to VMWare each time. Lookup 383 appears again in the drive loop, where it
            // maps to MicrosoftHyperV.
            lstValues = systemInfo.BIOSInformation.Versions;

            foreach (string strItem in lstValues)
            {
                if (strItem.Contains(StringResources.LookupString(383)))
                {
                    detectedType = VirtualMachineType.MicrosoftHyperV;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(349)))
                {
                    detectedType = VirtualMachineType.VirtualPC;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(281)))
                {
                    detectedType = VirtualMachineType.VMWare;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(328)))
                {
                    detectedType = VirtualMachineType.VirtualBox;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(432)))
                {
                    detectedType = VirtualMachineType.XenServer;

                    break;
                }
            }

            if (detectedType != VirtualMachineType.None) return false;

            // Drive models use the same first-item-wins loop, with a smaller set of patterns.
            lstValues = systemInfo.HardDriveInformation.Models;

            foreach (string drive in lstValues)
            {
                if (drive.Contains(StringResources.LookupString(383)))
                {
                    detectedType = VirtualMachineType.MicrosoftHyperV;

                    break;
                }
                else if (drive.Contains(StringResources.LookupString(281)))
                {
                    detectedType = VirtualMachineType.VMWare;

                    break;
                }
                else if (drive.Contains(StringResources.LookupString(405)))
                {
                    detectedType = VirtualMachineType.XenServer;

                    break;
                }
            }

            if (detectedType != VirtualMachineType.None) return false;

            // Lookups 501 and 539 both map to VMWare, so a match on either reports the same type.
            lstValues = systemInfo.VideoCardInformation.Names;

            foreach (string strItem in lstValues)
            {
                if (strItem.Contains(StringResources.LookupString(501)))
                {
                    detectedType = VirtualMachineType.VMWare;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(544)))
                {
                    detectedType = VirtualMachineType.VirtualPC;

                    break;
                }
                else if (strItem.Contains(StringResources.LookupString(539)))
                {
                    detectedType = VirtualMachineType.VMWare;

                    break;
                }
            }

            if (detectedType != VirtualMachineType.None) return false;

            // The computer model is a single string, tested against one pattern only.
            if (systemInfo.ComputerSystemInformation.Model.Contains(StringResources.LookupString(521)))
                detectedType = VirtualMachineType.VirtualBox;

            if (detectedType != VirtualMachineType.None) return false;

            // Lookup 255 was already compared with the processor manufacturer. Here it is compared
            // with every network adapter description, and a match in any one of them is enough.
            if (systemInfo.NetworkInterfaceInformation.Descriptions.Exists(d => d.Contains(StringResources.LookupString(255))))
                detectedType = VirtualMachineType.MicrosoftHyperV;

            if (detectedType != VirtualMachineType.None) return false;

            // Unlike the loops above, each pattern is tested across the whole MAC list before the
            // next pattern is tried, so pattern order wins. For example, a list holding one
            // address matching lookup 691 and another matching lookup 696 is reported as
            // MicrosoftHyperV.
            if (systemInfo.NetworkInterfaceInformation.MACAddresses.Exists(m => m.Contains(StringResources.LookupString(696))))
                detectedType = VirtualMachineType.MicrosoftHyperV;
            else if (systemInfo.NetworkInterfaceInformation.MACAddresses.Exists(m => m.Contains(StringResources.LookupString(691))))
                detectedType = VirtualMachineType.VirtualBox;
            else if (systemInfo.NetworkInterfaceInformation.MACAddresses.Exists(m => m.Contains(StringResources.LookupString(686))))
                detectedType = VirtualMachineType.KVM;

            // The processor-name test below is the last stage. Only this last stage runs the
            // literal through the same normalization as the stored values.
            if (detectedType != VirtualMachineType.None) return false;

            // SystemComponent stores its values lower-cased and stripped the same way.
            if (systemInfo.ProcessorInformation.Names.Contains("QEMU Virtual CPU version 2.5+".ToLowerInvariant().Replace(StringResources.LookupString(55161), "")))
                detectedType = VirtualMachineType.KVM;

            if (detectedType != VirtualMachineType.None) return false;

            // No stage matched, so detectedType is still None and the validation passes.
            return true;
        }
    }
}
