using System;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Manages a simple identifying piece of information that identifies system resources through it's value that is a license ID.
    /// </summary>
    public class LicenseIDIdentifier : SystemIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseIDIdentifier"/> class.
        /// </summary>
        public LicenseIDIdentifier()
        {
            // Each instance gets a distinct name from a fresh GUID, and the value stays as the
            // base class leaves it.
            m_name = "ThisLicense_" + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseIDIdentifier"/> class with the specified license ID.
        /// </summary>
        /// <param name="value">The license ID.</param>
        public LicenseIDIdentifier(int value)
        {
            // A fresh GUID per call means two identifiers built from the same license ID still get
            // different names.
            m_name = "ThisLicense_" + Guid.NewGuid().ToString();
            // Stored as the integer's decimal text, e.g. 1234 becomes "1234".
            m_value = value.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseIDIdentifier"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The license ID.</param>
        public LicenseIDIdentifier(string name, int value) :
            base(name, value.ToString())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseIDIdentifier"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The license ID.</param>
        /// <param name="hash">The original value of <see cref="SystemIdentifier.Hash"/> that was returned.</param>
        public LicenseIDIdentifier(string name, int value, string hash) :
            base(name, value.ToString(), hash, AlgorithmIds.MD5)
        {
        }

        // already documented in base class
        public override string Type
        {
            // A fixed literal, so renaming the class does not change this value.
            get { return "LicenseIDIdentifier"; }
        }
    }
}
