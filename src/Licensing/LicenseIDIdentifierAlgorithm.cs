using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Generates an identifier based on the license ID of the product that is currently licensed.
    /// </summary>
    public class LicenseIDIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        /// <summary>
        /// The algorithm ID of this algorithm.
        /// </summary>
        protected const string ThisAlgorithmId = "LicenseID";

        // already documented in base class
        public LicenseIDIdentifierAlgorithm() : base(AlgorithmIds.LicenseID) { }

        // already documented in base class
        public override List<SystemIdentifier> GetIdentifiers()
        {
            // Always empty: this algorithm collects nothing by itself. A license identifier is
            // produced only through GetIdentifier with an explicit ID.
            return new List<SystemIdentifier>();
        }

        /// <summary>
        /// Produces a license ID system identifier.
        /// </summary>
        /// <param name="licenseID">The license ID to produce an identifier for.</param>
        /// <returns>A list containing the license ID system identifier.</returns>
        public List<SystemIdentifier> GetIdentifier(int licenseID)
        {
            // Wrapped in a one-item list to match the shape GetIdentifiers returns. Each call
            // yields a new GUID-based name.
            return new List<SystemIdentifier>() { new LicenseIDIdentifier(licenseID) };
        }
    }
}
