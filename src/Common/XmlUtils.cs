using System;
using System.Xml;

/// <summary>
/// Reads an element's date (see TokenHelper).
/// </summary>
internal static partial class XmlUtils
{
    internal static void GetDateTimeChildElement(XmlNode node, string name, ref DateTime value, bool localTime)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value, localTime);
    }
}
