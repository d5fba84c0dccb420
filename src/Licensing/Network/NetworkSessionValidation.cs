namespace com.garravan.Client.Licensing.Network
{

    using System;

    #region Licensing.Network.NetworkSessionValidation
    /// <summary>
    /// A concrete SystemValidation implementation that validates the parts of a Network Session.
    /// </summary>
    public class NetworkSessionValidation : SystemValidation
    {
        // ---- FIELDS ---- //
        /// <summary>
        /// The session being validated.
        /// </summary>
        private NetworkSession _networkSession;
        /// <summary>
        /// The identifier validator being used.
        /// </summary>
        private SystemIdentifierValidation _systemIdentifierValidator = new SystemIdentifierValidation();
        /// <summary>
        /// Whether to use certificate path validation.
        /// </summary>
        private bool _useCertificatePathValidation = true;
        /// <summary>
        /// The system date/time threshold in minutes.
        /// </summary>
        private double _dateTimeThresholdMinutes = LookupTables.GetDouble(281);

        // ---- CONSTRUCTORS ---- //
        /// <summary>
        /// Constructor that takes a required Session.
        /// </summary>
        /// <param name="session">A valid instance of the NetworkSession class.</param>
        public NetworkSessionValidation(NetworkSession session)
        {
            // Store the session
            Session = session;
            // Setup the validator to require all matching identifiers
            SystemIdentifierValidator.RequiredMatches = -1;
            // Set the authorized identifiers to the ones from the session
            SystemIdentifierValidator.AuthorizedIdentifiers = Session.Certificate.AuthorizedIdentifiers;
            // Set the current identifiers to the ones from the session
            SystemIdentifierValidator.CurrentIdentifiers = Session.CurrentIdentifiers;
        }
        /// <summary>
        /// Constructor that takes a required Session and an optional SystemIdentifier validator.
        /// </summary>
        /// <param name="session">A valid instance of the NetworkSession class.</param>
        /// <param name="identifierValidator">Optional; A valid instance of the SystemIdentifierValidation class.</param>
        public NetworkSessionValidation(NetworkSession session, SystemIdentifierValidation identifierValidator)
        {
            // Store the session
            _networkSession = session;
            // Store the validator
            _systemIdentifierValidator = identifierValidator;
        }
        /// <summary>
        /// Constructor that takes several optional parameters.
        /// </summary>
        /// <param name="session">A valid instance of the NetworkSession class.</param>
        /// <param name="useSystemIdentifierValidation">Specifies whether system identifiers are validated.  Defaults to true.</param>
        /// <param name="matchingIdentifiersRequired">The minimum number of matching system identifiers to consider the session valid.  If set to -1, all identifiers in the session must match.  Defaults to -1.</param>
        /// <param name="useCertificatePathValidation">Specifies whether the network certificate chain is validated.  Defaults to false.</param>
        public NetworkSessionValidation(NetworkSession session, bool useSystemIdentifierValidation, int matchingIdentifiersRequired, bool useCertificatePathValidation)
        {
            // Store the session
            Session = session;
            // Store the certificate path validation flag
            _useCertificatePathValidation = useCertificatePathValidation;
            // If we aren't validating identifiers, use an "empty" validator
            if (!useSystemIdentifierValidation)
            {
                // Require no matches
                SystemIdentifierValidator.RequiredMatches = 0;
                // Clear both lists
                SystemIdentifierValidator.AuthorizedIdentifiers = new System.Collections.Generic.List<SystemIdentifier>();
                SystemIdentifierValidator.CurrentIdentifiers = new System.Collections.Generic.List<SystemIdentifier>();
            }
            // Otherwise, setup the validator from the session itself
            else
            {
                // Setup the validator to require all matching identifiers
                SystemIdentifierValidator.RequiredMatches = -1;
                // Set the authorized identifiers to the ones from the session
                SystemIdentifierValidator.AuthorizedIdentifiers = Session.Certificate.AuthorizedIdentifiers;
                // Set the current identifiers to the ones from the session
                SystemIdentifierValidator.CurrentIdentifiers = Session.CurrentIdentifiers;
            }
        }
        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>True if the instance is considered valid; false otherwise.</returns>
        public override bool Validate()
        {
            // Validate any identifiers that exist
            if (SystemIdentifierValidator != null)
            {
                // If this was invalid
                if (!SystemIdentifierValidator.Validate())
                {
                    // Store the error
                    lastError = SystemIdentifierValidator.LastError;
                    // Return failure
                    return false;
                }
            }

            // Store the current time
            System.DateTime now = System.DateTime.UtcNow;

            // Check the synchronization time
            #region Check synchronization time
            // Get the difference from the synchronization time
            System.TimeSpan diff = now.Subtract(Session.Certificate.LastPollDate);
            // If the difference is below the allowed amount
            if ((int)diff.TotalMinutes < LookupTables.GetDouble(280) * _dateTimeThresholdMinutes)
            {
                lastError = new LicenseError(LookupTables.GetInt(1157));
                return false;
            }
            #endregion

            // Check the server time
            #region Check server time
            // Get the server time
            System.DateTime serverTime = Session.Certificate.AllocatedUntilDate;
            // Get the difference
            diff = serverTime.Subtract(System.DateTime.UtcNow);
            // If the server time lies in the past
            if ((int)diff.TotalMinutes < 0)
            {
                lastError = new LicenseError(LookupTables.GetInt(1158));
                return false;
            }
            #endregion

            // Check the client identifier
            #region Check client identifier
            if (_useCertificatePathValidation)
            {
                if (Session.Certificate.CheckedOut)
                {
                    // If the client identifier doesn't match the licensed one
                    if (Session.CertificatePath != Session.Certificate.CertificatePath)
                    {
                        lastError = new LicenseError(LookupTables.GetInt(1169));
                        return false;
                    }
                }
            }
            #endregion

            // All good
            return true;
        }

        // ---- ACCESSORS ---- //
        /// <summary>
        /// Specifies whether to use certificate path validation.
        /// </summary>
        public bool UseCertificatePathValidation
        {
            get { return _useCertificatePathValidation; }
            set { _useCertificatePathValidation = value; }
        }
        /// <summary>
        /// The session being validated.
        /// </summary>
        public NetworkSession Session
        {
            get { return _networkSession; }
            set { _networkSession = value; }
        }
        /// <summary>
        /// The system identifier validation.
        /// </summary>
        public SystemIdentifierValidation SystemIdentifierValidator
        {
            get { return _systemIdentifierValidator; }
            set { _systemIdentifierValidator = value; }
        }
        /// <summary>
        /// Specifies the time threshold allowance in minutes.
        /// </summary>
        public double SystemDateTimeThresholdMinutes
        {
            get { return _dateTimeThresholdMinutes; }
            set { _dateTimeThresholdMinutes = value; }
        }

        //---------------------------------
        // INNER TYPES
        //---------------------------------
        #region Inner Types
        /// <summary>
        /// Enumerates the possible values for network session time validation.
        /// </summary>
        public enum NetworkSessionTimeValidationType
        {
            /// <summary>
            /// Specifies that time validation is not done at all.
            /// </summary>
            None = 0,
            /// <summary>
            /// Specifies that time validation is performed if network time is available in the session.
            /// </summary>
            WhenAvailable = 1,
            /// <summary>
            /// Specifies that time validation is performed and errors if network time is not available in the session.
            /// </summary>
            AlwaysRequired = 2,
        }
        #endregion
    }
    #endregion
}
