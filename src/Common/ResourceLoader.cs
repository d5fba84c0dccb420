using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Lays out the string table the way StringResources reads it. The "UdOv" resource holds one
/// "key&lt;TAB&gt;text" line per entry (text escaped as in a C# string: \n, \t, \\, \uXXXX); each entry
/// is written as a BinaryReader string at byte ((key ^ 36920) - 8), empty entries filling the room
/// between two keys.
/// </summary>
internal static class ResourceLoader
{
    internal static Stream ToStringTable(Stream resource)
    {
        SortedDictionary<int, string> entries = new SortedDictionary<int, string>();
        using (StreamReader reader = new StreamReader(resource, Encoding.UTF8))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                {
                    entries.Add((int.Parse(line.Substring(0, tab)) ^ 36920) - 8, Regex.Unescape(line.Substring(tab + 1)));
                }
            }
        }

        MemoryStream table = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(table, Encoding.UTF8, true))
        {
            foreach (KeyValuePair<int, string> entry in entries)
            {
                while (table.Position < entry.Key)
                {
                    writer.Write((byte)0);
                }
                writer.Write(entry.Value);
            }
        }
        table.Position = 0;
        return table;
    }
}
