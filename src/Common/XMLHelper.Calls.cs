using System.Xml;

/// <summary>
/// Creates and writes the network floating service's request documents (see XmlUtil).
/// </summary>
internal static partial class XMLHelper
{
    internal static XmlDocument generateBaseXmlDocument(string rootName)
    {
        return XmlUtil.CreateDocument(rootName);
    }

    internal static XmlElement addElementToDocument(ref XmlDocument doc, string name, string value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement addElementToDocument(ref XmlDocument doc, ref XmlElement parent, string name, string value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }

    internal static XmlElement addElementToDocument(ref XmlDocument doc, ref XmlElement parent, string name, int value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }

    internal static XmlElement addElementToDocument(ref XmlDocument doc, ref XmlElement parent, string name, decimal value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }

    internal static XmlElement addElementToDocument(ref XmlDocument doc, ref XmlElement parent, XmlDocument child)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, child);
    }
}
