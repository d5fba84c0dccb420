/// <summary>
/// Information about this Mac (see LineExtractor).
/// </summary>
internal static partial class HostInfo
{
    internal static string GetSerialNumber()
    {
        return LineExtractor.ExtractLine();
    }
}
