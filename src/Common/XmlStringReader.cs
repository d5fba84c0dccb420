using System.Xml;

/// <summary>
/// Reads an element's text or inner XML (see TokenHelper).
/// </summary>
internal static partial class XmlStringReader
{
    internal static void Read(XmlNode node, string name, ref string value, bool innerText)
    {
        TokenHelper.GetStringNode(node, name, ref value, innerText);
    }

    internal static void ReadString(XmlNode node, string name, ref string value, bool innerText)
    {
        TokenHelper.GetStringNode(node, name, ref value, innerText);
    }
}
