/*
 * Builds the XML request for one call to the network floating license service and keeps the XML
 * that comes back. A subclass fixes the call type in the constructor. The caller then sets the
 * license ID and password, or the session ID and other fields, through properties.
 * GeneratePlainTextRequest checks those fields and writes only the ones that call type takes into
 * the Command element. ProcessResponse stores a copy of the reply, which CertificateDocument and
 * Certificate then expose.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
    using System;
    using System.Xml;

    using com.garravan.Client.Compatibility.ProtectionPLUS4;
    using com.garravan.Client.Encryption;
    using com.garravan.Client.Encryption.Cryptography.Xml;
    using com.garravan.Client.Licensing;
    using com.garravan.Client.Licensing.Network;
    using com.garravan.Client.Utils;

    public abstract class NetworkFloatingServiceCall : WebServiceCall
    {
        /// <summary>
        /// The constructor always replaces this default; the value decides which fields
        /// GeneratePlainTextRequest checks and writes.
        /// </summary>
        private NetworkFloatingServiceCallType m_CallType = NetworkFloatingServiceCallType.PollSession;

        /// <summary>
        /// Zero means unset, so an open session request with a LicenseID of zero fails the input
        /// check.
        /// </summary>
        private int m_LicenseID = 0;
        private string m_Password = "";
        private string m_SessionID = "";
        private string m_ComputerName = string.Empty;
        /// <summary>
        /// Written only into checkout requests.
        /// </summary>
        private decimal m_RequestedCheckoutDuration = 0;
        private string m_CertificatePath = "";
        /// <summary>
        /// When set, this is appended to the Command element after the other fields, whatever the
        /// call type.
        /// </summary>
        private XmlDocument m_ActivationData = null;

        /// <summary>
        /// Null until ProcessResponse runs, so CertificateDocument and Certificate have nothing to
        /// read before a response has been processed.
        /// </summary>
        private XmlDocument m_Response = null;

        /// <summary>
        /// Only checkin requests look at this flag; see the certificate path rules in
        /// GeneratePlainTextRequest.
        /// </summary>
        private bool m_AlwaysIncludeCertificatePath = false;

        /// <summary>
        /// The constructor hands the member name from ToString to the base, and these names match
        /// the method names on XmlNetworkFloatingService, for example CheckoutSession, so renaming
        /// a member changes that string.
        /// </summary>
        public enum NetworkFloatingServiceCallType
        {
            OpenSession,
            PollSession,
            CloseSession,
            CheckinSession,
            CheckoutSession
        }

        public NetworkFloatingServiceCall(NetworkFloatingServiceCallType callType, XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey)
            : base("XmlNetworkFloatingService", callType.ToString(), client, encryptionKey)
        {
            this.m_CallType = callType;
        }

        public int LicenseID
        {
            get { return m_LicenseID; }
            set { m_LicenseID = value; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        public string SessionID
        {
            get { return m_SessionID; }
            set { m_SessionID = value; }
        }

        public string ComputerName
        {
            get { return m_ComputerName; }
            set { m_ComputerName = value; }
        }

        public decimal RequestedCheckoutDuration
        {
            get { return m_RequestedCheckoutDuration; }
            set { m_RequestedCheckoutDuration = value; }
        }

        public string CertificatePath
        {
            get { return m_CertificatePath; }
            set { m_CertificatePath = value; }
        }

        public XmlDocument ActivationData
        {
            get { return m_ActivationData; }
            set { m_ActivationData = value; }
        }

        public bool AlwaysIncludeCertificatePath
        {
            get { return m_AlwaysIncludeCertificatePath; }
            set { m_AlwaysIncludeCertificatePath = value; }
        }

        public XmlDocument CertificateDocument
        {
            get { return m_Response; }
        }

        public NetworkSessionCertificate Certificate
        {
            // Builds a new certificate object from the stored response on every access, using this
            // call's encryption key and encryption setting; the last argument is always true.
            get { return new NetworkSessionCertificate(this.EncryptionKey, this.CertificateDocument, this.UseEncryption, true); }
        }

        /// <summary>
        /// Returns the request XML as a string, or an empty string with LastError set when required
        /// input is missing or building the document fails.
        /// </summary>
        public override string GeneratePlainTextRequest()
        {
            XmlElement command;

            // Open needs a nonzero LicenseID and a non-empty Password, and every other call needs
            // a non-empty SessionID; a PollSession with SessionID "" stops here, for example.
            if ((m_CallType != NetworkFloatingServiceCallType.OpenSession && String.IsNullOrEmpty(SessionID)) || (m_CallType == NetworkFloatingServiceCallType.OpenSession && (LicenseID == 0 || String.IsNullOrEmpty(Password))))
            {
                LastError = new LicenseError(LookupTables.GetInt(10));
                return "";
            }

            try
            {
                XmlDocument document = XmlUtil.CreateDocument("XmlNetworkFloatingService");

                XmlUtil.AppendToRoot(ref document, "MethodName", MethodName);
                XmlUtil.AppendToRoot(ref document, "EncryptionKey", AuthorEncryptionKey.GetEncryptionKeyFromAuthorEncryptionKey(EncryptionKey));

                command = document.CreateElement("Command");
                document.DocumentElement.AppendChild(command);

                // The request time is in UTC, in a format looked up from string resources, with a
                // literal Z appended to mark it as UTC.
                XmlUtil.AppendNewChild(ref document, ref command, "RequestTime", DateTime.Now.ToUniversalTime().ToString(StringResources.LookupString(36482)) + "Z");

                if (m_CallType == NetworkFloatingServiceCallType.OpenSession)
                {
                    XmlUtil.AppendNewChild(ref document, ref command, "LicenseID", LicenseID);
                    XmlUtil.AppendNewChild(ref document, ref command, "Password", Password);

                    // ComputerName is optional and is left out when empty.
                    if (false == String.IsNullOrEmpty(ComputerName))
                    {
                        XmlUtil.AppendNewChild(ref document, ref command, "ComputerName", ComputerName);
                    }
                }
                else
                { // The open session call is the only call that doesn't supply a session id.
                    XmlUtil.AppendNewChild(ref document, ref command, "SessionID", SessionID);

                    if (NetworkFloatingServiceCallType.CheckoutSession == m_CallType)
                    {
                        XmlUtil.AppendNewChild(ref document, ref command, "RequestedCheckoutDuration", RequestedCheckoutDuration);
                    }

                    // Checkout and poll always send the certificate path, even when it is empty.
                    // Checkin sends it only when it is non-empty and AlwaysIncludeCertificatePath
                    // is true. Close never sends it.
                    if (NetworkFloatingServiceCallType.CheckoutSession != m_CallType && NetworkFloatingServiceCallType.PollSession != m_CallType)
                    {
                        if (NetworkFloatingServiceCallType.CloseSession != m_CallType && false == String.IsNullOrEmpty(CertificatePath) && AlwaysIncludeCertificatePath)
                        {
                            XmlUtil.AppendNewChild(ref document, ref command, "CertificatePath", CertificatePath);
                        }
                    }
                    else
                    {
                        XmlUtil.AppendNewChild(ref document, ref command, "CertificatePath", CertificatePath);
                    }
                }

                if (null != this.ActivationData)
                {
                    XmlUtil.AppendNewChild(ref document, ref command, this.ActivationData);
                }

                return document.InnerXml;
            }
            catch (Exception Ex)
            {
                // Any exception while building is kept inside LastError, and control falls through
                // to the empty-string return.
                LastError = new LicenseError(LookupTables.GetInt(10), Ex);
            }

            return "";
        }

        public override bool ProcessResponse(ref XmlNode response)
        {
            // A fresh document is made on each call, so a later response replaces an earlier one.
            m_Response = new XmlDocument();

            // With no resolver, loading does not fetch any external DTD or entity that the
            // response refers to.
            m_Response.XmlResolver = null;
            m_Response.LoadXml(response.OuterXml);

            // The copy is stored before base processing, so it exists even when the base reports
            // failure.
            return base.ProcessResponse(ref response);
        }
    }
}
