/// <summary>
/// Tells whether the envelope is an evaluation envelope (it carries an expiry date).
/// </summary>
internal static partial class EvaluationCheck
{
    internal static bool IsEvaluation(LicenseEnvelope envelope)
    {
        return envelope.HasTimestamp;
    }
}
