using System;
using System.Xml;

/// <summary>
/// Reads an element's date (see TokenHelper).
/// </summary>
internal static partial class DateTimeXmlReader
{
    internal static void Read(XmlNode node, string name, ref DateTime value)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value);
    }
}
