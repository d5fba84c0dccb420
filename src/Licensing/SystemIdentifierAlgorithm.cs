using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Retrieves system identifiers in a list.
    /// </summary>
    public abstract class SystemIdentifierAlgorithm
    {
        /// <summary>
        /// The unique ID for this system identifier algorithm instance.
        /// </summary>
        protected string m_algorithmId;

        /// <summary>
        /// Retrieves the list of system identifiers.
        /// </summary>
        /// <returns>The generated list.</returns>
        abstract public List<SystemIdentifier> GetIdentifiers();

        /// <summary>
        /// Initializes a new instance of the SystemIdentifierAlgorithm class with no parameters.
        /// </summary>
        public SystemIdentifierAlgorithm()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SystemIdentifierAlgorithm class using the specified parameters.
        /// </summary>
        /// <param name="algorithmId">The unique ID for this system identifier algorithm instance.</param>
        public SystemIdentifierAlgorithm(string algorithmId)
        {
            // Only this constructor sets the id; the parameterless one leaves m_algorithmId null.
            m_algorithmId = algorithmId;
        }
    }
}
