using System;
using System.Xml;

using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.Encryption
{
    /// <summary>
    /// Base of XmlRsaEncryption and XmlRsaDecryption: holds the author key, the input and output documents and
    /// the options. The results (LastError, Document, EncryptedXML, PlainTextXML …) run Process() on first use
    /// unless it has already run.
    /// </summary>
    public abstract class XmlRsaEncryptionBase
    {
        #region Private Fields
        private AuthorEncryptionKey _encryptionKey;
        private XmlDocument _inputDocument;
        private XmlDocument _outputDocument;
        private XmlRsaEncryptionOptions _encryptionOptions = XmlRsaEncryptionOptions.Default;
        private XmlRsaSignatureOptions _signatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
        private XmlEnvelopeUpgradeBehavior _envelopeUpgradeBehavior = XmlEnvelopeUpgradeBehavior.RequireLatest;
        private XmlRsaAesValidationMode _aesValidationMode = XmlRsaAesValidationMode.None;
        private LicenseError _lastError = new LicenseError();
        private bool _processed;
        #endregion

        #region Constructors
        protected XmlRsaEncryptionBase()
        {
            _inputDocument = new XmlDocument();
            _inputDocument.XmlResolver = null;
        }

        protected XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey, XmlDocument input)
            : this(encryptionKey, input.OuterXml)
        { }

        protected XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey, XmlNode input)
            : this(encryptionKey, input.OuterXml)
        { }

        protected XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey, string input)
            : this()
        {
            _encryptionKey = encryptionKey;
            try
            {
                _inputDocument.LoadXml(input);
            }
            catch (Exception ex)
            {
                _inputDocument = new XmlDocument();
                LastError = new LicenseError(LicenseError.ERROR_XML_PARSER_FAILED, ex);
            }
        }
        #endregion

        /// <summary>
        /// Signs and/or encrypts (XmlRsaEncryption) or decrypts and/or verifies (XmlRsaDecryption) the input document.
        /// </summary>
        public abstract bool Process();

        #region Public Properties
        public AuthorEncryptionKey EncryptionKey
        {
            get { return _encryptionKey; }
            set { _encryptionKey = value; }
        }

        public XmlDocument InputDocument
        {
            get { return _inputDocument; }
            set { _inputDocument = value; }
        }

        public XmlDocument OutputDocument
        {
            get { return _outputDocument; }
            set
            {
                _outputDocument = value;
                _processed = true;
            }
        }

        public XmlRsaEncryptionOptions EncryptionOptions
        {
            get { return _encryptionOptions; }
            set { _encryptionOptions = value; }
        }

        public XmlRsaSignatureOptions SignatureOptions
        {
            get { return _signatureOptions; }
            set { _signatureOptions = value; }
        }

        public XmlEnvelopeUpgradeBehavior EnvelopeUpgradeBehavior
        {
            get { return _envelopeUpgradeBehavior; }
            set { _envelopeUpgradeBehavior = value; }
        }

        public XmlRsaAesValidationMode AesValidationMode
        {
            get { return _aesValidationMode; }
            set { _aesValidationMode = value; }
        }

        public LicenseError LastError
        {
            get
            {
                EnsureProcessed();
                return _lastError;
            }
            set
            {
                _lastError = value;
                _processed = true;
            }
        }

        public LicenseError Error
        {
            get { return LastError; }
        }

        public bool HasError
        {
            get { return LastError.ErrorNumber != LicenseError.ERROR_NONE; }
        }

        /// <summary>
        /// The processed document, or the input document if processing failed.
        /// </summary>
        public XmlDocument Document
        {
            get
            {
                EnsureProcessed();
                return _outputDocument ?? _inputDocument;
            }
        }

        /// <summary>
        /// The decrypted and verified document.
        /// </summary>
        public XmlDocument OriginalDocument
        {
            get
            {
                EnsureProcessed();
                return _outputDocument;
            }
        }

        public XmlDocument PlainTextXML
        {
            get { return OriginalDocument; }
        }

        /// <summary>
        /// The signed and/or encrypted document as a string.
        /// </summary>
        public string EncryptedXML
        {
            get
            {
                EnsureProcessed();
                return (_outputDocument == null) ? string.Empty : _outputDocument.OuterXml;
            }
        }

        /// <summary>
        /// The input document, as it carries the encrypted data.
        /// </summary>
        public XmlNode EncryptedData
        {
            get { return _inputDocument; }
        }

        /// <summary>
        /// Version 2 documents are those of LWS keys.
        /// </summary>
        public ProductKeyFormatVersion FormatVersion
        {
            get { return (KeyValueReader.ReadValue(KeyConverter.Convert(_encryptionKey)) == AuthorEncryptionKey.AuthorEncryptionKeyCertType.LWS) ? ProductKeyFormatVersion.Version2 : ProductKeyFormatVersion.Version1; }
        }

        /// <summary>
        /// LWS keys encrypt documents with a generated AES key, other keys with RSA.
        /// </summary>
        public XmlRsaEncryptionAlgorithmType CryptoAlgorithmType
        {
            get { return (FormatVersion == ProductKeyFormatVersion.Version2) ? XmlRsaEncryptionAlgorithmType.Aes : XmlRsaEncryptionAlgorithmType.Rsa; }
        }

        /// <summary>
        /// True if the input document carries encrypted elements (as the web service sends them).
        /// </summary>
        public bool WebserviceEncrypted
        {
            get { return _inputDocument.GetElementsByTagName(StringResources.LookupString(862)).Count > 0; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Decrypts and verifies the document; true if its signature is valid.
        /// </summary>
        public bool CheckSignature()
        {
            return !HasError && _outputDocument != null;
        }

        /// <summary>
        /// Gives the decrypted and verified document.
        /// </summary>
        public XmlDocument DecryptDocument()
        {
            return OriginalDocument;
        }
        #endregion

        #region Private Methods
        // Runs Process() once, after the author key's check
        private void EnsureProcessed()
        {
            if (_processed)
            {
                return;
            }
            _processed = true;
            if (_encryptionKey == null || !_encryptionKey.IsValid)
            {
                _lastError = (_encryptionKey == null || _encryptionKey.LastError.ErrorNumber == LicenseError.ERROR_NONE)
                    ? new LicenseError(LicenseError.ERROR_INVALID_CLIENT_KEY) : _encryptionKey.LastError;
                return;
            }
            try
            {
                Process();
            }
            catch (Exception ex)
            {
                _lastError = new LicenseError(LicenseError.ERROR_INVALID_DATA, ex);
            }
        }
        #endregion
    }
}
