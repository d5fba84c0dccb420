using System;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// An instance of this class contains information about the processor's version.
    /// </summary>
    public class ProcessorVersionIdentifier : SystemIdentifier
    {
        /// <summary>
        /// Shared by every instance in the process and never reset, so default names keep counting
        /// up: the first two get "ProcessorVersion1" and "ProcessorVersion2".
        /// </summary>
        private static int m_processorVersionIdId = 1;

        /// <summary>
        /// Initializes a new instance of the ProcessorVersionIdentifier class using no parameters.
        /// </summary>
        public ProcessorVersionIdentifier()
        {
            // The counter is read before it is incremented, so numbering starts at 1.
            m_name = "ProcessorVersion" + m_processorVersionIdId;
            ++m_processorVersionIdId;
        }

        /// <summary>
        /// Initializes a new instance of the ProcessorVersionIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="value">The value of this instance.</param>
        public ProcessorVersionIdentifier(string value)
        {
            // Numbered the same way as the parameterless constructor. Constructors taking an
            // explicit name leave the counter alone and use up no number.
            m_name = "ProcessorVersion" + m_processorVersionIdId;
            m_value = value;
            ++m_processorVersionIdId;
        }

        /// <summary>
        /// Initializes a new instance of the ProcessorVersionIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        public ProcessorVersionIdentifier(string name, string value) : base(name, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProcessorVersionIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        /// <param name="hash">The value hash of this instance.</param>
        public ProcessorVersionIdentifier(string name, string value, string hash) : base(name, value, hash, "ProcessorVersion")
        {
        }

        /// <summary>
        /// The type of this system identifier.
        /// </summary>
        public override string Type
        {
            // This literal is also the default-name prefix and the type passed to the base by the
            // hash constructor. Changing one copy alone makes them differ.
            get { return "ProcessorVersion"; }
        }
    }
}
