using System.Xml;

/// <summary>
/// Appends an element holding a text to a parent element (see XmlUtil).
/// </summary>
internal static class XmlElementWriter
{
    internal static XmlElement AddChildElement(ref XmlDocument doc, ref XmlElement parent, string name, string value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }

    internal static XmlElement dai(ref XmlDocument doc, ref XmlElement parent, string name, string value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }
}
