using System;
using com.garravan.Client.Licensing;

/// <summary>
/// The author key envelope: an envelope key (base64 of the 32-byte AES key and 16-byte IV, optionally behind a
/// "name_" prefix) opens the envelope (base64 of AES-CBC encrypted XML), whose signatures are verified with the
/// maker's keys before its keys are read (see ProcessResponse).
/// </summary>
internal partial class LicenseEnvelope
{
    /// <summary>
    /// Sets the envelope key which unlocks the envelope.
    /// </summary>
    internal void SetUnencryptedEnvelope(string envelopeKey)
    {
        try
        {
            if (envelopeKey.Contains("_"))
                envelopeKey = envelopeKey.Substring(envelopeKey.LastIndexOf('_') + 1);
            SetKeys(envelopeKey);
        }
        catch (Exception ex)
        {
            this.lastError = new LicenseError(LookupTables.GetInt(10), ex);
        }
    }

    /// <summary>
    /// Opens and verifies the envelope; true if it is the maker's and its keys were read.
    /// </summary>
    internal bool IsActivated(string envelope)
    {
        if (this.lastError != null)
            return false;
        if (envelope.Contains("_"))
            envelope = envelope.Substring(envelope.LastIndexOf('_') + 1);
        return ProcessResponse(envelope);
    }

    /// <summary>
    /// The maker's key that verifies the envelope's Signature element.
    /// A placeholder for the maker's key, which is not part of this library, so every envelope is refused.
    /// </summary>
    internal string GetSignatureVerificationKey()
    {
        return "<RSAKeyValue><Modulus>ENVELOPE_SIGNATURE_MODULUS_PLACEHOLDER</Modulus><Exponent>ENVELOPE_SIGNATURE_EXPONENT_PLACEHOLDER</Exponent></RSAKeyValue>";
    }

    /// <summary>
    /// The maker's key that verifies the envelope's KeyValue element.
    /// A placeholder for the maker's key, which is not part of this library, so every envelope is refused.
    /// </summary>
    internal string GetKeyValueVerificationKey()
    {
        return "<RSAKeyValue><Modulus>ENVELOPE_SIGNATURE_V2_MODULUS_PLACEHOLDER</Modulus><Exponent>ENVELOPE_SIGNATURE_V2_EXPONENT_PLACEHOLDER</Exponent><P>PLACEHOLDER</P><Q>PLACEHOLDER</Q><DP>PLACEHOLDER</DP><DQ>PLACEHOLDER</DQ><InverseQ>PLACEHOLDER</InverseQ><D>PLACEHOLDER</D></RSAKeyValue>";
    }
}
