/// <summary>
/// Tells whether the runtime is Mono, whose EncryptedData writes an empty KeyInfo element.
/// </summary>
internal static partial class EnvironmentCheck
{
    internal static bool dna()
    {
        return System.Type.GetType("Mono.Runtime") != null;
    }
}
