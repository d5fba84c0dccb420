using System;
using System.Collections.Generic;
using System.Management;

/// <summary>
/// Runs WMI queries (Windows only) and returns each result row as property name / value pairs
/// (the properties WMI leaves null are left out).
/// </summary>
internal sealed class WmiQuery : IDisposable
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
                    if (property.Value != null)
                    {
                        row[property.Name] = property.Value.ToString();
                    }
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
