using System.Xml;

/// <summary>
/// Reads a decimal from a legacy license service response (see TokenHelper).
/// </summary>
internal static partial class XmlDecimalReader
{
    internal static void GetInnerText(XmlNode node, string name, ref decimal value)
    {
        TokenHelper.GetDecimalNode(node, name, ref value);
    }
}
