using System.Collections.Generic;

/// <summary>
/// The number table the code reads its constants from: bit masks, sizes, offsets,
/// timeouts and LicenseError codes, each filed under its index.
/// </summary>
internal static class LookupTables
{
    private static readonly Dictionary<int, int> Integers = new Dictionary<int, int>
    {
        { 0, 0 }, { 1, 4 }, { 2, 2 }, { 3, 1 }, { 8, 8 }, { 22, 1024 }, { 59, 64 }, { 74, 16 }, { 102, 32 },
        { 220, 4096 }, { 1066, 256 }, { 1119, 8192 }, { 1123, 128 }, { 1179, 512 }, { 1208, 2048 },
    };

    private static readonly Dictionary<int, double> Doubles = new Dictionary<int, double>
    {
        { 150, 0 },
    };

    public static int GetInt(int index)
    {
        return Integers[index];
    }

    public static double GetDouble(int index)
    {
        return Doubles[index];
    }
}
