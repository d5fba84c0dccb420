using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// Reads XML child node values (author key envelope).
/// </summary>
internal static partial class XmlUtilities
{
    internal static bool GetChildNodeValue(XmlNode parent, string path, ref string value)
    {
        XmlNode node = parent.SelectSingleNode(path);
        if (node == null)
        {
            return false;
        }
        value = node.InnerText;
        return true;
    }

    internal static bool GetChildNodeValue(XmlNode parent, string path, ref int value)
    {
        string text = null;
        return GetChildNodeValue(parent, path, ref text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    internal static bool GetChildNodeValue(XmlNode parent, string path, ref DateTime value)
    {
        string text = null;
        return GetChildNodeValue(parent, path, ref text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value);
    }
}
