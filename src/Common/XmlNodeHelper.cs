using System.Xml;

/// <summary>
/// Reads the values of WebServiceCall's requests and responses (see TokenHelper).
/// </summary>
internal static class XmlNodeHelper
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
}
