using System.Xml;

/// <summary>
/// Writes XML elements (signature and encryption helpers).
/// </summary>
internal static partial class ElementWriter
{
    internal static XmlElement dag(ref XmlDocument document, string name, string value)
    {
        XmlElement element = document.CreateElement(name);
        element.InnerText = value;
        document.DocumentElement.AppendChild(element);
        return element;
    }
}
