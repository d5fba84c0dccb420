using System.Xml;

/// <summary>
/// Reads an element's true/false value (see TokenHelper).
/// </summary>
internal static partial class XmlBoolReader
{
    internal static void Read(XmlNode node, string name, ref bool value)
    {
        TokenHelper.GetBooleanNode(node, name, ref value);
    }

    internal static void ReadBool(XmlNode node, string name, ref bool value)
    {
        TokenHelper.GetBooleanNode(node, name, ref value);
    }

    internal static void GetInnerText(XmlNode node, string name, ref bool value)
    {
        TokenHelper.GetBooleanNode(node, name, ref value);
    }
}
