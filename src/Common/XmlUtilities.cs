using System;
using System.Xml;

/// <summary>
/// Creates, writes and reads request and response documents (see XmlUtil and TokenHelper).
/// </summary>
internal static partial class XmlUtilities
{
    internal static XmlDocument CreateXmlDocument(string rootName)
    {
        return XmlUtil.CreateDocument(rootName);
    }

    internal static XmlElement SetChildNodeValue(ref XmlDocument doc, string name, string value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement SetChildNodeValue(ref XmlDocument doc, string name, int value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement SetChildNodeValue(ref XmlDocument doc, string name, DateTime value)
    {
        return XmlUtil.AppendToRoot(ref doc, name, value);
    }

    internal static XmlElement SetChildNodeValue(ref XmlDocument doc, ref XmlElement parent, string name, string value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }

    internal static XmlElement SetChildNodeValue(ref XmlDocument doc, ref XmlElement parent, string name, int value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }

    internal static void GetChildNodeValue(XmlNode node, string name, ref string value)
    {
        TokenHelper.GetStringNode(node, name, ref value);
    }

    internal static void GetChildNodeValue(XmlNode node, string name, ref int value)
    {
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void GetChildNodeValue(XmlNode node, string name, ref DateTime value)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value);
    }

    internal static void GetChildNodeValue(XmlNode node, string name, ref DateTime value, bool localTime)
    {
        TokenHelper.GetDateTimeNode(node, name, ref value, localTime);
    }
}
