using System.Security.Cryptography.Xml;

/// <summary>
/// Gives a transform's output stream.
/// </summary>
internal static partial class XmlCanonicalizer
{
    internal static object dmq(XmlDsigC14NTransform transform)
    {
        return transform.GetOutput();
    }
}
