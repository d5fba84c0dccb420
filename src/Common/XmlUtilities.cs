using System;
using System.Xml;

/// <summary>
/// Reads the values of the author key envelope (see TokenHelper).
/// </summary>
internal static class XmlUtilities
{
    internal static void GetChildNodeValue(XmlNode node, string name, ref string value)
    {
        TokenHelper.GetStringNode(node, name, ref value);
    }

    internal static void GetChildNodeValue(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void GetChildNodeValue(XmlNode node, string name, ref DateTime value)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value);
    }
}
