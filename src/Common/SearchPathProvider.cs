using System.Collections.Generic;

/// <summary>
/// The directories searched for a command (see ProcessRunner.GetSearchPaths).
/// </summary>
internal static partial class SearchPathProvider
{
    internal static List<string> GetSearchPaths(OsFamily pathType)
    {
        return ProcessRunner.GetSearchPaths(pathType);
    }
}
