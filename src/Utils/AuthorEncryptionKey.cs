using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Represents the properties of an encryption key/password.
    /// </summary>
    public class AuthorEncryptionKey : IDisposable
    {
        /// <summary>
        /// The certificate type of a key: LWS keys come from a version 2 envelope and process documents in the AES format.
        /// </summary>
        public enum AuthorEncryptionKeyCertType
        {
            Standard = 0,
            LWS = 2
        }

        #region Member variables

        internal RsaHelper EncryptData;
        internal RsaHelper DecryptData;
        internal RsaHelper SignData;
        internal RsaHelper VerifyData;
        internal LicenseEnvelope licenseEnvelope;
        bool disposed;
        string EncryptKeyID = string.Empty;
        LicenseError LastErrorInfo = new LicenseError(LookupTables.GetInt(0));

        #endregion

        #region Accessors

        internal RsaHelper PrimaryKey
        {
            get { return (licenseEnvelope == null) ? EncryptData : licenseEnvelope.PrimaryKey; }
        }

        internal RsaHelper PrimaryIv
        {
            get { return (licenseEnvelope == null) ? DecryptData : licenseEnvelope.SecondaryKey; }
        }

        internal RsaHelper SecondaryKey
        {
            get { return (licenseEnvelope == null) ? SignData : licenseEnvelope.PrimaryExtendedKey; }
        }

        internal RsaHelper SecondaryIv
        {
            get { return (licenseEnvelope == null) ? VerifyData : licenseEnvelope.SecondaryExtendedKey; }
        }

        /// <summary>
        /// Gets the internal license envelope this AuthorEncryptionKey represents.
        /// </summary>
        internal LicenseEnvelope Envelope
        {
            get { return licenseEnvelope; }
        }

        /// <summary>
        /// Gets a GarraVan-provided identifier for the encryption key/password. 
        /// </summary>
        public string EncryptionKeyID
        {
            get { return (licenseEnvelope == null) ? EncryptKeyID : (licenseEnvelope.ResponseData ?? string.Empty); }
        }

        /// <summary>
        /// Gets a LicenseError object, which indicates the last error that occurred in this object or one if its dependent objects.
        /// </summary>
        public LicenseError LastError
        {
            get { return LastErrorInfo; }
        }

        /// <summary>
        /// Gets a value that indicates if the encryption key/password is an evaluation key.
        /// </summary>
        public bool IsEvaluation
        {
            get { return (licenseEnvelope == null) ? false : licenseEnvelope.HasTimestamp; }
        }

        /// <summary>
        /// Gets a value that indicates if the encryption key/password is an evaluation key that has expired.
        /// </summary>
        public bool IsEvaluationExpired
        {
            get { return (licenseEnvelope == null) ? false : licenseEnvelope.IsTimestampExpired; }
        }

        /// <summary>
        /// Gets a value that indicates if the key holds its keys (its envelope was accepted).
        /// </summary>
        public bool IsValid
        {
            get { return PrimaryKey != null && PrimaryIv != null; }
        }

        /// <summary>
        /// Gets the encryption key ID.
        /// </summary>
        public string KeyID
        {
            get { return EncryptionKeyID; }
        }

        /// <summary>
        /// Gets the encryption key ID.
        /// </summary>
        public string GetKey()
        {
            return EncryptionKeyID;
        }

        /// <summary>
        /// Gets the encryption key ID of a key, as the web services expect it.
        /// </summary>
        public static string GetEncryptionKeyFromAuthorEncryptionKey(AuthorEncryptionKey key)
        {
            return key.EncryptionKeyID;
        }

        /// <summary>
        /// Gets the current UTC time, the query time of a web-service request.
        /// </summary>
        public DateTime UtcQueryTime
        {
            get { return DateTime.UtcNow; }
        }

        internal RsaHelper PrivateKey
        {
            get { return PrimaryKey; }
        }

        internal RsaHelper PublicKey
        {
            get { return PrimaryIv; }
        }

        /// <summary>
        /// Gets the information that describes the envelope.
        /// </summary>
        internal LicenseInfo EnvelopeInfo
        {
            get { return KeyValueReader.GetInfo(licenseEnvelope); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Constructs an new AuthorEncryptionKey object by specifying a GarraVan envelope key and its encrypted envelope.
        /// The envelope data are provided by GarraVan.
        /// </summary>
        /// <param name="envelopeKey">A GarraVan-provided envelope key (usually licensing details between GarraVan and the software author).</param>
        /// <param name="envelope">The encrypted ProtectionPLUS 4 envelope.</param>
        public AuthorEncryptionKey(string envelopeKey, string envelope)
        {
            _constructor(envelopeKey, envelope);
        }

        /// <summary>
        /// Constructs an new AuthorEncryptionKey object by specifying a GarraVan envelope key and its encrypted envelope.
        /// The envelope data are provided by GarraVan.
        /// </summary>
        /// <param name="envelopeKey">A GarraVan-provided envelope key (usually licensing details between GarraVan and the software author).</param>
        /// <param name="envelope">The encrypted ProtectionPLUS 4 envelope.</param>
        /// <param name="useMachineKeyStore"> true to persist the key using the .NET key store (HKLM on Windows);
        /// false to use the .NCET user key store (HKCU on Windows).
        /// </param>
        [System.Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the AuthorEncryptionKey constructor that does not specify the KeyStore.", false)]
        public AuthorEncryptionKey(string envelopeKey, string envelope, bool useMachineKeyStore)
        {
            _constructor(envelopeKey,envelope);
        }
        internal AuthorEncryptionKey(string EncryptKeyID, RsaHelper EncryptData, RsaHelper DecryptData)
        {
            this.EncryptKeyID = EncryptKeyID;
            this.EncryptData = EncryptData;
            this.DecryptData = DecryptData;
        }

        /// <summary>
        /// Initializes the key from the envelope key and its encrypted envelope.
        /// </summary>
        void _constructor(string envelopeKey, string envelope)
        {
            licenseEnvelope = new LicenseEnvelope();
            licenseEnvelope.SetUnencryptedEnvelope(envelopeKey);
            if (!licenseEnvelope.IsActivated(envelope))
            {
                LastErrorInfo = licenseEnvelope.LastError ?? new LicenseError(LookupTables.GetInt(219));
                return;
            }
            if (licenseEnvelope.HasTimestamp)
                LastErrorInfo = new LicenseError(LookupTables.GetInt(14));
        }

        void CreateAuthorKey(string KeyID, string Key, string IV, bool useMachineKeyStore)
        {
            CreateAuthorKey(KeyID, Key, IV, string.Empty, string.Empty, useMachineKeyStore);
        }

        void CreateAuthorKey(string KeyID, string Key, string IV, string VerifyKey, string VerifyIV, bool useMachineKeyStore)
        {
            EncryptKeyID = KeyID;

            if ((int)KeyValueReader.GetInfo(licenseEnvelope) >= LookupTables.GetInt(2))
            {
                if (useMachineKeyStore)
                {
                    EncryptData = new RsaHelper();
                    SignData = new RsaHelper();
                    DecryptData = new RsaHelper(LookupTables.GetInt(220));
                    VerifyData = new RsaHelper(LookupTables.GetInt(220));
                }
                else
                {
                    EncryptData = new RsaHelper();
                    SignData = new RsaHelper();
                    DecryptData = new RsaHelper(LookupTables.GetInt(220));
                    VerifyData = new RsaHelper(LookupTables.GetInt(220));
                }

                try
                {
                    EncryptData.ImportKey(Key);
                    SignData.ImportKey(VerifyKey);
                }
                catch (Exception ex)
                {
                    LastErrorInfo = new LicenseError(LookupTables.GetInt(1105), ex);
                    return;
                }

                try
                {
                    DecryptData.ImportKey(IV);
                    VerifyData.ImportKey(VerifyIV);
                }
                catch (Exception ex)
                {
                    LastErrorInfo = new LicenseError(LookupTables.GetInt(1106), ex);
                }
            }
            else
            {
                if (useMachineKeyStore)
                {
                    EncryptData = new RsaHelper();
                    DecryptData = new RsaHelper();
                }
                else
                {
                    EncryptData = new RsaHelper();
                    DecryptData = new RsaHelper();
                }

                try
                {
                    EncryptData.ImportKey(Key);
                }
                catch (Exception ex)
                {
                    LastErrorInfo = new LicenseError(LookupTables.GetInt(1105), ex);
                    return;
                }

                try
                {
                    DecryptData.ImportKey(IV);
                }
                catch (Exception ex)
                {
                    LastErrorInfo = new LicenseError(LookupTables.GetInt(1106), ex);
                    return;
                }

                try
                {
                    EncryptData.ImportKey(Key);
                }
                catch (Exception ex)
                {
                    LastErrorInfo = new LicenseError(LookupTables.GetInt(1105), ex);
                    return;
                }

                try
                {
                    DecryptData.ImportKey(IV);
                }
                catch (Exception ex)
                {
                    LastErrorInfo = new LicenseError(LookupTables.GetInt(1106), ex);
                }
            }
        }

        /// <summary>
        /// Frees the dependent data within this object and destroys all dependent objects. 
        /// </summary>
        /// <remarks>This method is obsolete because the System.IDisposable pattern has been implemented by GarraVan.</remarks>
        [Obsolete("The Clear method is obsolete as the IDisposable pattern is implemented on this class.", false)]
        public void Clear()
        {
            if (licenseEnvelope != null)
            {
                licenseEnvelope.Clear();
                licenseEnvelope = null;
            }

            if (string.IsNullOrEmpty(EncryptKeyID) == false)
                EncryptKeyID = "";

            if (EncryptData != null)
            {
                BlobReleaser.Release(EncryptData);
                EncryptData = null;
            }

            if (DecryptData != null)
            {
                BlobReleaser.Release(DecryptData);
                DecryptData = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (licenseEnvelope != null)
                    {
                        licenseEnvelope.Dispose();
                        licenseEnvelope = null;
                    }

                    if (string.IsNullOrEmpty(EncryptKeyID) == false)
                        EncryptKeyID = string.Empty;

                    if (EncryptData != null)
                    {
                        BlobDisposer.Dispose(EncryptData);
                        EncryptData = null;
                    }

                    if (DecryptData != null)
                    {
                        BlobDisposer.Dispose(DecryptData);
                        DecryptData = null;
                    }
                }

                // indicate that the instance has been disposed.
                disposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
