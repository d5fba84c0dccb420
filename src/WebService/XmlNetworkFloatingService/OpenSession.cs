/*
 * Gives one concrete call class per call type, and each class only fixes its
 * NetworkFloatingServiceCallType and passes it to NetworkFloatingServiceCall. Every class has two
 * constructors: one takes an existing XmlNetworkFloatingService client, and the other builds a new
 * client with the URL and credential settings from that client's constructor. Request building and
 * response handling come entirely from the shared base.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
    using com.garravan.Client.Utils;

    public class OpenSession : NetworkFloatingServiceCall
    {
        /// <summary>
        /// This form builds a separate client for each call object; use the two-argument form to
        /// share a client or to configure it before the call.
        /// </summary>
        public OpenSession(AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.OpenSession, new XmlNetworkFloatingService(), encryptionKey) { }
        public OpenSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.OpenSession, client, encryptionKey) { }
    }

    public class PollSession : NetworkFloatingServiceCall
    {
        public PollSession(AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.PollSession, new XmlNetworkFloatingService(), encryptionKey) { }
        public PollSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.PollSession, client, encryptionKey) { }
    }

    public class CloseSession : NetworkFloatingServiceCall
    {
        public CloseSession(AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.CloseSession, new XmlNetworkFloatingService(), encryptionKey) { }
        public CloseSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.CloseSession, client, encryptionKey) { }
        /// <summary>
        /// Every close response is treated as correctly formatted, so no format check can reject
        /// it.
        /// </summary>
        public override bool ValidateWebServiceResponseFormat(System.Xml.XmlNode response) { return true; }
    }

    public class CheckinSession : NetworkFloatingServiceCall
    {
        public CheckinSession(AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.CheckinSession, new XmlNetworkFloatingService(), encryptionKey) { }
        public CheckinSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.CheckinSession, client, encryptionKey) { }
    }

    public class CheckoutSession : NetworkFloatingServiceCall
    {
        public CheckoutSession(AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.CheckoutSession, new XmlNetworkFloatingService(), encryptionKey) { }
        public CheckoutSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.CheckoutSession, client, encryptionKey) { }
    }
}
