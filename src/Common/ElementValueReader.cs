using System.Xml;

/// <summary>
/// Reads the text of a node's child element.
/// </summary>
internal static class ElementValueReader
{
    internal static bool GetChildText(XmlNode parent, string name, ref string value)
    {
        XmlNode node = parent.SelectSingleNode(name);
        if (node == null)
        {
            return false;
        }
        value = node.InnerText;
        return true;
    }
}
