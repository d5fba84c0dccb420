using System.Xml;

namespace com.garravan.Client.WebService.XmlLicenseFileService
{
    /// <summary>
    /// This class is a proxy to the XmlLicenseFileService on the licensing server.
    /// </summary>
    public class XmlLicenseFileService : XmlWebService
    {
        /// <summary>
        /// Constructor for the XmlLicenseFileService class.
        /// </summary>
        public XmlLicenseFileService()
        {
            Url = "https://secure2.garravan.com/Server/XmlLicenseFileService.asmx";
            if (IsLocalFileSystemWebService(this.Url))
            {
                this.UseDefaultCredentials = true;
                this.m_UseDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.m_UseDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <summary>
        /// Sends the request to the server and returns the license file response.
        /// </summary>
        public System.Xml.XmlNode GetLicenseFile(string xml)
        {
            ErrorInfo result;
            XmlDocument document;
            result = SendRequest(xml, "GetLicenseFile");
            if (result.IsSuccess)
            {
                document = new XmlDocument();
                document.LoadXml(result.XmlResponse);
                return document;
            }
            throw result.ExceptionResult;
        }
    }
}
