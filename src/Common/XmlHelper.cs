using System;
using System.Xml;

/// <summary>
/// Reads values below an element (see TokenHelper).
/// </summary>
internal static partial class XmlHelper
{
    internal static void GetNodeValue(XmlNode node, string name, ref string value)
    {
        TokenHelper.GetStringNode(node, name, ref value);
    }

    internal static void GetNodeValue(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void GetNodeValue(XmlNode node, string name, ref DateTime value)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value);
    }
}
