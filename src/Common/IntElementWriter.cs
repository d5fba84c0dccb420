using System.Xml;

/// <summary>
/// Appends an element holding a whole number to a parent element (see XmlUtil).
/// </summary>
internal static partial class IntElementWriter
{
    internal static XmlElement AddChildElement(ref XmlDocument doc, ref XmlElement parent, string name, int value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }
}
