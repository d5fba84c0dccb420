using System;
using System.Net.NetworkInformation;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Manages a simple identifying piece of information that identifies the physical network adapter card based on its physical address.
    /// </summary>
    public class NicIdentifier : SystemIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NicIdentifier"/> class.
        /// </summary>
        public NicIdentifier()
        {
            // For the base class.
            m_name = "NetworkInterface_" + m_nicIdentifierId.ToString();
            // Incremented after the name is built, so names run "NetworkInterface_1",
            // "NetworkInterface_2", and so on. The counter is static and advanced only by the
            // overloads without an explicit name.
            ++m_nicIdentifierId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NicIdentifier"/> class with the specified value of the property of the instance.
        /// </summary>
        /// <param name="value">The physical address of the NIC.</param>
        public NicIdentifier(string value)
        {
            // For the base class.
            m_name = "NetworkInterface_" + m_nicIdentifierId.ToString();
            // Stored as passed, with no format check, so it need not match the text form of
            // PhysicalAddress.
            m_value = value;
            ++m_nicIdentifierId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NicIdentifier"/> class with the specified value of the property of the instance.
        /// </summary>
        /// <param name="value">The physical address of the NIC.</param>
        public NicIdentifier(PhysicalAddress value)
        {
            // For the base class.
            m_name = "NetworkInterface_" + m_nicIdentifierId.ToString();
            // PhysicalAddress.ToString() yields hex digits with no separators, so the address
            // 00-11-22-AA-BB-CC becomes "001122AABBCC". A null argument throws before the counter
            // advances.
            m_value = value.ToString();
            ++m_nicIdentifierId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NicIdentifier"/> class with the specified value of the property of the instance.
        /// </summary>
        /// <param name="value">The network interface.</param>
        public NicIdentifier(NetworkInterface value)
        {
            // For the base class.
            m_name = "NetworkInterface_" + m_nicIdentifierId.ToString();
            // Here the counter advances before the address is read, unlike the other overloads. If
            // reading the address throws, that number is used up anyway.
            ++m_nicIdentifierId;
            // Same separator-free hex text as the PhysicalAddress overload.
            m_value = value.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NicIdentifier"/> class.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The physical address of the nic.</param>
        public NicIdentifier(string name, string value) :
            base(name, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NicIdentifier"/> class.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The physical address of the nic.</param>
        /// <param name="hash">The original value of <see cref="SystemIdentifier.Hash"/> that was returned.</param>
        public NicIdentifier(string name, string value, string hash) :
            base(name, value, hash, AlgorithmIds.NicMac)
        {
        }

        // already documented in base class
        public override string Type
        {
            // A fixed literal, so renaming the class does not change this value.
            get { return "NicIdentifier"; }
        }

        /// <summary>
        /// Used to ensure that unique names are created for each instance of this class if no value is specified upon construction.
        /// </summary>
        protected static int m_nicIdentifierId = 1;
    }
}
