using System.Xml;

/// <summary>
/// Reads and writes the values of WebServiceCall's requests and responses (see TokenHelper and XmlUtilities).
/// </summary>
internal static partial class XmlNodeHelper
{
    internal static void GetXmlNodeStringValue(XmlNode node, string name, out string value)
    {
        value = "";
        TokenHelper.GetStringNode(node, name, ref value);
    }

    internal static void GetXmlNodeIntValue(XmlNode node, string name, out int value)
    {
        value = 0;
        TokenHelper.GetInt32Node(node, name, ref value);
    }

    internal static void SetXmlNodeValue(ref XmlDocument doc, string name, string value)
    {
        XmlUtilities.SetChildNodeValue(ref doc, name, value);
    }

    internal static void SetXmlNodeValue(ref XmlDocument doc, ref XmlElement parent, string name, string value)
    {
        XmlUtilities.SetChildNodeValue(ref doc, ref parent, name, value);
    }
}
