using System;
using System.Xml;

/// <summary>
/// Reads a date from a legacy license service response (see TokenHelper).
/// </summary>
internal static partial class XmlDateTimeReader
{
    internal static void GetInnerText(XmlNode node, string name, ref DateTime value)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value);
    }
}
