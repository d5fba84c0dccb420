using System;
using System.Xml;

/// <summary>
/// Appends an element holding a date to a parent element (see XmlUtil).
/// </summary>
internal static partial class DateTimeXmlWriter
{
    internal static XmlElement Write(ref XmlDocument doc, ref XmlElement parent, string name, DateTime value)
    {
        return XmlUtil.AppendNewChild(ref doc, ref parent, name, value);
    }
}
