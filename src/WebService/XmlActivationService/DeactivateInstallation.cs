using System;
using System.Xml;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.WebService.XmlActivationService
{
    /// <summary>
    /// This is an optional call that allows a user to deactivate an installation.
    /// </summary>
    public class DeactivateInstallation : WebServiceCall
    {
        private String InstallationIDValue = "";


        /// <summary>
        /// Constructor for the DeactivateInstallation class.
        /// </summary>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public DeactivateInstallation(AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/DeactivateInstallation10Method", "DeactivateInstallation", new XmlActivationService(), encryptionKey)
        {
        }

        /// <summary>
        /// Constructor for the DeactivateInstallation class.
        /// </summary>
        /// <param name="client">This should generally be from a GetWebServiceClient() call.</param>
        /// <param name="encryptionKey">An AuthorEncyptionKey object, needed to encrypt the Generic Client Request.</param>
        public DeactivateInstallation(XmlActivationService client, AuthorEncryptionKey encryptionKey)
            : base("http://www.garravan.com/DeactivateInstallation10Method", "DeactivateInstallation", client, encryptionKey)
        {
        }

        /// <summary>
        /// The Installation ID that needs to be deactivated.
        /// </summary>
        public string InstallationID
        {
            get { return InstallationIDValue; }
            set { InstallationIDValue = value; }
        }

        /// <summary>
        /// Generates the actual text of the XmlServiceRequest.  Most users of this class will
        /// not need this method.
        /// </summary>
        /// <returns>Returns a string containing the xml of the XmlServiceRequest message that will get
        /// send to the Web Service.</returns>
        public override String GeneratePlainTextRequest()
        {
            XmlElement requestElement;
            if (String.IsNullOrEmpty(InstallationID))
            {
                LastError = new LicenseError(LicenseStatus.InstallationIDIsRequired);
                return "";
            }

            XmlDocument doc = XmlUtil.CreateDocument("TopLevel");
            XmlUtil.AppendToRoot(ref doc, "AccessPassword", KeyFormatter.GetEncryptionKeyValue(EncryptionKey));
            requestElement = XmlUtil.AppendToRoot(ref doc, "Request", "");
            XmlUtil.AppendNewChild(ref doc, ref requestElement, "InstallationID", InstallationID);
            XmlUtil.AppendNewChild(ref doc, ref requestElement, "TimeStamp", DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss") + "Z");
            return doc.OuterXml;
        }

        /// <summary>
        /// Use this method to process a successful request.  Note that this function should only
        /// be called if the call to the web service was successful.
        /// </summary>
        /// <param name="response"></param>
        /// <returns>Returns true if the response was valid XML or false if there was a problem with the response.
        /// </returns>
        public override Boolean ProcessResponse(ref XmlNode response)
        {
            if (!base.ProcessResponse(ref response))
            {
                return false;
            }
            return true;
        }
    }
}
