using System.Xml;

/// <summary>
/// Reads an element's text (see TokenHelper).
/// </summary>
internal static partial class ElementValueReader
{
    internal static void ReadValue(XmlNode node, string name, ref string value)
    {
        TokenHelper.GetStringNode(node, name, ref value);
    }

    internal static void GetInnerText(XmlNode node, string name, ref string value)
    {
        TokenHelper.GetStringNode(node, name, ref value);
    }

    internal static void GetInnerTextChildElement(XmlNode node, string name, ref string value)
    {
        TokenHelper.GetStringNode(node, name, ref value);
    }
}
