using System;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Manages a simple identifying piece of information that identifies the mac computer via its serial number.
    /// </summary>
    public class MacSerialNumberIdentifier : SystemIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MacSerialNumberIdentifier"/> class.
        /// </summary>
        public MacSerialNumberIdentifier()
        {
            // For the base class.
            m_name = "IOPlatformSerialNumber_" + m_macSerialNumberIdentifierId.ToString();
            // Incremented after the name is built, so the first instance is named
            // "IOPlatformSerialNumber_1" and the next "IOPlatformSerialNumber_2". The counter is
            // static and shared by all instances in the process.
            ++m_macSerialNumberIdentifierId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MacSerialNumberIdentifier"/> class with the specified value of the property of the instance.
        /// </summary>
        /// <param name="value">The serial number of the mac.</param>
        public MacSerialNumberIdentifier(string value)
        {
            // For the base class.
            m_name = "IOPlatformSerialNumber_" + m_macSerialNumberIdentifierId.ToString();
            // Stored as passed; a null or empty serial number is not rejected here.
            m_value = value;
            // Constructors that take an explicit name leave this counter untouched, so their names
            // never use up a number.
            ++m_macSerialNumberIdentifierId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MacSerialNumberIdentifier"/> class.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The serial number of the mac.</param>
        public MacSerialNumberIdentifier(string name, string value) :
            base(name, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MacSerialNumberIdentifier"/> class.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The serial number of the mac.</param>
        /// <param name="hash">The original value of <see cref="SystemIdentifier.Hash"/> that was returned.</param>
        public MacSerialNumberIdentifier(string name, string value, string hash) :
            base(name, value, hash, AlgorithmIds.MacSerialNumber)
        {
        }

        // already documented in base class
        public override string Type
        {
            // A fixed literal, so renaming the class does not change this value.
            get { return "MacSerialNumberIdentifier"; }
        }

        /// <summary>
        /// Used to ensure that unique names are created for each instance of this class.
        /// </summary>
        protected static int m_macSerialNumberIdentifierId = 1;
    }
}
