using System.Xml;

/// <summary>
/// Appends a copy of another document's element to a document's element (see XmlUtil.CopyXmlInto).
/// </summary>
internal static partial class XmlDocumentMerger
{
    internal static void Merge(ref XmlDocument doc, XmlDocument other)
    {
        XmlUtil.CopyXmlInto(ref doc, other);
    }

    internal static void AppendDocument(ref XmlDocument doc, XmlDocument other)
    {
        XmlUtil.CopyXmlInto(ref doc, other);
    }
}
