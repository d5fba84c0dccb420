using System;
using System.Xml;

/// <summary>
/// Reads a date from an update check response (see TokenHelper).
/// </summary>
internal static partial class XmlDateReader
{
    internal static void ReadDate(XmlNode node, string name, ref DateTime value)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value);
    }
}
