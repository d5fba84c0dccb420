using com.garravan.Client.Licensing;

/// <summary>
/// Reads the plain value of a system identifier.
/// </summary>
internal static partial class IdentifierValues
{
    internal static string GetValue(SystemIdentifier identifier)
    {
        return identifier.Value;
    }
}
