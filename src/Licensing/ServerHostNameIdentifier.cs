using System;
using System.Collections.Generic;
using System.Net;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// An instance of this class contains information about the computer name used in TCP/IP Network Connections.
    /// </summary>
    public class ServerHostNameIdentifier : SystemIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the ServerHostNameIdentifier class using no parameters.
        /// </summary>
        public ServerHostNameIdentifier()
        {
            // Unlike the processor identifiers, a new GUID is used here instead of a counter.
            // Default names therefore don't depend on construction order. Each is "ServerHostName"
            // followed by the 36-character hyphenated GUID.
            m_name = "ServerHostName" +  Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Initializes a new instance of the ServerHostNameIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="value">The value of this instance.</param>
        public ServerHostNameIdentifier(string value)
        {
            // Same GUID-based naming as the parameterless constructor, so no shared state is
            // touched.
            m_name = "ServerHostName" + Guid.NewGuid().ToString();
            m_value = value;
        }

        /// <summary>
        /// Initializes a new instance of the ServerHostNameIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        public ServerHostNameIdentifier(string name, string value) : base(name, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ServerHostNameIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        /// <param name="hash">The value hash of this instance.</param>
        public ServerHostNameIdentifier(string name, string value, string hash) : base(name, value, hash, "ServerHostName")
        {
        }

        /// <summary>
        /// The type of this system identifier.
        /// </summary>
        public override string Type
        {
            // Equal to ServerHostNameIdentifierAlgorithm.ThisAlgorithmId and to the type passed by
            // the hash constructor.
            get { return "ServerHostName"; }
        }
    }

    /// <summary>
    /// Retrieves identifying information about the network hostname.
    /// </summary>
    public class ServerHostNameIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        /// <summary>
        /// The algorithm ID for this implementation.
        /// </summary>
        protected const string ThisAlgorithmId = "ServerHostName";

        /// <summary>
        /// Initializes a new instance of the ServerHostNameIdentifierAlgorithm class.
        /// </summary>
        public ServerHostNameIdentifierAlgorithm() : base(ServerHostNameIdentifierAlgorithm.ThisAlgorithmId)
        {
        }

        /// <summary>
        /// Retrieves the ServerHostName in a list.
        /// </summary>
        /// <returns>The generated list.</returns>
        public override List<SystemIdentifier> GetIdentifiers()
        {
            // The list always holds exactly one entry, and its name is always the fixed
            // "ServerHostName", not a generated one. The value is the name the DNS lookup returns
            // for the local host, which can differ from the bare Dns.GetHostName result. If the
            // lookup fails it throws rather than returning an empty list.
            return new List<SystemIdentifier> { new ServerHostNameIdentifier("ServerHostName", Dns.GetHostEntry(Dns.GetHostName()).HostName) };
        }
    }
}
