using System;
using System.Collections.Generic;
using System.Xml;

using com.garravan.Client.Encryption;
using com.garravan.Client.Encryption.Cryptography.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing.Network
{
    /// <summary>
    /// Represents a cached network license certificate. This object is available after a successful call to 
    /// <see cref="NetworkSession.OpenSession(int,string)"/> or 
    /// <see cref="NetworkSession.PollSession()"/> in the <see cref="NetworkSession.Certificate"/> 
    /// property.
    /// </summary>
    public class NetworkSessionCertificate
    {
        #region Private Fields
        private int m_totalSeats;
        private int m_seatsAvailable;
        private bool m_checkedOut;
        private int m_pollFrequency;
        private int m_pollRetryCount;
        private int m_pollRetryFrequency;
        private int m_customerId;
        private int m_licenseId;
        private int m_productId;
        private int m_productOptionId;
        private decimal m_checkoutDurationMinimum;
        private decimal m_checkoutDurationMaximum;
        private XmlDocument m_xmlCertificate = new XmlDocument();
        private string m_certificatePath = "";
        private string m_sessionId = "";
        private string m_computerName = "";
        private DateTime m_lastPollDate = DateTime.MinValue;
        private DateTime m_allocatedDate = DateTime.MinValue;
        private DateTime m_allocatedUntilDate = DateTime.MinValue;
        private List<SystemIdentifier> m_authorizedIdentifiers = new List<SystemIdentifier>();
        private LicenseError m_lastError = new LicenseError(LicenseError.SUCCESS);
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new <see cref="NetworkSessionCertificate"/>.
        /// </summary>
        /// <param name="encryptionKey">
        /// The <see cref="AuthorEncryptionKey"/> used to decrypt encrypted data or verify digital signatures.
        /// This value may not be <c>null</c>.
        /// </param>
        /// <param name="certificate">
        /// The network floating license XML document. This value cannot be <c>null</c>.
        /// </param>
        /// <param name="useEncryption">
        /// <c>true</c> if network communication is encrypted; <c>false</c> otherwise. This value is ignored 
        /// if the <paramref name="certificate"/> is not an encrypted document.
        /// </param>
        /// <param name="useSignatures">
        /// <c>true</c> if network communication is digitally signed; <c>false</c> otherwise. This value is ignored
        /// if the <paramref name="certificate"/> is not a digitally signed document.
        /// </param>
        public NetworkSessionCertificate(AuthorEncryptionKey encryptionKey, XmlDocument certificate, bool useEncryption, bool useSignatures)
        {
            InitializeCertificate(encryptionKey, certificate, useEncryption, useSignatures);
        }

        /// <summary>
        /// Loads and validates a network floating license XML document from a file on disk.
        /// </summary>
        /// <param name="encryptionKey">
        /// The <see cref="AuthorEncryptionKey"/> used to decrypt encrypted data or verify digital signatures.
        /// This value may not be <c>null</c>.
        /// </param>
        /// <param name="certificatePath">
        /// The file path to load the validated XML document from. This value cannot be <c>null</c> or empty.
        /// </param>
        /// <param name="useEncryption">
        /// <c>true</c> if network communication is encrypted; <c>false</c> otherwise. This value is ignored 
        /// if the certificate file is not an encrypted XML document.
        /// </param>
        /// <param name="useSignatures">
        /// <c>true</c> if network communication is digitally signed; <c>false</c> otherwise. This value is ignored
        /// if the certificate file is not a digitally signed XML document.
        /// </param>
        public NetworkSessionCertificate(AuthorEncryptionKey encryptionKey, string certificatePath, bool useEncryption, bool useSignatures)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.Load(certificatePath);
            InitializeCertificate(encryptionKey, doc, useEncryption, useSignatures);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Saves the network certificate to the specified file path on disk.
        /// </summary>
        /// <param name="certificatePath">
        /// The file path to save the certificate as. This value cannot be <c>null</c> or empty.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool Save(string certificatePath)
        {
            try
            {
                m_xmlCertificate.Save(certificatePath);
            }
            catch (Exception ex)
            {
                this.m_lastError = new LicenseError(LookupTables.GetInt(1168), ex);
                return false;
            }

            return true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the session ID.
        /// </summary>
        public string SessionID
        {
            get { return m_sessionId; }
        }

        /// <summary>
        /// Gets the name of the remote computer that checked out the session.
        /// </summary>
        public string ComputerName
        {
            get { return m_computerName; }
        }

        /// <summary>
        /// Gets the last date that the network server was polled.
        /// </summary>
        public DateTime LastPollDate
        {
            get { return m_lastPollDate; }
        }

        /// <summary>
        /// Gets the date the new session was initiated.
        /// </summary>
        public DateTime AllocatedDate
        {
            get { return m_allocatedDate; }
        }

        /// <summary>
        /// Gets the date the session will expire.
        /// </summary>
        public DateTime AllocatedUntilDate
        {
            get { return m_allocatedUntilDate; }
        }

        /// <summary>
        /// Gets the number of seats currently configured on the license.
        /// </summary>
        public int TotalSeats
        {
            get { return m_totalSeats; }
        }

        /// <summary>
        /// Gets the number of unused seats currently configured on the license.
        /// </summary>
        public int SeatsAvailable
        {
            get { return m_seatsAvailable; }
        }

        /// <summary>
        /// Gets whether the session was checked out.
        /// </summary>
        public bool CheckedOut
        {
            get { return m_checkedOut; }
        }

        /// <summary>
        /// Gets the number of seconds after which to send the next poll request.
        /// </summary>
        public int PollFrequency
        {
            get { return m_pollFrequency; }
        }

        /// <summary>
        /// Gets the number of times to resend poll requests.
        /// </summary>
        public int PollRetryCount
        {
            get { return m_pollRetryCount; }
        }

        /// <summary>
        /// Gets the number of seconds to wait before resending a poll request.
        /// </summary>
        public int PollRetryFrequency
        {
            get { return m_pollRetryFrequency; }
        }

        /// <summary>
        /// Gets the customer ID specified when the license was created.
        /// </summary>
        public int CustomerID
        {
            get { return m_customerId; }
        }

        /// <summary>
        /// Gets the license ID specified when the license was created.
        /// </summary>
        public int LicenseID
        {
            get { return m_licenseId; }
        }

        /// <summary>
        /// Gets the product ID specified when the product was created.
        /// </summary>
        public int ProductID
        {
            get { return m_productId; }
        }

        /// <summary>
        /// Gets the product option ID specified when the product option was configured.
        /// </summary>
        public int ProductOptionID
        {
            get { return m_productOptionId; }
        }

        /// <summary>
        /// Gets the minimum number of hours the network session can be checked out.
        /// </summary>
        public decimal CheckoutDurationMinimum
        {
            get { return m_checkoutDurationMinimum; }
        }

        /// <summary>
        /// Gets the maximum number of hours the network session can be checked out.
        /// </summary>
        public decimal CheckoutDurationMaximum
        {
            get { return m_checkoutDurationMaximum; }
        }

        /// <summary>
        /// Gets the last error that occurred.
        /// </summary>
        public LicenseError LastError
        {
            get { return m_lastError; }
        }

        /// <summary>
        /// Gets the file path to the license certificate file.
        /// </summary>
        public string CertificatePath
        {
            get { return m_certificatePath; }
        }

        /// <summary>
        /// Gets the license certificate XML document.
        /// </summary>
        public XmlDocument CertificateXml
        {
            get { return m_xmlCertificate; }
        }

        /// <summary>
        /// Gets the list of <see cref="SystemIdentifier"/> objects currently configured on the network license.
        /// </summary>
        public List<SystemIdentifier> AuthorizedIdentifiers
        {
            get { return m_authorizedIdentifiers; }
        }
        #endregion

        #region Private Methods
        private void InitializeCertificate(AuthorEncryptionKey encryptionKey, XmlDocument inputDocument, bool useEncryption, bool useSignatures)
        {
            this.m_xmlCertificate.XmlResolver = null;//Disable external DTD

            this.m_xmlCertificate.LoadXml(inputDocument.OuterXml);

            XmlRsaDecryption decryption = new XmlRsaDecryption(encryptionKey, inputDocument);

            if (!useEncryption)
                decryption.EncryptionOptions = XmlRsaEncryptionOptions.None;

            if (!useSignatures)
                decryption.SignatureOptions = XmlRsaSignatureOptions.None;

            if (decryption.HasError)
            {
                m_lastError = decryption.LastError;
                return;
            }

            XmlDocument doc = decryption.DecryptDocument();

            int errorCode = 0;
            string customerErrorCode = "";
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(7758), ref errorCode);
            TokenHelper.GetStringNode(doc.DocumentElement, StringResources.LookupString(7520), ref customerErrorCode);
            TokenHelper.GetStringNode(doc.DocumentElement, StringResources.LookupString(7700), ref m_sessionId);
            TokenHelper.GetStringNode(doc.DocumentElement, StringResources.LookupString(8174), ref m_computerName);
            TokenHelper.GetDateTimeNode(doc.DocumentElement, StringResources.LookupString(7986), ref m_lastPollDate);
            TokenHelper.GetDateTimeNode(doc.DocumentElement, StringResources.LookupString(7861), ref m_allocatedDate);
            TokenHelper.GetDateTimeNode(doc.DocumentElement, StringResources.LookupString(7908), ref m_allocatedUntilDate);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(8072), ref m_totalSeats);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(7738), ref m_seatsAvailable);
            TokenHelper.GetBooleanNode(doc.DocumentElement, StringResources.LookupString(7946), ref m_checkedOut);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(8134), ref m_pollFrequency);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(31), ref m_pollRetryCount);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(7457), ref m_pollRetryFrequency);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(7822), ref m_customerId);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(8115), ref m_licenseId);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(7785), ref m_productId);
            TokenHelper.GetInt32Node(doc.DocumentElement, StringResources.LookupString(7421), ref m_productOptionId);
            TokenHelper.GetDecimalNode(doc.DocumentElement, StringResources.LookupString(8032), ref m_checkoutDurationMinimum);
            TokenHelper.GetDecimalNode(doc.DocumentElement, StringResources.LookupString(7671), ref m_checkoutDurationMaximum);
            TokenHelper.GetStringNode(doc.DocumentElement, StringResources.LookupString(7506), ref m_certificatePath);

            this.m_authorizedIdentifiers.Clear();

            SystemIdentifier systemIdentifier = default(SystemIdentifier);
            foreach (XmlNode node in doc.GetElementsByTagName(StringResources.LookupString(105)))
            {
                if (SystemIdentifier.TryParse(node.OuterXml, out systemIdentifier))
                    this.m_authorizedIdentifiers.Add(systemIdentifier);
            }

            if (errorCode != 0)
            {
                this.m_lastError = new LicenseError(LookupTables.GetInt(11), errorCode, new Exception(StringResources.LookupString(90) + errorCode.ToString() + StringResources.LookupString(93) + LicenseError.GetWebServiceErrorMessage(errorCode)));
            }
        }
        #endregion
    }
}
