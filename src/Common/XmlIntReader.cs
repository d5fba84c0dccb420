using System.Xml;

/// <summary>
/// Reads an element's whole number (see TokenHelper).
/// </summary>
internal static partial class XmlIntReader
{
    internal static void Read(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void ReadInt(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void ReadValue(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void GetInnerText(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void GetInnerTextChildElement(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }
}
