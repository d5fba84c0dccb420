using System.Xml;

/// <summary>
/// Reads XML element values (encryption helpers).
/// </summary>
internal static partial class ElementValueReader
{
    internal static bool czu(XmlNode parent, string name, ref string value)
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
