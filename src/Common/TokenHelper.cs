using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// Reads values from XML. A name is looked up
/// among the descendants of the node it is given ("Author/CompanyName" is a path below it, "/a/b" a path
/// from the document's root); where no such element is found, the value is left as it was.
/// </summary>
internal static class TokenHelper
{
    private static XmlNode FindNode(XmlNode node, string name)
    {
        if (node == null)
        {
            return null;
        }
        return node.SelectSingleNode(name.StartsWith("/", StringComparison.Ordinal) ? name : ".//" + name);
    }

    /// <summary>
    /// Reads an element's text, or with <paramref name="innerText"/> false its inner XML.
    /// </summary>
    internal static bool GetStringNode(XmlNode node, string name, ref string value, bool innerText)
    {
        XmlNode found = FindNode(node, name);
        if (found == null)
        {
            return false;
        }
        value = innerText ? found.InnerText : found.InnerXml;
        return true;
    }

    internal static bool GetStringNode(XmlNode node, string name, ref string value)
    {
        return GetStringNode(node, name, ref value, true);
    }

    internal static bool GetInt32Node(XmlNode node, string name, ref int value)
    {
        string text = null;
        int result;
        if (!GetStringNode(node, name, ref text) || !int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            return false;
        }
        value = result;
        return true;
    }

    internal static bool GetDecimalNode(XmlNode node, string name, ref decimal value)
    {
        string text = null;
        decimal result;
        if (!GetStringNode(node, name, ref text) || !decimal.TryParse(text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out result))
        {
            return false;
        }
        value = result;
        return true;
    }

    internal static bool GetBooleanNode(XmlNode node, string name, ref bool value)
    {
        string text = null;
        bool result;
        if (!GetStringNode(node, name, ref text) || !bool.TryParse(text.Trim(), out result))
        {
            return false;
        }
        value = result;
        return true;
    }

    /// <summary>
    /// Reads a date written in XML form (2024-05-31T12:00:00Z) or in the web services' form (20240531120000Z);
    /// with <paramref name="localTime"/> true it is given in local time.
    /// </summary>
    internal static bool GetDateTimeNode(XmlNode node, string name, ref DateTime value, bool localTime)
    {
        string text = null;
        if (!GetStringNode(node, name, ref text))
        {
            return false;
        }
        text = text.Trim();
        DateTime result;
        try
        {
            result = XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
        }
        catch (FormatException)
        {
            if (!DateTime.TryParseExact(text, "yyyyMMddHHmmss'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
            {
                return false;
            }
        }
        value = localTime ? result.ToLocalTime() : result;
        return true;
    }

    internal static bool GetDateTimeNode(XmlNode node, string name, ref DateTime value)
    {
        return GetDateTimeNode(node, name, ref value, false);
    }
}
