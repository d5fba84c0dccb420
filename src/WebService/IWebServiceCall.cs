using System.Xml;

namespace com.garravan.Client.WebService {
    public interface IWebServiceCall {
        // generate what client will send to the server 
        string GeneratePlainTextRequest();

        /// <summary>
        /// Passed by ref, so an implementation may replace the caller's node.
        /// </summary>
        bool ProcessResponse(ref XmlNode response);
    }
}
