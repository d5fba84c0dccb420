/// <summary>
/// Tells whether the evaluation envelope has expired.
/// </summary>
internal static partial class EvaluationExpiryCheck
{
    internal static bool IsExpired(LicenseEnvelope envelope)
    {
        return envelope.IsTimestampExpired;
    }
}
