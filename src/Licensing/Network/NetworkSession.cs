using System;
using System.Collections.Generic;
using System.IO;

using com.garravan.Client.Encryption;
using com.garravan.Client.Encryption.Cryptography.Xml;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService.XmlNetworkFloatingService;

namespace com.garravan.Client.Licensing.Network
{
    /// <summary>
    /// Provides methods for connecting to a Network License Server, providing a floating network-enabled license.
    /// </summary>
    public class NetworkSession
    {
        #region Private Fields
        private NetworkSessionCertificate m_certificate;
        private AuthorEncryptionKey m_encryptionKey;
        private bool m_useEncryption;
        private bool m_useSignatures;
        private string m_certificatePath;
        private LicenseError m_lastError;
        private List<SystemIdentifierAlgorithm> m_identifierAlgorithms;
        private List<SystemIdentifier> m_currentIdentifiers;
        private FileLock m_certificateLock;
        private bool m_alwaysSaveCertificate;
        internal string lastWebServiceResponse;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new session that can be used to connect to a Network License Server.
        /// </summary>
        /// <param name="encryptionKey">
        /// The <see cref="AuthorEncryptionKey"/> used to decrypt encrypted data or verify digital signatures.
        /// This value may not be <c>null</c>.
        /// </param>
        /// <param name="useEncryption">
        /// <c>true</c> if all network communication should be encrypted; <c>false</c> otherwise.
        /// </param>
        /// <param name="useSignatures">
        /// <c>true</c> if all encrypted network communication should be digitally signed; <c>false</c> otherwise.
        /// </param>
        /// <param name="identifierAlgorithms">
        /// A <see cref="List{T}"/> of <see cref="SystemIdentifierAlgorithm"/> objects that should be used to generate 
        /// system identifiers. Typically, if this session connects to a GarraVan Network License Server, this list 
        /// will be empty and the network server will generate the system information.
        /// </param>
        /// <param name="certificatePath">
        /// The path to the network session certificate.
        /// </param>
        /// <param name="loadCertificateFromFile">
        /// <c>true</c> to load the network certificate specified by <paramref name="certificatePath"/> 
        /// immediately; <c>false</c> otherwise.
        /// </param>
        public NetworkSession(AuthorEncryptionKey encryptionKey, bool useEncryption, bool useSignatures, List<SystemIdentifierAlgorithm> identifierAlgorithms, string certificatePath, bool loadCertificateFromFile)
        {
            m_certificate = null;

            m_encryptionKey = null;

            m_useEncryption = true;
            m_useSignatures = true;

            m_certificatePath = "";

            m_lastError = new LicenseError(LicenseError.SUCCESS);

            m_identifierAlgorithms = new List<SystemIdentifierAlgorithm>();
            m_currentIdentifiers = new List<SystemIdentifier>();

            m_certificateLock = null;
            m_alwaysSaveCertificate = false;

            this.lastWebServiceResponse = "";

            this.m_useEncryption = useEncryption;

            m_encryptionKey = encryptionKey;

            m_certificatePath = certificatePath;

            m_identifierAlgorithms = identifierAlgorithms;

            InitializeCurrentIdentifiers();

            m_certificateLock = new FileLock(certificatePath);

            m_useSignatures = useSignatures;

            if (loadCertificateFromFile)
            {
                m_certificate = new NetworkSessionCertificate(m_encryptionKey, certificatePath, useEncryption, useSignatures);
                if (m_certificate.LastError.ErrorCode != LicenseError.SUCCESS)
                    m_lastError = m_certificate.LastError;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Opens a network session and acquires the license checkout number and corresponding license certificate from 
        /// the Network License Server.
        /// </summary>
        /// <param name="licenseId">The license ID. This value cannot be zero or less than zero.</param>
        /// <param name="password">
        /// The password associated with the specified license. This value may be empty or <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool OpenSession(int licenseId, string password)
        {
            return OpenSession(licenseId, password, new XmlNetworkFloatingService());
        }

        /// <summary>
        /// Opens a network session and acquires the license checkout number and corresponding license certificate from 
        /// the Network License Server.
        /// </summary>
        /// <param name="licenseId">The license ID. This value cannot be zero or less than zero.</param>
        /// <param name="password">
        /// The password associated with the specified license. This value may be empty or <c>null</c>.
        /// </param>
        /// <param name="client">
        /// The <see cref="XmlNetworkFloatingService"/> to use to connect to the Network License Server. This value 
        /// cannot be <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool OpenSession(int licenseId, string password, XmlNetworkFloatingService client)
        {
            return OpenSession(licenseId, password, string.Empty, client);
        }

        /// <summary>
        /// Opens a network session and acquires the license checkout number and corresponding license certificate from 
        /// the Network License Server.
        /// </summary>
        /// <param name="licenseId">The license ID. This value cannot be zero or less than zero.</param>
        /// <param name="password">
        /// The password associated with the specified license. This value may be empty or <c>null</c>.
        /// </param>
        /// <param name="computerName">
        /// The name of the remote computer. This value can be <c>null</c> or empty.
        /// </param>
        /// <param name="client">
        /// The <see cref="XmlNetworkFloatingService"/> to use to connect to the Network License Server. This value 
        /// cannot be <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool OpenSession(int licenseId, string password, string computerName, XmlNetworkFloatingService client)
        {
            OpenSession call = new OpenSession(client, this.m_encryptionKey);
            call.Password = password;
            call.ComputerName = computerName;

            if (this.CurrentIdentifiers.Count > 0)
                call.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);

            call.LicenseID = licenseId;

            if (!DoWebServiceCall(call))
                return false;

            if ((m_alwaysSaveCertificate) && (!String.IsNullOrEmpty(this.m_certificatePath)))
            {
                if (!Certificate.Save(this.m_certificatePath))
                {
                    m_lastError = Certificate.LastError;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Polls the network server to ensure the network session is still active.
        /// </summary>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool PollSession()
        {
            return PollSession(new XmlNetworkFloatingService());
        }

        /// <summary>
        /// Polls the network server to ensure the network session is still active.
        /// </summary>
        /// <param name="client">
        /// The <see cref="XmlNetworkFloatingService"/> to use to connect to the Network License Server. This value 
        /// cannot be <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool PollSession(XmlNetworkFloatingService client)
        {
            if (this.m_certificate == null)
            {
                m_lastError = new LicenseError(LookupTables.GetInt(1167));
                return false;
            }

            com.garravan.Client.WebService.XmlNetworkFloatingService.PollSession call = 
                new com.garravan.Client.WebService.XmlNetworkFloatingService.PollSession(client, this.m_encryptionKey);
            
            call.CertificatePath = this.m_certificatePath;
            call.AlwaysIncludeCertificatePath = m_alwaysSaveCertificate;

            if (this.CurrentIdentifiers.Count > 0)
                call.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);

            call.SessionID = this.m_certificate.SessionID;

            if (!DoWebServiceCall(call))
                return false;

            if ((m_alwaysSaveCertificate) && (!string.IsNullOrEmpty(Certificate.CertificatePath)))
            {
                if (!Certificate.Save(Certificate.CertificatePath))
                {
                    m_lastError = Certificate.LastError;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Closes a session with a Network License Server.
        /// </summary>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool CloseSession()
        {
            return CloseSession(new XmlNetworkFloatingService());
        }

        /// <summary>
        /// Closes a session with a Network License Server.
        /// </summary>
        /// <param name="client">
        /// The <see cref="XmlNetworkFloatingService"/> to use to connect to the Network License Server. This value 
        /// cannot be <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool CloseSession(XmlNetworkFloatingService client)
        {
            if (this.m_certificate == null)
            {
                m_lastError = new LicenseError(LookupTables.GetInt(1167));
                return false;
            }

            com.garravan.Client.WebService.XmlNetworkFloatingService.CloseSession call = 
                new com.garravan.Client.WebService.XmlNetworkFloatingService.CloseSession(client, m_encryptionKey);

            call.SessionID = this.m_certificate.SessionID;
            call.UseEncryption = m_useEncryption;
            call.UseDigitalSignature = m_useSignatures;

            if (call.CallWebService())
            {
                ClearSession();
                return true;
            }
            m_lastError = call.LastError;
            

            return false;
        }

        /// <summary>
        /// Checks out the session for offline use. When the network session is checked out, 
        /// <see cref="PollSession()"/> should <b>not</b> be called because doing so would cause the network license 
        /// to checkin before the requested checkout duration has elapsed.
        /// </summary>
        /// <param name="requestedCheckoutDuration">The number of hours the session will be checked out.</param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool CheckoutSession(decimal requestedCheckoutDuration)
        {
            return CheckoutSession(requestedCheckoutDuration, new XmlNetworkFloatingService());
        }

        /// <summary>
        /// Checks out the session for offline use. When the network session is checked out, 
        /// <see cref="PollSession()"/> should <b>not</b> be called because doing so would cause the network license 
        /// to checkin before the requested checkout duration has elapsed.
        /// </summary>
        /// <param name="requestedCheckoutDuration">The number of hours the session will be checked out.</param>
        /// <param name="client">
        /// The <see cref="XmlNetworkFloatingService"/> to use to connect to the Network License Server. This value 
        /// cannot be <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool CheckoutSession(decimal requestedCheckoutDuration, XmlNetworkFloatingService client)
        {
            if (m_certificate == null)
            {
                m_lastError = new LicenseError(LookupTables.GetInt(1167));
                return false;
            }

            CheckoutSession call = new CheckoutSession(client, this.m_encryptionKey);
            call.CertificatePath = m_certificatePath;

            if (this.CurrentIdentifiers.Count > 0)
                call.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);
            
            call.RequestedCheckoutDuration = requestedCheckoutDuration;
            call.SessionID = this.m_certificate.SessionID;

            if (!DoWebServiceCall(call))
                return false;

            if (!Certificate.Save(Certificate.CertificatePath))
            {
                this.m_lastError = Certificate.LastError;
                return false;
            }

            LockCertificate();

            return true;
        }

        /// <summary>
        /// Checks in an offline session, ensuring that the session is removed from the floating network license and that the
        /// corresponding seat is available for use by other floating clients.
        /// </summary>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool CheckinSession()
        {
            return CheckinSession(new XmlNetworkFloatingService());
        }

        /// <summary>
        /// Checks in an offline session, ensuring that the session is removed from the floating network license and that the
        /// corresponding seat is available for use by other floating clients.
        /// </summary>
        /// <param name="client">
        /// The <see cref="XmlNetworkFloatingService"/> to use to connect to the Network License Server. This value 
        /// cannot be <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise. Use <see cref="LastError"/> to determine the last error that occurred.</returns>
        public bool CheckinSession(XmlNetworkFloatingService client)
        {
            if (m_certificate == null)
            {
                m_lastError = new LicenseError(LookupTables.GetInt(1167));
                return false;
            }

            if (!m_certificate.CheckedOut)
                return true;

            CheckinSession call = new CheckinSession(client, this.m_encryptionKey);
            call.CertificatePath = m_certificate.CertificatePath;
            call.AlwaysIncludeCertificatePath = m_alwaysSaveCertificate;
            call.SessionID = m_certificate.SessionID;

            if (this.CurrentIdentifiers.Count > 0)
                call.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);

            if (!DoWebServiceCall(call))
                return false;

            DeleteCertificate();

            if ((this.m_alwaysSaveCertificate) && (!String.IsNullOrEmpty(Certificate.CertificatePath)))
            {
                if (!Certificate.Save(Certificate.CertificatePath))
                {
                    m_lastError = Certificate.LastError;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Initializes the <see cref="CurrentIdentifiers"/> property and resets all system identifiers.
        /// </summary>
        public void InitializeCurrentIdentifiers()
        {
            m_currentIdentifiers.Clear();

            foreach (SystemIdentifierAlgorithm algorithm in m_identifierAlgorithms)
                foreach (SystemIdentifier identifier in algorithm.GetIdentifiers())
                    m_currentIdentifiers.Add(identifier);
        }

        /// <summary>
        /// Clears the current session state, effectively closing the current network session. The 
        /// <see cref="Certificate"/> property will be set to <c>null</c> and the <see cref="CertificatePath"/> file 
        /// will be deleted.
        /// </summary>
        public void ClearSession()
        {
            DeleteCertificate();
            m_certificate = null;
        }

        /// <summary>
        /// Locks the network certificate file. If the certificate is locked, it cannot be deleted by another thread.
        /// </summary>
        public void LockCertificate()
        {
            if (File.Exists(this.CertificatePath))
                m_certificateLock.Lock();
        }

        /// <summary>
        /// Unlocks the network certificate file.
        /// </summary>
        public void UnlockCertificate()
        {
            m_certificateLock.Unlock();
        }

        /// <summary>
        /// Deletes the network certificate file.
        /// </summary>
        public void DeleteCertificate()
        {
            UnlockCertificate();

            try
            {
                if (File.Exists(this.CertificatePath))
                    File.Delete(this.CertificatePath);
            }
            catch
            {
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether the network certificate should always be saved to disk.
        /// </summary>
        public bool AlwaysSaveCertificate
        {
            get { return m_alwaysSaveCertificate; }
            set { m_alwaysSaveCertificate = value; }
        }

        /// <summary>
        /// Gets the raw response from the last web service call.
        /// </summary>
        public string LastWebServiceResponse
        {
            get { return lastWebServiceResponse; }
        }

        /// <summary>
        /// Gets the <see cref="NetworkSessionCertificate"/> that was last returned from the Network License Server.
        /// </summary>
        public NetworkSessionCertificate Certificate
        {
            get { return m_certificate; }
        }

        /// <summary>
        /// Gets the path to the locally cached license certificate file.
        /// </summary>
        public string CertificatePath
        {
            get { return m_certificatePath; }
        }

        /// <summary>
        /// Gets the <see cref="FileLock"/> associated with the certificate file.
        /// </summary>
        public FileLock CertificateLock
        {
            get { return m_certificateLock; }
        }

        /// <summary>
        /// Gets the last error that occurred.
        /// </summary>
        public LicenseError LastError
        {
            get { return m_lastError; }
        }

        /// <summary>
        /// Gets a list of system identifier algorithms used to calculate system identifiers.
        /// </summary>
        public List<SystemIdentifierAlgorithm> IdentifierAlgorithms
        {
            get { return m_identifierAlgorithms; }
        }

        /// <summary>
        /// Gets a list containing the <see cref="SystemIdentifier"/> objects that should be used to generate system
        /// identifiers. Typically, if this session connects to a GarraVan Network License Server, this list 
        /// will be empty and the network server will generate the system information.
        /// </summary>
        public List<SystemIdentifier> CurrentIdentifiers
        {
            get { return m_currentIdentifiers; }
        }
        #endregion

        #region Private Methods
        private bool DoWebServiceCall(NetworkFloatingServiceCall call)
        {
            call.UseEncryption = m_useEncryption;
            call.UseDigitalSignature = m_useSignatures;

            if (!call.CallWebService())
            {
                this.m_lastError = call.LastError;
                this.lastWebServiceResponse = call.WebServiceResponse?.InnerXml;
                return false;
            }
            else
            {
                this.lastWebServiceResponse = call.WebServiceResponse.InnerXml;
                this.m_certificate = call.Certificate;
                return true;
            }
        }
        #endregion

        #region Private Types
        private enum SessionState
        {
            Unknown = 0,
            Pending = 1,
            Active = 2,
            CheckedOut = 3,
            Closed = 4
        }
        #endregion
    }
}
