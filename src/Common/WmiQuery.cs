using System;
using System.Collections.Generic;
using System.Management;

/// <summary>
/// Runs WMI queries (Windows only) and returns each result row as property name / value pairs.
/// </summary>
internal sealed partial class WmiQuery : IDisposable
{
    internal List<Dictionary<string, string>> Query(string query)
    {
        List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
        using (ManagementObjectCollection results = searcher.Get())
        {
            foreach (ManagementBaseObject result in results)
            {
                Dictionary<string, string> row = new Dictionary<string, string>();
                foreach (PropertyData property in result.Properties)
                {
                    row[property.Name] = property.Value == null ? null : property.Value.ToString();
                }
                rows.Add(row);
                result.Dispose();
            }
        }
        return rows;
    }

    public void Dispose()
    {
    }
}
