/*
 * Collects processor name, vendor and version identifiers on Windows by querying the WMI
 * Win32_Processor class, keeping only the kinds requested in the constructor. The constructor
 * folds the requested types into a bit mask, the Has…Type properties test that mask, and
 * GetIdentifiers_Windows adds one identifier for each non-empty, selected field of each processor
 * row. Exceptions raised while querying or reading rows are swallowed, so callers get whatever
 * list was built up to that point.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Retrieves identifying information about the processor.
    /// </summary>
    public class ProcessorIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        /// <summary>
        /// Bit mask of the requested types; when it is zero, every Has…Type property is false and
        /// the returned list is empty.
        /// </summary>
        private int m_types;
        public ProcessorIdentifierAlgorithm(ProcessorIdentifierAlgorithmTypes[] identifierTypes) : base("Processor")
        {
            foreach (ProcessorIdentifierAlgorithmTypes type in identifierTypes)
            {
                // Adds a type only if its bits are not yet set, so a repeated entry is counted
                // once; if a value were 1, adding it twice would give 2 and set a different bit.
                if ((m_types & ((int)type)) == 0)
                {
                    m_types += (int)type;
                }
            }
        }

        /// <summary>
        /// Defaults to false, so the clock speed is kept unless a caller sets this property.
        /// </summary>
        private bool m_excludeClockSpeed;
        /// <summary>
        /// Determines whether the processor name will include the clock speed in the processor information.
        /// </summary>
        public bool ExcludeClockSpeedFromProcessorName
        {
            get { return m_excludeClockSpeed; }
            set { m_excludeClockSpeed = value; }
        }

        /// <summary>
        /// Retrieves the processor name, vendor, and version identifiers in a list.
        /// </summary>
        /// <returns>The generated list.</returns>
        public override List<SystemIdentifier> GetIdentifiers()
        {
            return this.GetIdentifiers_Windows();
        }

        private bool HasProcessorNameType
        {
            get { return (m_types & ((int)ProcessorIdentifierAlgorithmTypes.ProcessorName)) > 0; }
        }

        private bool HasProcessorVendorType
        {
            get { return (m_types & ((int)ProcessorIdentifierAlgorithmTypes.ProcessorVendor)) > 0; }
        }

        private bool HasProcessorVersionType
        {
            get { return (m_types & ((int)ProcessorIdentifierAlgorithmTypes.ProcessorVersion)) > 0; }
        }

        private List<SystemIdentifier> GetIdentifiers_Windows()
        {
            List<SystemIdentifier> list = new List<SystemIdentifier>();

            // The processor is read through WMI, so only Windows is supported.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false)
            {
                return list;
            }

            using (WmiQuery wmiQuery = new WmiQuery())
            {
                try
                {
                    var queryResults = wmiQuery.Query(@"SELECT * FROM Win32_Processor");
                    // A machine reporting two processors contributes two identifiers of each
                    // selected kind.
                    foreach (var queryResult in queryResults)
                    {
                        // A missing property becomes null and is then skipped by the IsNullOrEmpty
                        // checks below.
                        string processorName = queryResult.TryGetValue("Name", out string name) ? name : null;
                        string processorVendor = queryResult.TryGetValue("Manufacturer", out string vendor) ? vendor : null;
                        string processorVersion = queryResult.TryGetValue("Version", out string version) ? version : null;

                        if (string.IsNullOrEmpty(processorName) == false)
                        {
                            if (HasProcessorNameType == true)
                            {
                                if (ExcludeClockSpeedFromProcessorName == true)
                                {
                                    // The pattern runs from "@" to the last "GHz", so "Xeon CPU @
                                    // 2.40GHz" becomes "Xeon CPU ", and Trim removes the trailing
                                    // space; names without that pattern pass through unchanged.
                                    processorName = (new Regex(@"\@.*GHz")).Replace(processorName, string.Empty);
                                }

                                // This constructor names each identifier from a static counter, so
                                // names keep increasing across calls.
                                list.Add(new ProcessorNameIdentifier(processorName.Trim()));
                            }
                        }

                        if (string.IsNullOrEmpty(processorVendor) == false)
                        {
                            if (HasProcessorVendorType == true)
                            {
                                list.Add(new ProcessorVendorIdentifier(processorVendor.Trim()));
                            }
                        }

                        if (string.IsNullOrEmpty(processorVersion) == false)
                        {
                            if (HasProcessorVersionType == true)
                            {
                                list.Add(new ProcessorVersionIdentifier(processorVersion.Trim()));
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            return list;
        }
    }
}
