using System;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// An instance of this class contains information about the Trusted Platform Module hardware component.
    /// </summary>
    public class TpmIdentifier : SystemIdentifier
    {
        /// <summary>
        /// An integer used to differentiate default names for system identifiers of this type.
        /// </summary>
        protected static int m_tpmIdentifierId = 1;

        /// <summary>
        /// Initializes a new instance of the TpmIdentifier class using no parameters.
        /// </summary>
        public TpmIdentifier()
        {
            // The counter is read before it is incremented, so default names start at
            // "TpmIdentifier1". The counter is protected and static, so subclasses share it and
            // can change the numbering.
            m_name = "TpmIdentifier" + m_tpmIdentifierId;
            ++m_tpmIdentifierId;
        }

        /// <summary>
        /// Initializes a new instance of the TpmIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="value">The value of this instance.</param>
        public TpmIdentifier(string value)
        {
            // Numbered the same way as the parameterless constructor. Constructors taking an
            // explicit name leave the counter alone.
            m_name = "TpmIdentifier" + m_tpmIdentifierId;
            m_value = value;
            ++m_tpmIdentifierId;
        }

        /// <summary>
        /// Initializes a new instance of the TpmIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        public TpmIdentifier(string name, string value) : base(name, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TpmIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        /// <param name="hash">The value hash of this instance.</param>
        public TpmIdentifier(string name, string value, string hash) : base(name, value, hash, "TpmIdentifier")
        {
        }

        /// <summary>
        /// The type of this system identifier.
        /// </summary>
        public override string Type
        {
            // This literal is also the default-name prefix and the type passed to the base by the
            // hash constructor. Changing one copy alone makes them differ.
            get { return "TpmIdentifier"; }
        }
    }
}
