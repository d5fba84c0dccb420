/*
 * Runs an external program named by StringResources and returns the text after a marker in its
 * output, up to the next line break and trimmed at the start, or an empty string when output,
 * marker or line break is missing.
 */
using System;
using com.garravan.Client.Utils;

internal class LineExtractor
{
    private LineExtractor()
    {
    }


    internal static string ExtractLine()
    {
        ProcessRunner process = new ProcessRunner();
        process.FileName = StringResources.LookupString(42620);
        process.Arguments = StringResources.LookupString(42535);
        process.RunCapturingOutput();
        if (string.IsNullOrEmpty(process.Output))
        {
            return string.Empty;
        }

        string output = process.Output;
        int start = output.IndexOf(StringResources.LookupString(42589));
        if (start == -1)
        {
            return string.Empty;
        }
        // Moves past the marker by a length taken from LookupTables; the line-break search starts
        // from there.
        start += LookupTables.GetInt(1109);

        int end = output.IndexOf(Environment.NewLine, start);
        if (end == -1)
        {
            return string.Empty;
        }
        return output.Substring(start, end - start).TrimStart();
    }
}
