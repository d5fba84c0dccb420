using System;
using System.Xml;

/// <summary>
/// Builds XML documents.
/// </summary>
internal static class XmlUtil
{
    /// <summary>
    /// Creates a document whose root element is named <paramref name="rootName"/>; a string that
    /// starts with '&lt;' is taken as the document's XML.
    /// </summary>
    internal static XmlDocument CreateDocument(string rootName)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        if (rootName.StartsWith("<", StringComparison.Ordinal))
        {
            doc.LoadXml(rootName);
        }
        else
        {
            doc.AppendChild(doc.CreateElement(rootName));
        }
        return doc;
    }

    /// <summary>
    /// Makes a new element the document's element (in place of the one it has).
    /// </summary>
    internal static XmlElement SetDocumentElement(ref XmlDocument doc, string name, string value)
    {
        XmlElement element = doc.CreateElement(name);
        element.InnerText = value;
        if (doc.DocumentElement != null)
        {
            doc.ReplaceChild(element, doc.DocumentElement);
        }
        else
        {
            doc.AppendChild(element);
        }
        return element;
    }

    /// <summary>
    /// Appends a new element holding <paramref name="value"/> to <paramref name="parent"/>.
    /// </summary>
    internal static XmlElement AppendNewChild(ref XmlDocument doc, ref XmlElement parent, string name, string value)
    {
        XmlElement element = doc.CreateElement(name);
        element.InnerText = value;
        parent.AppendChild(element);
        return element;
    }

    internal static XmlElement AppendNewChild(ref XmlDocument doc, ref XmlElement parent, string name, decimal value)
    {
        return AppendNewChild(ref doc, ref parent, name, XmlConvert.ToString(value));
    }

    internal static XmlElement AppendNewChild(ref XmlDocument doc, ref XmlElement parent, string name, DateTime value)
    {
        return AppendNewChild(ref doc, ref parent, name, XmlConvert.ToString(value, XmlDateTimeSerializationMode.RoundtripKind));
    }

    /// <summary>
    /// Appends a copy of the element of <paramref name="child"/> to <paramref name="parent"/>.
    /// </summary>
    internal static XmlElement AppendNewChild(ref XmlDocument doc, ref XmlElement parent, XmlDocument child)
    {
        XmlElement element = (XmlElement)doc.ImportNode(child.DocumentElement, true);
        parent.AppendChild(element);
        return element;
    }

    /// <summary>
    /// Appends a copy of the element of <paramref name="source"/> to the element of <paramref name="doc"/>.
    /// </summary>
    internal static XmlElement CopyXmlInto(ref XmlDocument doc, XmlDocument source)
    {
        XmlElement root = doc.DocumentElement;
        return AppendNewChild(ref doc, ref root, source);
    }

    /// <summary>
    /// Appends a new element holding <paramref name="value"/> to the document's element.
    /// </summary>
    internal static XmlElement AppendToRoot(ref XmlDocument doc, string name, string value)
    {
        XmlElement root = doc.DocumentElement;
        return AppendNewChild(ref doc, ref root, name, value);
    }

    internal static XmlElement AppendToRoot(ref XmlDocument doc, string name, int value)
    {
        return AppendToRoot(ref doc, name, XmlConvert.ToString(value));
    }

    internal static XmlElement AppendToRoot(ref XmlDocument doc, string name, DateTime value)
    {
        return AppendToRoot(ref doc, name, XmlConvert.ToString(value, XmlDateTimeSerializationMode.RoundtripKind));
    }
}
