using System.Xml;

/// <summary>
/// Writes the network floating service's request documents (see XmlUtil).
/// </summary>
internal static partial class XMLHelper
{
    internal static XmlElement addElementToDocument(ref XmlDocument doc, ref XmlElement parent, string name, string value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }
}
