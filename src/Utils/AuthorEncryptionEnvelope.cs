using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption;
using System;
using System.Xml;
using System.Text;
using System.Security.Cryptography;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// This is used by the authoring tools to decrypt the licensing information embedded in your app.  Do 
    /// not use in any app you are distributing as it is not secure.  This is only used after your app has 
    /// been fully compiled and embedded with licensing information.
    /// </summary>
    internal class AuthorEncryptionEnvelope : IDisposable
    {
        private byte[] m_EnvelopeIV = new byte[16];
        /// <summary>
        /// Sets the envelope key which is used to unlock the envelope.
        /// </summary>
        /// <param name="envelopeKey">A string representation of the envelope key.</param>
        internal void SetEnvelopeKey(string envelopeKey)
        {
            // Only the text after the last underscore is decoded, so any prefix is dropped. For
            // example, "abc_def" becomes "def". A key with no underscore is used whole.
            if (envelopeKey.Contains("_"))
            {
                envelopeKey = envelopeKey.Substring(envelopeKey.LastIndexOf('_') + 1);
            }

            // The decoded key must be at least 48 bytes (64 Base64 characters). Bytes 0 to 31
            // become the key and bytes 32 to 47 the IV. Shorter input makes Array.Copy throw, and
            // this method does not catch it.
            byte[] rijndaelIV = Convert.FromBase64String(envelopeKey);
            Array.Copy(rijndaelIV, 32, m_EnvelopeIV, 0, 16);
            Array.Copy(rijndaelIV, m_EnvelopeKey, 32);
        }

        private byte[] m_EnvelopeKey = new byte[32];
        /// <summary>
        /// Sends the string representation of the formatted XML document containing all of the required 
        /// licensing credentials and information to this method to initialize.  This method then returns 
        /// true if the document was successfully processed.  If it fails, the return value will be false.
        /// </summary>
        /// <param name="envelope">The formatted XML document which you received from your 
        /// Licensing Server.</param>
        internal bool InitializeEnvelope(string envelope)
        {
            try
            {
                // The same underscore rule as SetEnvelopeKey applies, so only the text after the
                // last underscore is decoded.
                if (envelope.Contains("_"))
                {
                    envelope = envelope.Substring(envelope.LastIndexOf('_') + 1);
                }

                XmlDocument xmlPD = new();
                // This stops LoadXml from resolving external resources named in the decrypted
                // document.
                xmlPD.XmlResolver = null;
                // This depends on SetEnvelopeKey having filled m_EnvelopeIV and m_EnvelopeKey
                // beforehand.
                using (RijndaelEncryptionHelper symHelper = new(m_EnvelopeIV, m_EnvelopeKey))
                {
#pragma warning disable //don't care that this is obsolete
                    xmlPD.LoadXml(Encoding.UTF8.GetString(symHelper.Decrypt(Convert.FromBase64String(envelope))));
#pragma warning restore
                }

                // The key and IV are wiped after one successful decryption, so each further
                // InitializeEnvelope call needs SetEnvelopeKey first. If decryption throws,
                // control jumps to the catch and they are not wiped.
                Array.Clear(m_EnvelopeIV, 0, m_EnvelopeIV.Length);
                Array.Clear(m_EnvelopeKey, 0, m_EnvelopeKey.Length);
                RsaHelper outerSig = new();
                RsaHelper outerSigV2 = new();
                outerSig.SetKeysFromXml(GenerateData());
                outerSigV2.SetKeysFromXml(GenerateDataV2());
                bool hasOuterSig = false;
                bool hasOuterSigV2 = false;
                XmlNode outerSignature = null;
                XmlNode outerSignatureV2 = null;
                // Only direct children of the root are searched. If a name repeats, the last
                // matching node is kept.
                for (int i = 0; i < xmlPD.DocumentElement.ChildNodes.Count; i++)
                {
                    if ("Signature" == xmlPD.DocumentElement.ChildNodes[i].Name)
                    {
                        outerSignature = xmlPD.DocumentElement.ChildNodes[i];
                        hasOuterSig = true;
                    }
                    else if ("SignatureV2" == xmlPD.DocumentElement.ChildNodes[i].Name)
                    {
                        outerSignatureV2 = xmlPD.DocumentElement.ChildNodes[i];
                        hasOuterSigV2 = true;
                    }
                }

                // This returns false without setting m_LastError, so LastError still holds its
                // earlier value.
                if ((null == outerSignature && null == outerSignatureV2)
                    || !hasOuterSig && !hasOuterSigV2)
                {
                    outerSigV2.Dispose();
                    outerSigV2 = null;
                    outerSig.Dispose();
                    outerSig = null;
                    return false;
                }

                //must verify the outer signature (v2) before removing (and verifying v1 signature)
                if (hasOuterSigV2)
                {
                    if (hasOuterSig)
                    {
                        // The V2 signature is checked against the document without the v1
                        // Signature node, so it has to be detached first.
                        xmlPD.DocumentElement.RemoveChild(outerSignature);
                    }

                    if (!outerSigV2.VerifyXmlDocumentV2("SignatureV2", xmlPD))
                    {
                        m_LastError = new LicenseError((uint)PLUSCodes.InvalidSignature);
                        outerSigV2.Dispose();
                        outerSigV2 = null;
                        outerSig.Dispose();
                        outerSig = null;
                        return false;
                    }

                    if (hasOuterSig)
                    {
                        // AppendChild re-attaches the node as the last child, not at its old
                        // position. The v1 check below then sees a document that still contains
                        // SignatureV2.
                        xmlPD.DocumentElement.AppendChild(outerSignature);
                    }
                }

                // When both signatures are present, both must pass. V2 is checked first.
                if (hasOuterSig && !outerSig.VerifyXmlDocument(xmlPD))
                {
                    m_LastError = new LicenseError((uint)PLUSCodes.InvalidSignature);
                    outerSigV2.Dispose();
                    outerSigV2 = null;
                    outerSig.Dispose();
                    outerSig = null;
                    return false;
                }

                outerSigV2.Dispose();
                outerSigV2 = null;
                outerSig.Dispose();
                outerSig = null;
                // If the expiration date is absent, it stays DateTime.MinValue and the envelope
                // counts as non-evaluation.
                XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/EnvelopeExpirationDate", ref m_EnvelopeExpirationDate);
                if (IsEvaluationExpired)
                {
                    m_LastError = new LicenseError((uint)PLUSCodes.LicenseExpired);
                    // Dispose marks the object disposed, so it should not be reused after this
                    // failure.
                    Dispose();
                    return false;
                }

                XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/EncryptionKeyID", ref m_EncryptionKeyID);
                string ClientKey = string.Empty;
                string ServerKey = string.Empty;
                string KeyType = string.Empty;
                // An envelope without EnvelopeVersion is treated as Version1.
                int EnvelopeVersion = (int)EnvelopeVersions.Version1;
                XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/ClientKey", ref ClientKey);
                XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/ServerKey", ref ServerKey);
                XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/KeyType", ref KeyType);
                XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/EnvelopeVersion", ref EnvelopeVersion);
                m_ClientKey = new RsaHelper();
                m_ClientKey.SetKeysFromXml(ClientKey);
                m_ServerKey = new RsaHelper();
                m_ServerKey.SetKeysFromXml(ServerKey);
                // V2 keys are loaded only when the version is exactly Version2. Otherwise
                // ClientKeyV2 and ServerKeyV2 stay null and EnvelopVersion stays Version1.
                if ((int)EnvelopeVersions.Version2 == EnvelopeVersion)
                {
                    m_EnvelopeVersion = EnvelopeVersions.Version2;
                    string ClientKeyV2 = string.Empty;
                    string ServerKeyV2 = string.Empty;
                    XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/ClientKeyV2", ref ClientKeyV2);
                    XmlHelper.GetNodeValue(xmlPD.DocumentElement, "PrivateData/ServerKeyV2", ref ServerKeyV2);
                    m_ClientKeyV2 = new RsaHelper((int)EncryptionKeySizes.RsaV2);
                    m_ClientKeyV2.SetKeysFromXml(ClientKeyV2);
                    m_ServerKeyV2 = new RsaHelper((int)EncryptionKeySizes.RsaV2);
                    m_ServerKeyV2.SetKeysFromXml(ServerKeyV2);
                }

                // An empty KeyType is accepted. Any value other than the integer 0 fails, e.g. "1"
                // or "abc". This check runs after the keys are loaded, so Dispose releases them.
                if (!string.IsNullOrEmpty(KeyType))
                {
                    int x = 0;
                    if (!int.TryParse(KeyType, out x) || x != 0)
                    {
                        m_LastError = new LicenseError((uint)PLUSCodes.AuthorMode);
                        Dispose();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in decoding, decryption, parsing or key loading is reported as
                // InvalidEnvelope, with the exception attached.
                m_LastError = new LicenseError((uint)PLUSCodes.InvalidEnvelope, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method is obsolete as the .NET IDisposable pattern is implemented by this class.
        /// </summary>
		[Obsolete("The Clear method is obsolete as the IDisposable pattern is implemented on this class.")]
        internal void Clear()
        {
            if (!string.IsNullOrEmpty(m_EncryptionKeyID))
            {
                m_EncryptionKeyID = string.Empty;
            }
            if (null != m_ClientKey)
            {
                m_ClientKey.Clear();
                m_ClientKey = null;
            }
            if (null != m_ServerKey)
            {
                m_ServerKey.Clear();
                m_ServerKey = null;
            }
        }

        private LicenseError m_LastError = new LicenseError(0);
        /// <summary>
        /// This property returns the LicenseError object that was set during the envelope initialization.
        /// The return value is the LicenseError object.
        /// </summary>
        internal LicenseError LastError
        {
            get { return m_LastError; }
        }

        private string m_EncryptionKeyID = string.Empty;
        /// <summary>
        /// This is the encryption key identifier for the RSA keys used in this envelope.  Each product (and 
        /// possibly channel) has unique encryption keys which you must 
        /// map.
        /// </summary>
        internal string EncryptionKeyID
        {
            get { return m_EncryptionKeyID; }
        }

        private EnvelopeVersions m_EnvelopeVersion = EnvelopeVersions.Version1;
        internal EnvelopeVersions EnvelopVersion
        {
            get { return m_EnvelopeVersion; }
        }

        private RsaHelper m_ClientKey = null;
        internal RsaHelper ClientKey
        {
            get { return m_ClientKey; }
        }

        private RsaHelper m_ServerKey = null;
        internal RsaHelper ServerKey
        {
            get { return m_ServerKey; }
        }

        private RsaHelper m_ClientKeyV2 = null;
        internal RsaHelper ClientKeyV2
        {
            get { return m_ClientKeyV2; }
        }

        private RsaHelper m_ServerKeyV2 = null;
        internal RsaHelper ServerKeyV2
        {
            get { return m_ServerKeyV2; }
        }

        private DateTime m_EnvelopeExpirationDate = DateTime.MinValue;
        /// <summary>
        /// This property returns a Boolean representing whether the embedded application credentials are 
        /// for an evaluation copy.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                // Any stored expiration date, even one in the past, marks the credentials as
                // evaluation.
                return (DateTime.MinValue != m_EnvelopeExpirationDate);
            }
        }

        /// <summary>
        /// If the embedded application credentials are for an evaluation copy, this method can be used to 
        /// determine if the evaluation date has expired.
        /// </summary>
        public bool IsEvaluationExpired
        {
            get
            {
                if (!IsEvaluation)
                {
                    return false;
                }

                // The date is compared with UTC now. For example, a date one hour ago gives
                // TotalDays of about -0.04, which counts as expired. A date later today is not yet
                // expired.
                TimeSpan Span = m_EnvelopeExpirationDate.Subtract(DateTime.UtcNow);
                return (0 > Span.TotalDays);
            }
        }

        private bool m_UseMachineKey = true;
        /// <summary>
        /// Creates an instance of the AuthorEncryptionEnvelope object.
        /// </summary>
        /// <param name="useMachineKeyStore">
        /// If true, the encryption keys will be persisted using the .NET data protection system in such a way 
        /// that only the current user and machine are able to decrypt the data.  If false, the encryption 
        /// keys will be persisted using the .NET data protection system ensuring the keys are available to 
        /// all users and machines, though other local users can naturally delete this data.
        /// </param>
        [Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the parameterless AuthorEncryptionEnvelope constructor.")]
        internal AuthorEncryptionEnvelope(bool useMachineKeyStore)
        {
            m_UseMachineKey = useMachineKeyStore;
        }
        internal AuthorEncryptionEnvelope() { }

        #region IDisposable implementation
        private bool m_IsDisposed = false;
        /// <summary>
        /// Disposes of all data in use by this object.  
        /// </summary>
        /// <param name="disposing">Cleans up all native data in use if true, only managed data if false.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are ignored once m_IsDisposed is set.
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    if (!string.IsNullOrEmpty(m_EncryptionKeyID))
                    {
                        m_EncryptionKeyID = string.Empty;
                    }

                    if (null != m_ClientKey)
                    {
                        m_ClientKey.Dispose();
                        m_ClientKey = null;
                    }

                    if (null != m_ServerKey)
                    {
                        m_ServerKey.Dispose();
                        m_ServerKey = null;
                    }
                }

                m_IsDisposed = true;
            }
        }

        /// <summary>
        /// Disposes of all data in use by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// This returns the RSA key XML that InitializeEnvelope loads to verify the v1 outer
        /// signature.
        /// </summary>
        internal string GenerateData()
        {
            return "<RSAKeyValue><Modulus>ENVELOPE_SIGNATURE_MODULUS_PLACEHOLDER</Modulus><Exponent>ENVELOPE_SIGNATURE_EXPONENT_PLACEHOLDER</Exponent></RSAKeyValue>";
        }

        /// <summary>
        /// This returns the RSA key XML that InitializeEnvelope loads to verify the SignatureV2
        /// node. Unlike GenerateData, it also carries the P, Q, DP, DQ, InverseQ and D elements.
        /// </summary>
        internal string GenerateDataV2()
        {
            return "<RSAKeyValue><Modulus>ENVELOPE_SIGNATURE_V2_MODULUS_PLACEHOLDER</Modulus><Exponent>ENVELOPE_SIGNATURE_V2_EXPONENT_PLACEHOLDER</Exponent><P>PLACEHOLDER</P><Q>PLACEHOLDER</Q><DP>PLACEHOLDER</DP><DQ>PLACEHOLDER</DQ><InverseQ>PLACEHOLDER</InverseQ><D>PLACEHOLDER</D></RSAKeyValue>";
        }
    }
}
