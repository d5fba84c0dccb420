using System.Xml;

/// <summary>
/// Creates a document from its root element's name or from its XML (see XmlUtil.CreateDocument).
/// </summary>
internal static partial class TemplateLoader
{
    internal static XmlDocument Load(string template)
    {
        return XmlUtil.CreateDocument(template);
    }

    internal static XmlDocument LoadTemplate(string template)
    {
        return XmlUtil.CreateDocument(template);
    }

    internal static XmlDocument CreateXmlDocument(string template)
    {
        return XmlUtil.CreateDocument(template);
    }

    internal static XmlDocument CreateDocumentInstance(string template)
    {
        return XmlUtil.CreateDocument(template);
    }
}
