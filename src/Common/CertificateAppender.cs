using System.Xml;

/// <summary>
/// Appends a copy of another document's element to a parent element (see XmlUtil).
/// </summary>
internal static partial class CertificateAppender
{
    internal static XmlElement AddInnerXmlAsSoapElement(ref XmlDocument doc, ref XmlElement parent, XmlDocument child)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, child);
    }
}
