using System.Xml;

/// <summary>
/// Appends an element holding a whole number to the document's element (see XmlUtil).
/// </summary>
internal static partial class XmlIntElementWriter
{
    internal static XmlElement AddElement(ref XmlDocument doc, string name, int value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement AddNode(ref XmlDocument doc, string name, int value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement Write(ref XmlDocument doc, string name, int value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }
}
