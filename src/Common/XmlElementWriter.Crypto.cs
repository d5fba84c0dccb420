using System.Xml;

/// <summary>
/// Writes child XML elements (signature helpers).
/// </summary>
internal static partial class XmlElementWriter
{
    internal static XmlElement dai(ref XmlDocument document, ref XmlElement parent, string name, string value)
    {
        XmlElement element = document.CreateElement(name);
        element.InnerText = value;
        parent.AppendChild(element);
        return element;
    }
}
