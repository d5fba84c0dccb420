/// <summary>
/// Windows system calls (see RegistryNative).
/// </summary>
internal static partial class NativeMethods
{
    internal static int GetSystemMetrics(int index)
    {
        return RegistryNative.GetSystemMetrics(index);
    }
}
