/*
 * Replaces the access control list of a Windows service with one built from a stored SDDL string.
 * ApplySecurityDescriptor converts the string into a native security descriptor, reads the DACL
 * pointer out of it, writes that DACL to the service, and then frees the descriptor.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

internal class NativeSecurity
{
    /// <summary>
    /// These are the Win32 SECURITY_INFORMATION bit values, marked Flags so that several parts of a
    /// descriptor can be selected with bitwise OR.
    /// </summary>
    [Flags]
    private enum SecurityInformation : uint
    {
        Owner = 1u,
        Group = 2u,
        Dacl = 4u,
        Sacl = 8u,
        Label = 16u,
        Attributes = 32u,
        Scope = 64u,
        ProcessLabel = 128u,
        Backup = 65536u,
        ProtectedDacl = 2147483648u,
        ProtectedSacl = 1073741824u,
        UnprotectedDacl = 536870912u,
        UnprotectedSacl = 268435456u
    }

    /// <summary>
    /// This is the Win32 SE_OBJECT_TYPE value, and 2 tells SetNamedSecurityInfo that the name
    /// refers to a service.
    /// </summary>
    private enum SecurityObjectType : int
    {
        Service = 2
    }

    /// <summary>
    /// Works only on Windows.
    /// 
    /// Applies the built-in security descriptor to the DACL of the named service. The descriptor
    /// is obtained from its Security Descriptor Definition Language (SDDL) string using the
    /// ConvertStringSecurityDescriptorToSecurityDescriptor function.
    /// </summary>
    /// <param name="serviceName">Name of the service.</param>
    public static void ApplySecurityDescriptor(string serviceName)
    {
        // Revision 1 is the SDDL revision passed to the conversion. A zero return means failure
        // and leads to the final throw, which uses the thread's last Win32 error.
        if (ConvertStringSecurityDescriptorToSecurityDescriptor(StringResources.LookupString(37409), 1u, out var securityDescriptor, System.IntPtr.Zero) != 0)
        {
            try
            {
                if (!GetSecurityDescriptorDacl(securityDescriptor, out bool daclPresent, out System.IntPtr dacl, out bool daclDefaulted))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                // Only the Dacl bit is set, so the zero owner, group and SACL pointers leave those
                // parts unchanged. The DACL pointer points into the descriptor buffer, so it has
                // to be used before the finally block frees that buffer.
                uint error = SetNamedSecurityInfo(serviceName, SecurityObjectType.Service, SecurityInformation.Dacl, System.IntPtr.Zero, System.IntPtr.Zero, dacl, System.IntPtr.Zero);
                if (error != 0)
                {
                    // SetNamedSecurityInfo returns its error code directly instead of through the
                    // last-error value.
                    throw new Win32Exception((int)error);
                }
            }
            finally
            {
                // The system allocates the converted descriptor, so it is released with LocalFree,
                // including when an exception was thrown.
                LocalFree(securityDescriptor);
            }
            return;
        }
        throw new Win32Exception(Marshal.GetLastWin32Error());
    }

    [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern uint SetNamedSecurityInfo(string objectName, SecurityObjectType objectType, SecurityInformation securityInfo, System.IntPtr psidOwner, System.IntPtr psidGroup, System.IntPtr pDacl, System.IntPtr pSacl);

    [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern int ConvertStringSecurityDescriptorToSecurityDescriptor(string strSD, uint dwRevision, out System.IntPtr securityDescriptor, System.IntPtr securityDescriptorSize);

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool GetSecurityDescriptorDacl(System.IntPtr pSecurityDescriptor, out bool bDaclPresent, out System.IntPtr pDacl, out bool bDaclDefaulted);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool LocalFree(System.IntPtr hMem);
}
