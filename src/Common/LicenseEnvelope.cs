/*
 * Decrypts and verifies a license server response and keeps the keys and values read from it.
 * SetKeys must run first, because it splits a base64 blob into the session and author key buffers
 * that ProcessResponse passes to the AES cipher. ProcessResponse then decrypts the response into
 * XML and checks any KeyValue and Signature nodes with two verifiers. It rejects expired
 * timestamps and nonzero result codes, then imports the RSA keys named in the document, plus two
 * extended keys for one envelope version. Failures return false and leave the reason in LastError;
 * Dispose releases the primary and secondary keys.
 */
using System;
using System.Text;
using System.Xml;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;

internal partial class LicenseEnvelope : IDisposable
{
    #region Member Variables
    /// <summary>
    /// Filled by SetKeys from the bytes that follow the session key bytes, and zeroed by
    /// ProcessResponse once decryption is done.
    /// </summary>
    private byte[] authorKeys = new byte[LookupTables.GetInt(74)];
    /// <summary>
    /// Filled from the leading bytes of the SetKeys blob; its length is also the offset where the
    /// author key bytes begin.
    /// </summary>
    private byte[] sessionKeys = new byte[LookupTables.GetInt(102)];
    private RsaHelper primaryKey;
    private RsaHelper secondaryKey;
    private RsaHelper primaryExtendedKey;
    private RsaHelper secondaryExtendedKey;
    /// <summary>
    /// Text of PrivateData/EncryptionKeyID from the decrypted response; emptied on Dispose.
    /// </summary>
    private string responseData;
    /// <summary>
    /// Starts as DateTime.MinValue, which HasTimestamp treats as having no timestamp.
    /// </summary>
    private DateTime dateTime;
    private LicenseError lastError = null; 
    private LicenseInformation licenseInformation;
    private bool disposed;
    #endregion

    #region Constructor
    public LicenseEnvelope ()
    {
    }
    #endregion

    #region Functions

    /// <summary>
    /// Sets the author and session keys.
    /// </summary>
    internal void SetKeys (string responseString)
    {
        // Everything up to and including the last '>' is dropped, so only the base64 text after an
        // XML declaration is decoded.
        if (responseString.Contains("?>"))
            responseString = responseString.Substring(responseString.LastIndexOf('>') + 1);

        // The blob must hold at least session-length plus author-length bytes, or Array.Copy
        // throws; nothing here catches that, so the exception reaches the caller.
        byte[] keyBytes = Convert.FromBase64String(responseString);
        // Example: with session length S and author length A, bytes S through S+A-1 become the
        // author key and the next line copies bytes 0 through S-1 into the session key.
        Array.Copy(keyBytes, LookupTables.GetInt(102), this.authorKeys, 0, LookupTables.GetInt(74));
        Array.Copy(keyBytes, this.sessionKeys, LookupTables.GetInt(102));
    }

    /// <summary>
    /// Returns true only when the response decrypts, passes each verification whose node is
    /// present, is not expired and has no failing result code; any thrown exception is caught and
    /// recorded in LastError along with the exception.
    /// </summary>
    internal bool ProcessResponse(string responseString)
    {
        try
        {
            if (responseString.Contains("?>"))
                responseString = responseString.Substring(responseString.LastIndexOf('>') + 1);

            XmlDocument xmlSignedDoc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external entities or DTDs while parsing
            // the decrypted text.
            xmlSignedDoc.XmlResolver = null;

            using (AesSymmetricCipher cipher = new AesSymmetricCipher(this.authorKeys, this.sessionKeys))
            {
                // Decrypt the response into the XML document.
                xmlSignedDoc.LoadXml(Encoding.UTF8.GetString(cipher.Decrypt(Convert.FromBase64String(responseString))));
            }

            // The key buffers are zeroed after one use, so a second ProcessResponse call needs a
            // fresh SetKeys first.
            Array.Clear(this.authorKeys, 0, this.authorKeys.Length);
            Array.Clear(this.sessionKeys, 0, this.sessionKeys.Length);

            RsaHelper signatureVerifier = new RsaHelper();
            RsaHelper keyValueVerifier = new RsaHelper();
            signatureVerifier.ImportKey(GetSignatureVerificationKey());
            keyValueVerifier.ImportKey(GetKeyValueVerificationKey());

            XmlNode signatureNode = null;
            XmlNode keyValueNode = null;
            bool certNodeFound = false, keyValueFound = false;

            // Loop through to find the signature node...
            for (int i = 0; i < xmlSignedDoc.DocumentElement.ChildNodes.Count; i++)
            {
                // Only direct children of the root are examined; if several share a name, the last
                // one found is kept.
                if ("Signature" == xmlSignedDoc.DocumentElement.ChildNodes[i].Name)
                {
                    signatureNode = xmlSignedDoc.DocumentElement.ChildNodes[i];
                    certNodeFound = true;
                }
                else
                    if ("KeyValue" == xmlSignedDoc.DocumentElement.ChildNodes[i].Name)
                    {
                        keyValueNode = xmlSignedDoc.DocumentElement.ChildNodes[i];
                        keyValueFound = true;
                    }
            }

            // A response with neither node fails here without setting lastError, so LastError
            // still shows whatever it held before.
            if ((signatureNode == null && keyValueNode == null) ||
                (keyValueFound == false && certNodeFound == false))
                {
                    // error! no signature to verify...
                    BlobDisposer.Dispose(keyValueVerifier);
                    keyValueVerifier = null;
                    BlobDisposer.Dispose(signatureVerifier);
                    signatureVerifier = null;
                    return false;
                }

            if (keyValueFound == true)
            {
                // The Signature node is removed while the KeyValue check runs, so that check does
                // not cover it. It is appended back at the end of the root for the signature
                // check.
                if (certNodeFound == true)
                    xmlSignedDoc.DocumentElement.RemoveChild(signatureNode);

                if (keyValueVerifier.VerifyXmlDocument("KeyValue", xmlSignedDoc) == false)
                {
                    this.lastError = new LicenseError(LookupTables.GetInt(219));
                    BlobDisposer.Dispose(keyValueVerifier);
                    keyValueVerifier = null;
                    BlobDisposer.Dispose(signatureVerifier);
                    signatureVerifier = null;
                    return false;
                }

                if (certNodeFound == true)
                    xmlSignedDoc.DocumentElement.AppendChild(signatureNode);
            }

            // Verify the XML signature...
            if (certNodeFound == true)
            {
                // Runs on the document with the Signature node restored, after any KeyValue check
                // has already passed.
                if (signatureVerifier.VerifyXmlSignature(xmlSignedDoc) == false)
                {
                    // Invalid signature...
                    this.lastError = new LicenseError(LookupTables.GetInt(219));
                    BlobDisposer.Dispose(keyValueVerifier);
                    keyValueVerifier = null;
                    BlobDisposer.Dispose(signatureVerifier);
                    signatureVerifier = null;
                    return false;
                }
            }

            BlobDisposer.Dispose(keyValueVerifier);
            keyValueVerifier = null;
            BlobDisposer.Dispose(signatureVerifier);
            signatureVerifier = null;

            // Get the timestamp...
            XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, "Timestamp", ref this.dateTime);
            // A missing timestamp never counts as expired; otherwise the days from now to the
            // timestamp are compared with a table threshold.
            if (this.IsTimestampExpired)
            {
                this.lastError = new LicenseError(LookupTables.GetInt(15));
                // Dispose sets the disposed flag, so a later Dispose call on this object does
                // nothing.
                this.Dispose();
                return false;
            }

            XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, "PrivateData/EncryptionKeyID", ref this.responseData);

            string primaryKeyXml = string.Empty;
            string secondaryKeyXml = string.Empty;
            string resultCode = string.Empty;
            int envelopeVersion = 1;
            XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, StringResources.LookupString(51129), ref primaryKeyXml);
            XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, StringResources.LookupString(51223), ref secondaryKeyXml);
            XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, StringResources.LookupString(51259), ref resultCode);
            XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, StringResources.LookupString(51167), ref envelopeVersion);

            this.primaryKey = new RsaHelper();
            this.primaryKey.ImportKey(primaryKeyXml);
            this.secondaryKey = new RsaHelper();
            this.secondaryKey.ImportKey(secondaryKeyXml);

            // Only this one envelope version reads the two extended keys; for other versions those
            // keys and licenseInformation stay unset.
            if (LookupTables.GetInt(2) == envelopeVersion)
            {
                this.licenseInformation = (LicenseInfo)LookupTables.GetInt(2);

                string primaryExtendedKeyXml = string.Empty;
                string secondaryExtendedKeyXml = string.Empty;
                XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, StringResources.LookupString(51247), ref primaryExtendedKeyXml);
                XmlUtilities.GetChildNodeValue(xmlSignedDoc.DocumentElement, StringResources.LookupString(51079), ref secondaryExtendedKeyXml);

                this.primaryExtendedKey = new RsaHelper(LookupTables.GetInt(220));
                this.primaryExtendedKey.ImportKey(primaryExtendedKeyXml);
                this.secondaryExtendedKey = new RsaHelper(LookupTables.GetInt(220));
                this.secondaryExtendedKey.ImportKey(secondaryExtendedKeyXml);
            }

            // An absent or empty result code counts as success; a non-numeric or nonzero code
            // fails and disposes the object.
            if (string.IsNullOrEmpty(resultCode) == false)
            {
                int code = 0;
                if (int.TryParse(resultCode, out code) == false || code != 0)
                {
                    this.lastError = new LicenseError(LookupTables.GetInt(221));
                    this.Dispose();
                    return false;
                }
            }
        }
        catch (Exception ex)
        {
            // Failures in base64 decoding, decryption, XML parsing or key import land here. By
            // then the key buffers may already be zeroed, and keys imported before the failure
            // remain in their fields.
            this.lastError = new LicenseError(LookupTables.GetInt(10), ex);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Releases through BlobReleaser rather than BlobDisposer and leaves the disposed flag unset,
    /// so Dispose can still run afterwards.
    /// </summary>
    [Obsolete("The Clear method is obsolete as the IDisposable pattern is implemented on this class.", false)]
    internal void Clear()
    {
        if (string.IsNullOrEmpty(this.responseData) == false)
            this.responseData = string.Empty;
        if (this.primaryKey != null)
        {
            BlobReleaser.Release(this.primaryKey);
            this.primaryKey = null;
        }
        if (this.secondaryKey != null)
        {
            BlobReleaser.Release(this.secondaryKey);
            this.secondaryKey = null;
        }
    }

    #endregion

    #region Properties
    internal LicenseError LastError { get { return this.lastError; } }
    internal string ResponseData { get { return this.responseData; } }
    internal LicenseInfo LicenseInformation { get { return this.licenseInformation; } }
    internal RsaHelper PrimaryKey { get { return this.primaryKey; } }
    internal RsaHelper SecondaryKey { get { return this.secondaryKey; } }
    internal RsaHelper PrimaryExtendedKey { get { return this.primaryExtendedKey; } }
    internal RsaHelper SecondaryExtendedKey { get { return this.secondaryExtendedKey; } }
    public bool HasTimestamp { get { return this.dateTime != DateTime.MinValue; } }
    public bool IsTimestampExpired
    {
        get
        {
            if (this.HasTimestamp == false)
                return false;
            // Example: a timestamp three days in the past gives -3.0 and counts as expired
            // whenever the threshold is above -3.
            return this.dateTime.Subtract(DateTime.UtcNow).TotalDays < LookupTables.GetDouble(150);
        }
    }
    #endregion
    #region IDisposable Members
    /// <summary>
    /// Clears the response text and disposes the primary and secondary keys only on the first call;
    /// the disposed flag makes repeat calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed == false)
        {
            if (disposing == true)
            {
                if (string.IsNullOrEmpty(this.responseData) == false)
                    this.responseData = string.Empty;
                if (this.primaryKey != null)
                {
                    BlobDisposer.Dispose(this.primaryKey);
                    this.primaryKey = null;
                }
                if (this.secondaryKey != null)
                {
                    BlobDisposer.Dispose(this.secondaryKey);
                    this.secondaryKey = null;
                }
            }
            this.disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    #endregion
}
