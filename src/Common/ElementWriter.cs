using System.Xml;

/// <summary>
/// Appends an element holding a text to the document's element (see XmlUtil).
/// </summary>
internal static class ElementWriter
{
    internal static XmlElement AddElement(ref XmlDocument doc, string name, string value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement AddChildElement(ref XmlDocument doc, string name, string value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement AddNode(ref XmlDocument doc, string name, string value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement Write(ref XmlDocument doc, string name, string value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement dag(ref XmlDocument doc, string name, string value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }
}
