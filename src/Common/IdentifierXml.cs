using System.Collections.Generic;
using System.Xml;
using com.garravan.Client.Licensing;

/// <summary>
/// The activation data XML of a list of system identifiers (see SystemIdentifier.GenerateActivationDataXml).
/// </summary>
internal static partial class IdentifierXml
{
    internal static XmlDocument Format(List<SystemIdentifier> identifiers)
    {
        return SystemIdentifier.GenerateActivationDataXml(identifiers);
    }

    internal static XmlDocument FromSystemIdentifierList(List<SystemIdentifier> identifiers)
    {
        return SystemIdentifier.GenerateActivationDataXml(identifiers);
    }

    internal static XmlDocument dhg(List<SystemIdentifier> identifiers)
    {
        return SystemIdentifier.GenerateActivationDataXml(identifiers);
    }
}
