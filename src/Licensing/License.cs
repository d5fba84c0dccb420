/*
 * Holds one product license as an XML document and the machine-identifier data needed to check it.
 * Load decrypts and verifies a license string through XmlRsaDecryption, then copies the Key
 * element's values into internal fields and nested detail objects, and ToXml rebuilds the same
 * ProductKey/Key layout from those fields. The web service half offers each operation in three
 * forms: build the request XML, send it through a client, or process a response given as a string
 * or node. All three share the author encryption key, UseEncryption and CurrentSessionCode.
 * Activation stores the returned installation ID, and refresh, status, deactivate and counter
 * calls require it. Most operations report failure by returning false or an empty string and
 * recording the cause in LastError rather than throwing.
 */
namespace com.garravan.Client.Licensing
{
    using com.garravan.Client;
    using com.garravan.Client.Encryption;
    using com.garravan.Client.Utils;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Read-only view of a license: the setters of the license-content properties throw
    /// InvalidOperationException, and initialize checks for WritableLicense to switch the nested
    /// detail objects to editable. On this class only ThisProductID, ProductVersion,
    /// InstallationName, EncryptionKeyID, CurrentSessionCode and LastError can be assigned. The
    /// fields are internal so that code in the same assembly, WritableLicense included, can write
    /// the backing values directly without going through the throwing setters.
    /// </summary>
    public class License
    {
        /// <summary>
        /// Load sets both flags to false before any check and sets both to true together only after
        /// decryption succeeds, so after any Load call the two flags hold the same value.
        /// </summary>
        internal bool IsXmlLoaded = false;
        internal bool IsSignatureValid = false;
        /// <summary>
        /// The constructor overwrites this default. Load reads it: when false, the decryptor's
        /// EncryptionOptions is set to None before its result is checked.
        /// </summary>
        internal bool UseEncryptedFile = true;
        /// <summary>
        /// Exposed through UseEncryption and copied onto every web service request builder and
        /// response processor this class creates.
        /// </summary>
        internal bool UseWebServiceEncryption = true;
        /// <summary>
        /// Starts as an empty document. Load replaces it with the decryptor's document only on
        /// success, so after a failed Load it still holds the last license that loaded.
        /// </summary>
        internal XmlDocument LicenseXmlDocument = new XmlDocument();
        /// <summary>
        /// A new GUID string per instance. Request builders and response processors both read it
        /// through CurrentSessionCode, and ResetSessionCode replaces it.
        /// </summary>
        internal string SessionCodeValue = Guid.NewGuid().ToString();
        /// <summary>
        /// initialize replaces this empty list with the list the caller passed in, so the instance
        /// ends up holding the caller's list object rather than a copy of it.
        /// </summary>
        internal List<SystemIdentifierAlgorithm> IdentifierAlgorithms = new List<SystemIdentifierAlgorithm>();
        internal int ProductId;
        internal string ProductVersionValue = "";
        /// <summary>
        /// Filled only by initializeFromXml, from the SystemIdentifier elements of the loaded
        /// license. NumberOfMatchingIdentifiers compares it with CurrentIdentifierList.
        /// </summary>
        internal List<SystemIdentifier> AuthorizedIdentifierList = new List<SystemIdentifier>();
        /// <summary>
        /// Filled by InitializeCurrentIdentifiers from the configured algorithms, and encoded into
        /// activation requests whenever it is not empty.
        /// </summary>
        internal List<SystemIdentifier> CurrentIdentifierList = new List<SystemIdentifier>();
        /// <summary>
        /// Starts at _OK. Failures overwrite it and successful calls leave it as it was, so a stale
        /// code survives later successes. LoadFile and Load read it as a gate: once it holds
        /// PublicKeyNotSetCode, InvalidPrivateKeyCode or DllNotSetCode, both refuse to load until
        /// something assigns a different error.
        /// </summary>
        internal LicenseError LastErrorValue = new LicenseError(ErrorCodes._OK);
        internal string FormatVersionValue = "";
        internal int LicenseIdValue;
        internal string ActivationPasswordValue = "";
        internal int QuantityOrderedValue;
        internal string InstallationIdValue = "";
        internal string InstallationNameValue = "";
        /// <summary>
        /// DateTime.MinValue means the date is absent. ToXml leaves out any date still equal to it,
        /// so a date set to exactly MinValue is not written.
        /// </summary>
        internal DateTime SignatureDateValue = DateTime.MinValue;
        internal DateTime EffectiveStartDateValue = DateTime.MinValue;
        internal DateTime EffectiveEndDateValue = DateTime.MinValue;
        internal string UserDefinedString1Value = "";
        internal string UserDefinedString2Value = "";
        internal string UserDefinedString3Value = "";
        internal string UserDefinedString4Value = "";
        internal string UserDefinedString5Value = "";
        internal string UserDefinedString6Value = "";
        internal string UserDefinedString7Value = "";
        internal string UserDefinedString8Value = "";
        internal string UserDefinedString9Value = "";
        internal string UserDefinedString10Value = "";
        /// <summary>
        /// Zero means the number is absent: ToXml writes these only when they are non-zero, and the
        /// same holds for the decimal fields below.
        /// </summary>
        internal int UserDefinedNumber1Value;
        internal int UserDefinedNumber2Value;
        internal int UserDefinedNumber3Value;
        internal int UserDefinedNumber4Value;
        internal int UserDefinedNumber5Value;
        internal DateTime UserDefinedDate1Value = DateTime.MinValue;
        internal DateTime UserDefinedDate2Value = DateTime.MinValue;
        internal DateTime UserDefinedDate3Value = DateTime.MinValue;
        internal DateTime UserDefinedDate4Value = DateTime.MinValue;
        internal DateTime UserDefinedDate5Value = DateTime.MinValue;
        internal decimal UserDefinedFloat1Value;
        internal decimal UserDefinedFloat2Value;
        internal decimal UserDefinedFloat3Value;
        internal decimal UserDefinedFloat4Value;
        internal decimal UserDefinedFloat5Value;
        internal string LatestVersionValue = "";
        internal string CurrentVersionValue = "";
        /// <summary>
        /// Read from the license and written back by ToXml only when non-zero. This class does
        /// nothing else with it.
        /// </summary>
        internal int TriggerCodeValue;
        internal int TriggerCodeFixedValueValue;
        internal string LicenseCustomDataValue = "";
        internal int LicenseCounterValue;
        internal string LicenseeEmailValue = "";
        internal string LicenseeNameValue = "";
        internal string LicenseUpdateValue = "";
        internal string SerialNumberValue = "";
        internal string ExternalReference1Value = "";
        internal string ExternalReference1SourceValue = "";
        internal string ExternalReference2Value = "";
        internal string ExternalReference2SourceValue = "";
        /// <summary>
        /// Written by ToXml only when true, so false and absent give the same output.
        /// </summary>
        internal bool IsTestLicenseValue;
        /// <summary>
        /// Holds the raw InnerXml of the last successful send by the refresh, license-file
        /// activation, status, deactivate and counter calls. ActivateOnline and the
        /// Process...Response methods do not update it.
        /// </summary>
        internal string LastWebServiceResponseValue = "";
        /// <summary>
        /// These detail objects start as empty instances from the constructor, and
        /// initializeFromXml replaces every one of them with an instance parsed from the loaded
        /// document.
        /// </summary>
        private LicenseAuthor _author;
        private LicenseCustomer _customer;
        private LicenseDistributor _distributor;
        private LicenseProduct _product;
        private LicenseProductOption _productOptions;
        private LicenseGroup _group;
        private LicenseValidationOptions _validationOptions;
        /// <summary>
        /// Source of the key ID and key material for file decryption, signature checking and every
        /// web service request in this class. EncryptionKeyID's setter replaces it.
        /// </summary>
        private AuthorEncryptionKey _authorEncryptionKey;

        /// <summary>
        /// The detail objects must exist before initialize runs, because initialize sets IsEditable
        /// on them through the properties, and those would otherwise return null. initialize then
        /// stores the settings and collects the current machine identifiers.
        /// </summary>
        public License(AuthorEncryptionKey encryptionKey, bool useEncryptedFile, bool useWebServiceEncryption, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
        {
            this._author = new LicenseAuthor();
            this._customer = new LicenseCustomer();
            this._distributor = new LicenseDistributor();
            this._product = new LicenseProduct();
            this._productOptions = new LicenseProductOption();
            this._group = new LicenseGroup();
            this._validationOptions = new LicenseValidationOptions();
            this.initialize(encryptionKey, useEncryptedFile, useWebServiceEncryption, productId, productVersion, identifierAlgorithms);
        }

        /// <summary>
        /// A null encryptionKey throws at the LastError read, and a null identifierAlgorithms
        /// throws later inside InitializeCurrentIdentifiers. Neither case is caught here.
        /// </summary>
        private void initialize(AuthorEncryptionKey encryptionKey, bool useEncryptedFile, bool useWebServiceEncryption, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
        {
            this._authorEncryptionKey = encryptionKey;
            // Construction does not fail when the key reports an error. The key's error is copied
            // into LastError, which LoadFile and Load check before they try to decrypt anything.
            if (this._authorEncryptionKey.LastError.Code != ErrorCodes._OK)
            {
                this.LastError = this._authorEncryptionKey.LastError;
            }
            this.UseEncryptedFile = useEncryptedFile;
            this.UseWebServiceEncryption = useWebServiceEncryption;
            this.ProductId = productId;
            this.ProductVersionValue = productVersion;
            // Only the reference is stored, so items added later through AddIdentifierAlgorithm
            // also appear in the caller's list, and changes the caller makes show up here.
            this.IdentifierAlgorithms = identifierAlgorithms;
            // This is a runtime type test, so it is true while a WritableLicense subclass is being
            // constructed, even though the base constructor runs first. The flags go onto the
            // constructor's empty detail objects; initializeFromXml later replaces those objects,
            // and whether the replacements are editable is decided by their own constructors.
            if (this is WritableLicense)
            {
                this.Author.IsEditable = true;
                this.Customer.IsEditable = true;
                this.Distributor.IsEditable = true;
                this.Product.IsEditable = true;
                this.ProductOption.IsEditable = true;
                this.LicenseGroup.IsEditable = true;
                this.LicenseValidationOptions.IsEditable = true;
            }
            // Runs last, so IdentifierAlgorithms already holds the caller's list. Algorithms added
            // after construction are not collected until this method is called again.
            this.InitializeCurrentIdentifiers();
        }

        /// <summary>
        /// Called by Load only after decryption and signature checks pass, so every value read here
        /// comes from a verified document. It is virtual, so a subclass can read more nodes, and
        /// its return value becomes Load's result.
        /// </summary>
        protected virtual bool initializeFromXml(XmlDocument xml)
        {
            // Each call gets its field by ref, and TokenHelper writes the parsed node value into
            // it. What a missing node does to the field, and what the trailing boolean changes, is
            // decided inside TokenHelper, so do not assume that loading a second license clears
            // fields the new one lacks.
            TokenHelper.GetStringNode(xml, "FormatVersion", ref this.FormatVersionValue, true);
            TokenHelper.GetInt32Node(xml, "LicenseID", ref this.LicenseIdValue);
            TokenHelper.GetStringNode(xml, "ActivationPassword", ref this.ActivationPasswordValue);
            TokenHelper.GetInt32Node(xml, "QuantityOrdered", ref this.QuantityOrderedValue);
            TokenHelper.GetStringNode(xml, "InstallationID", ref this.InstallationIdValue, true);
            TokenHelper.GetStringNode(xml, "InstallationName", ref this.InstallationNameValue, true);
            TokenHelper.GetDateTimeNode(xml, "Signature_Date", ref this.SignatureDateValue);
            TokenHelper.GetDateTimeNode(xml, "EffectiveStartDate", ref this.EffectiveStartDateValue);
            TokenHelper.GetDateTimeNode(xml, "EffectiveEndDate", ref this.EffectiveEndDateValue);
            TokenHelper.GetStringNode(xml, "UserDefinedString1", ref this.UserDefinedString1Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString2", ref this.UserDefinedString2Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString3", ref this.UserDefinedString3Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString4", ref this.UserDefinedString4Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString5", ref this.UserDefinedString5Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString6", ref this.UserDefinedString6Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString7", ref this.UserDefinedString7Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString8", ref this.UserDefinedString8Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString9", ref this.UserDefinedString9Value, true);
            TokenHelper.GetStringNode(xml, "UserDefinedString10", ref this.UserDefinedString10Value, true);
            TokenHelper.GetInt32Node(xml, "UserDefinedNumber1", ref this.UserDefinedNumber1Value);
            TokenHelper.GetInt32Node(xml, "UserDefinedNumber2", ref this.UserDefinedNumber2Value);
            TokenHelper.GetInt32Node(xml, "UserDefinedNumber3", ref this.UserDefinedNumber3Value);
            TokenHelper.GetInt32Node(xml, "UserDefinedNumber4", ref this.UserDefinedNumber4Value);
            TokenHelper.GetInt32Node(xml, "UserDefinedNumber5", ref this.UserDefinedNumber5Value);
            TokenHelper.GetDateTimeNode(xml, "UserDefinedDate1", ref this.UserDefinedDate1Value);
            TokenHelper.GetDateTimeNode(xml, "UserDefinedDate2", ref this.UserDefinedDate2Value);
            TokenHelper.GetDateTimeNode(xml, "UserDefinedDate3", ref this.UserDefinedDate3Value);
            TokenHelper.GetDateTimeNode(xml, "UserDefinedDate4", ref this.UserDefinedDate4Value);
            TokenHelper.GetDateTimeNode(xml, "UserDefinedDate5", ref this.UserDefinedDate5Value);
            TokenHelper.GetDecimalNode(xml, "UserDefinedFloat1", ref this.UserDefinedFloat1Value);
            TokenHelper.GetDecimalNode(xml, "UserDefinedFloat2", ref this.UserDefinedFloat2Value);
            TokenHelper.GetDecimalNode(xml, "UserDefinedFloat3", ref this.UserDefinedFloat3Value);
            TokenHelper.GetDecimalNode(xml, "UserDefinedFloat4", ref this.UserDefinedFloat4Value);
            TokenHelper.GetDecimalNode(xml, "UserDefinedFloat5", ref this.UserDefinedFloat5Value);
            TokenHelper.GetStringNode(xml, "LatestVersion", ref this.LatestVersionValue, true);
            TokenHelper.GetStringNode(xml, "CurrentVersion", ref this.CurrentVersionValue, true);
            TokenHelper.GetInt32Node(xml, "TriggerCode", ref this.TriggerCodeValue);
            TokenHelper.GetInt32Node(xml, "TriggerCodeFixedValue", ref this.TriggerCodeFixedValueValue);
            TokenHelper.GetStringNode(xml, "LicenseCustomData", ref this.LicenseCustomDataValue, false);
            TokenHelper.GetInt32Node(xml, "LicenseCounter", ref this.LicenseCounterValue);
            TokenHelper.GetStringNode(xml, "LicenseeEmail", ref this.LicenseeEmailValue);
            TokenHelper.GetStringNode(xml, "LicenseeName", ref this.LicenseeNameValue);
            TokenHelper.GetStringNode(xml, "LicenseUpdate", ref this.LicenseUpdateValue);
            TokenHelper.GetStringNode(xml, "SerialNumber", ref this.SerialNumberValue);
            TokenHelper.GetStringNode(xml, "ExternalReference1", ref this.ExternalReference1Value);
            TokenHelper.GetStringNode(xml, "ExternalReference1Source", ref this.ExternalReference1SourceValue);
            TokenHelper.GetStringNode(xml, "ExternalReference2", ref this.ExternalReference2Value);
            TokenHelper.GetStringNode(xml, "ExternalReference2Source", ref this.ExternalReference2SourceValue);
            TokenHelper.GetBooleanNode(xml, "IsTestLicense", ref this.IsTestLicenseValue);
            // Each detail object is rebuilt from the root element and the earlier instance is
            // dropped, so references taken through Author, Customer and the others before a load
            // keep pointing at the old objects.
            this._author = new LicenseAuthor(xml.DocumentElement);
            this._customer = new LicenseCustomer(xml.DocumentElement);
            this._distributor = new LicenseDistributor(xml.DocumentElement);
            this._product = new LicenseProduct(xml.DocumentElement);
            this._productOptions = new LicenseProductOption(xml.DocumentElement);
            this._group = new LicenseGroup(xml.DocumentElement);
            this._validationOptions = new LicenseValidationOptions(xml.DocumentElement);
            // Clearing first keeps a second load from adding to the identifiers of the first one.
            this.AuthorizedIdentifiers.Clear();
            SystemIdentifier id = default(SystemIdentifier);
            // GetElementsByTagName matches SystemIdentifier elements at any depth in the document,
            // in document order, not only the direct children of Key.
            foreach (XmlNode node in xml.GetElementsByTagName("SystemIdentifier"))
            {
                // FromXmlString parses each element's outer XML into the reused id variable. An
                // element that fails to parse is skipped silently, so the list can end up shorter
                // than the element count.
                if (SystemIdentifier.FromXmlString(node.OuterXml, ref id))
                {
                    this.AuthorizedIdentifiers.Add(id);
                }
            }
            // Returns true unconditionally, so once decryption has passed, a malformed value
            // inside the license does not make Load fail here.
            return true;
        }

        protected AuthorEncryptionKey GetEncryptionKey()
        {
            return this._authorEncryptionKey;
        }

        /// <summary>
        /// Reads a license from disk and hands its text to Load. Besides the gates checked here,
        /// any exception thrown while detecting, reading or loading the file ends up as
        /// FileAccessException rather than reaching the caller.
        /// </summary>
        public bool LoadFile(string path)
        {
            // For a key error already recorded by initialize, returns false and leaves LastError
            // as it is, so the caller still sees the original key error.
            if ((this.LastError.Code == ErrorCodes.PublicKeyNotSetCode) || (this.LastError.Code == ErrorCodes.InvalidPrivateKeyCode))
            {
                return false;
            }
            // An invalid key with no recorded error is reported as DllNotSetCode, so the caller
            // gets a specific reason instead of the leftover _OK.
            if ((this.LastError.Code == ErrorCodes.DllNotSetCode) || !this._authorEncryptionKey.IsValid)
            {
                this.LastError = new LicenseError(ErrorCodes.DllNotSetCode);
                return false;
            }
            bool flag = false;
            try
            {
                // LicenseFile decides from the path whether the file uses the encrypted container.
                // Both branches end with a text string going through the same Load call.
                if (LicenseFile.IsEncryptedFile(path))
                {
                    // The key ID is passed so the container can be opened for this key. A
                    // construction problem is reported through the object's LastError rather than
                    // thrown.
                    LicenseFile k = new LicenseFile(path, this._authorEncryptionKey.KeyID);
                    if (k.LastError.Code != ErrorCodes._OK)
                    {
                        // Copying the container's error, without calling Load, keeps Load's flags
                        // from being reset, so IsXmlLoaded and IsSignatureValid keep their values
                        // from any earlier load on this path.
                        this.LastError = k.LastError;
                    }
                    else
                    {
                        flag = this.Load(k.ProductKeyData);
                    }
                }
                else
                {
                    // A plain file is read as text in full and passed to Load unchanged, so any
                    // decryption or signature check is still done there.
                    flag = this.Load(System.IO.File.ReadAllText(path));
                }
            }
            catch (Exception exception)
            {
                flag = false;
                this.LastError = new LicenseError(ErrorCodes.FileAccessException, exception);
            }
            return flag;
        }

        /// <summary>
        /// Decrypts and verifies license text, then fills the fields from it. Returns false without
        /// throwing on key problems or on a failed check, and true only when decryption passes and
        /// initializeFromXml returns true.
        /// </summary>
        public virtual bool Load(string data)
        {
            // The reset happens before the gates, so even a call refused for a key error leaves
            // both flags false. The fields and LicenseXmlDocument are not reset and still describe
            // the previous license.
            this.IsXmlLoaded = false;
            this.IsSignatureValid = false;
            // These gates repeat the ones in LoadFile, so a direct call to Load is refused for the
            // same reasons. Unlike LoadFile, it does not overwrite LastError with DllNotSetCode.
            if (ErrorCodes.PublicKeyNotSetCode == this.LastError.Code)
            {
                return false;
            }
            if (ErrorCodes.InvalidPrivateKeyCode == this.LastError.Code)
            {
                return false;
            }
            if ((this.LastError.Code == ErrorCodes.DllNotSetCode) || !this._authorEncryptionKey.IsValid)
            {
                return false;
            }
            // The decryptor receives the key and the raw text. From here on its Document,
            // FormatVersion, WebserviceEncrypted and LastError describe the result.
            XmlRsaDecryption xmlrsa = new XmlRsaDecryption(this._authorEncryptionKey, data);
            // With UseEncryptedFile false, the options are switched to None on the decryptor, and
            // its LastError is then read on the next step.
            if (!this.UseEncryptedFile)
            {
                xmlrsa.EncryptionOptions = XmlRsaEncryptionOptions.None;
            }
            // On failure the method decides which error code to report before returning false.
            if (xmlrsa.LastError.Code != ErrorCodes._OK)
            {
                XmlNode node = xmlrsa.Document.SelectSingleNode("/ProductKey/Key");
                // A Version2 file that is not web-service encrypted, and whose /ProductKey/Key
                // node is missing or does not compare equal to the PLACEHOLDER text ignoring case,
                // is reported as CannotValidateLicenseNotLicensed. In every other failure the
                // decryptor's own error is passed on.
                if ((xmlrsa.FormatVersion == ProductKeyFormatVersion.Version2) && !xmlrsa.WebserviceEncrypted && ((node == null) || (string.Compare(node.Value, "PLACEHOLDER", StringComparison.OrdinalIgnoreCase) != 0)))
                {
                    this.LastError = new LicenseError(ErrorCodes.CannotValidateLicenseNotLicensed);
                    return false;
                }
                this.LastError = xmlrsa.LastError;
                return false;
            }
            // The flags and the document are set before initializeFromXml runs, so an override
            // already sees the new document in LicenseXmlDocument.
            this.IsXmlLoaded = true;
            this.LicenseXmlDocument = xmlrsa.Document;
            this.IsSignatureValid = true;
            return this.initializeFromXml(this.LicenseXmlDocument);
        }

        /// <summary>
        /// Writes the given text exactly as passed. It does not call ToXml, sign or validate the
        /// content, so the caller supplies content that Load will later accept.
        /// </summary>
        public virtual bool WriteLicenseFile(string path, string lfContent)
        {
            try
            {
                // The same path test as LoadFile picks the container, so a file written here is
                // read back by LoadFile through the matching branch.
                if (LicenseFile.IsEncryptedFile(path))
                {
                    LicenseFile imageFile = new LicenseFile(path, this._authorEncryptionKey.KeyID);
                    // A failed Save is reported through the container's LastError, and the method
                    // returns before any attempt to change permissions.
                    if (!imageFile.Save(lfContent))
                    {
                        this.LastError = imageFile.LastError;
                        return false;
                    }
                }
                else
                {
                    // A plain path is created or overwritten in full with the given text.
                    System.IO.File.WriteAllText(path, lfContent);
                }
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.FileAccessException, exception);
                return false;
            }
            // Permission setting is best effort: any exception is swallowed, and the method still
            // returns true once the content has been written.
            try
            {
                PLUSUtil.SetFilePermissions(path);
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Builds a fresh ProductKey document with a single Key element holding the license values,
        /// mirroring the node names that initializeFromXml reads. Optional values are left out when
        /// they equal their defaults, so such a value cannot be told apart from an absent one after
        /// a round trip.
        /// </summary>
        public virtual XmlDocument ToXml()
        {
            // The document gets the ProductKey root, and parent is the Key element that every
            // later child is appended to.
            XmlDocument newDocument = XmlUtil.CreateDocument("ProductKey");
            XmlElement productKeyElement = XmlUtil.SetDocumentElement(ref newDocument, "ProductKey", "");
            XmlElement parent = XmlUtil.AppendNewChild(ref newDocument, ref productKeyElement, "Key", "");
            // Strings are written only when non-empty, dates only when different from
            // DateTime.MinValue, and numbers only when non-zero.
            if (!string.IsNullOrEmpty(this.FormatVersion))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "FormatVersion", this.FormatVersion);
            }
            // LicenseID and QuantityOrdered are written even when zero, so every output has them.
            XmlUtil.AppendNewChild(ref newDocument, ref parent, "LicenseID", this.LicenseID);
            if (!string.IsNullOrEmpty(this.ActivationPassword))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "ActivationPassword", this.ActivationPassword);
            }
            XmlUtil.AppendNewChild(ref newDocument, ref parent, "QuantityOrdered", this.QuantityOrdered);
            // Product and ProductOption IDs are written here as plain child values, and the full
            // Product and ProductOption elements are appended again at the end, so both IDs appear
            // twice in the output.
            XmlUtil.AppendNewChild(ref newDocument, ref parent, "Product", this.Product.ID);
            XmlUtil.AppendNewChild(ref newDocument, ref parent, "ProductOption", this.ProductOption.ID);
            if (!string.IsNullOrEmpty(this.InstallationID))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "InstallationID", this.InstallationID);
            }
            if (!string.IsNullOrEmpty(this.InstallationName))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "InstallationName", this.InstallationName);
            }
            if (this.SignatureDate != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "Signature_Date", this.SignatureDate);
            }
            if (this.EffectiveStartDate != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "EffectiveStartDate", this.EffectiveStartDate);
            }
            if (this.EffectiveEndDate != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "EffectiveEndDate", this.EffectiveEndDate);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString1))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString1", this.UserDefinedString1);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString2))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString2", this.UserDefinedString2);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString3))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString3", this.UserDefinedString3);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString4))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString4", this.UserDefinedString4);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString5))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString5", this.UserDefinedString5);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString6))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString6", this.UserDefinedString6);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString7))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString7", this.UserDefinedString7);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString8))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString8", this.UserDefinedString8);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString9))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString9", this.UserDefinedString9);
            }
            if (!string.IsNullOrEmpty(this.UserDefinedString10))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedString10", this.UserDefinedString10);
            }
            if (this.UserDefinedNumber1 != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedNumber1", this.UserDefinedNumber1);
            }
            if (this.UserDefinedNumber2 != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedNumber2", this.UserDefinedNumber2);
            }
            if (this.UserDefinedNumber3 != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedNumber3", this.UserDefinedNumber3);
            }
            if (this.UserDefinedNumber4 != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedNumber4", this.UserDefinedNumber4);
            }
            if (this.UserDefinedNumber5 != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedNumber5", this.UserDefinedNumber5);
            }
            if (this.UserDefinedDate1 != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedDate1", this.UserDefinedDate1);
            }
            if (this.UserDefinedDate2 != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedDate2", this.UserDefinedDate2);
            }
            if (this.UserDefinedDate3 != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedDate3", this.UserDefinedDate3);
            }
            if (this.UserDefinedDate4 != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedDate4", this.UserDefinedDate4);
            }
            if (this.UserDefinedDate5 != DateTime.MinValue)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedDate5", this.UserDefinedDate5);
            }
            if (this.UserDefinedFloat1 != decimal.Zero)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedFloat1", this.UserDefinedFloat1);
            }
            if (this.UserDefinedFloat2 != decimal.Zero)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedFloat2", this.UserDefinedFloat2);
            }
            if (this.UserDefinedFloat3 != decimal.Zero)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedFloat3", this.UserDefinedFloat3);
            }
            if (this.UserDefinedFloat4 != decimal.Zero)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedFloat4", this.UserDefinedFloat4);
            }
            if (this.UserDefinedFloat5 != decimal.Zero)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "UserDefinedFloat5", this.UserDefinedFloat5);
            }
            if (!string.IsNullOrEmpty(this.LatestVersion))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "LatestVersion", this.LatestVersion);
            }
            if (!string.IsNullOrEmpty(this.CurrentVersion))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "CurrentVersion", this.CurrentVersion);
            }
            if (this.TriggerCode != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "TriggerCode", this.TriggerCode);
            }
            if (this.TriggerCodeFixedValue != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "TriggerCodeFixedValue", this.TriggerCodeFixedValue);
            }
            // The backing field is tested directly. When the text parses as XML it is embedded as
            // an element tree, otherwise it is stored as escaped text. For example, "<a>1</a>"
            // becomes a nested element, while "abc" stays a plain LicenseCustomData value.
            if (!string.IsNullOrEmpty(this.LicenseCustomDataValue))
            {
                bool isXml = true;
                // With XmlResolver set to null, parsing the custom data does not fetch external
                // entities or DTDs.
                XmlDocument customDataXml = new XmlDocument { XmlResolver = null };
                try
                {
                    // The parse here only decides which branch to take. Any parse exception is
                    // caught and just turns the text branch on.
                    customDataXml.LoadXml(this.LicenseCustomDataValue);
                }
                catch
                {
                    isXml = false;
                }
                if (isXml)
                {
                    // The parsed content is copied into a document rooted at LicenseCustomData,
                    // and that document is appended under Key.
                    XmlDocument customDataDocument = XmlUtil.CreateDocument("LicenseCustomData");
                    XmlUtil.CopyXmlInto(ref customDataDocument, customDataXml);
                    XmlUtil.AppendNewChild(ref newDocument, ref parent, customDataDocument);
                }
                else
                {
                    XmlUtil.AppendNewChild(ref newDocument, ref parent, "LicenseCustomData", this.LicenseCustomDataValue);
                }
            }
            if (this.LicenseCounter != 0)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "LicenseCounter", this.LicenseCounter);
            }
            if (!string.IsNullOrEmpty(this.LicenseeEmail))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "LicenseeEmail", this.LicenseeEmail);
            }
            if (!string.IsNullOrEmpty(this.LicenseeName))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "LicenseeName", this.LicenseeName);
            }
            if (!string.IsNullOrEmpty(this.LicenseUpdate))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "LicenseUpdate", this.LicenseUpdate);
            }
            if (!string.IsNullOrEmpty(this.SerialNumber))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "SerialNumber", this.SerialNumber);
            }
            if (!string.IsNullOrEmpty(this.ExternalReference1))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "ExternalReference1", this.ExternalReference1);
            }
            if (!string.IsNullOrEmpty(this.ExternalReference1Source))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "ExternalReference1Source", this.ExternalReference1Source);
            }
            if (!string.IsNullOrEmpty(this.ExternalReference2))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "ExternalReference2", this.ExternalReference2);
            }
            if (!string.IsNullOrEmpty(this.ExternalReference2Source))
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "ExternalReference2Source", this.ExternalReference2Source);
            }
            // Only a true value is written, as bool.ToString() text ("True"), so a false flag
            // leaves the node out.
            if (this.IsTestLicense)
            {
                XmlUtil.AppendNewChild(ref newDocument, ref parent, "IsTestLicense", this.IsTestLicense.ToString());
            }
            // The detail objects come last, always in this order, and each produces its own
            // element tree through its ToXml.
            XmlUtil.AppendNewChild(ref newDocument, ref parent, this.Author.ToXml());
            XmlUtil.AppendNewChild(ref newDocument, ref parent, this.Customer.ToXml());
            XmlUtil.AppendNewChild(ref newDocument, ref parent, this.Distributor.ToXml());
            XmlUtil.AppendNewChild(ref newDocument, ref parent, this.Product.ToXml());
            XmlUtil.AppendNewChild(ref newDocument, ref parent, this.ProductOption.ToXml());
            XmlUtil.AppendNewChild(ref newDocument, ref parent, this.LicenseGroup.ToXml());
            XmlUtil.AppendNewChild(ref newDocument, ref parent, this.LicenseValidationOptions.ToXml());
            return newDocument;
        }

        /// <summary>
        /// Returns the web-service flag, not UseEncryptedFile. Every request and response object
        /// created below is given this value.
        /// </summary>
        internal bool UseEncryption
        {
            get
            {
                return this.UseWebServiceEncryption;
            }
        }

        /// <summary>
        /// The product this program is. It is sent as ProductID in activation requests. Loading a
        /// license does not change it; the license's own product is in Product.ID.
        /// </summary>
        public int ThisProductID
        {
            get
            {
                return this.ProductId;
            }
            set
            {
                this.ProductId = value;
            }
        }

        /// <summary>
        /// Sent as ProductVersion with activation, refresh and status requests. The setter only
        /// replaces the stored string.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return this.ProductVersionValue;
            }
            set
            {
                this.ProductVersionValue = value;
            }
        }

        /// <summary>
        /// Sent with activation requests and also read from the license by initializeFromXml, so
        /// loading a license replaces a name set here earlier.
        /// </summary>
        public string InstallationName
        {
            get
            {
                return this.InstallationNameValue;
            }
            set
            {
                this.InstallationNameValue = value;
            }
        }

        /// <summary>
        /// The setter builds a new key object from the new ID and the current key's private and
        /// public keys. Unlike initialize, it does not copy that new key's LastError into
        /// LastError.
        /// </summary>
        public string EncryptionKeyID
        {
            get
            {
                return this._authorEncryptionKey.KeyID;
            }
            set
            {
                this._authorEncryptionKey = new AuthorEncryptionKey(value, this._authorEncryptionKey.PrivateKey, this._authorEncryptionKey.PublicKey);
            }
        }

        /// <summary>
        /// Virtual and settable, so the Load gates can be cleared by assigning a new LicenseError
        /// after a key problem has been dealt with.
        /// </summary>
        public virtual LicenseError LastError
        {
            get
            {
                return this.LastErrorValue;
            }
            set
            {
                this.LastErrorValue = value;
            }
        }

        /// <summary>
        /// Read-only here. It changes only when one of the send methods listed on its backing field
        /// succeeds.
        /// </summary>
        public string LastWebServiceResponse
        {
            get
            {
                return this.LastWebServiceResponseValue;
            }
        }

        /// <summary>
        /// Like every license-content property below, it reads its backing field, and its setter
        /// throws InvalidOperationException on this class so values change only through Load or a
        /// subclass override.
        /// </summary>
        public virtual string FormatVersion
        {
            get
            {
                return this.FormatVersionValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int LicenseID
        {
            get
            {
                return this.LicenseIdValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string ActivationPassword
        {
            get
            {
                return this.ActivationPasswordValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int QuantityOrdered
        {
            get
            {
                return this.QuantityOrderedValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        /// <summary>
        /// Reads the same field that activation writes after a successful call, and which the
        /// refresh, status, deactivate and counter sends require to be non-empty.
        /// </summary>
        public virtual string InstallationID
        {
            get
            {
                return this.InstallationIdValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when the license had no Signature_Date, which ToXml then
        /// leaves out.
        /// </summary>
        public virtual DateTime SignatureDate
        {
            get
            {
                return this.SignatureDateValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual DateTime EffectiveStartDate
        {
            get
            {
                return this.EffectiveStartDateValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual DateTime EffectiveEndDate
        {
            get
            {
                return this.EffectiveEndDateValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString1
        {
            get
            {
                return this.UserDefinedString1Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString2
        {
            get
            {
                return this.UserDefinedString2Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString3
        {
            get
            {
                return this.UserDefinedString3Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString4
        {
            get
            {
                return this.UserDefinedString4Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString5
        {
            get
            {
                return this.UserDefinedString5Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString6
        {
            get
            {
                return this.UserDefinedString6Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString7
        {
            get
            {
                return this.UserDefinedString7Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString8
        {
            get
            {
                return this.UserDefinedString8Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString9
        {
            get
            {
                return this.UserDefinedString9Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string UserDefinedString10
        {
            get
            {
                return this.UserDefinedString10Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual DateTime UserDefinedDate1
        {
            get
            {
                return this.UserDefinedDate1Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual DateTime UserDefinedDate2
        {
            get
            {
                return this.UserDefinedDate2Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual DateTime UserDefinedDate3
        {
            get
            {
                return this.UserDefinedDate3Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual DateTime UserDefinedDate4
        {
            get
            {
                return this.UserDefinedDate4Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual DateTime UserDefinedDate5
        {
            get
            {
                return this.UserDefinedDate5Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int UserDefinedNumber1
        {
            get
            {
                return this.UserDefinedNumber1Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int UserDefinedNumber2
        {
            get
            {
                return this.UserDefinedNumber2Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int UserDefinedNumber3
        {
            get
            {
                return this.UserDefinedNumber3Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int UserDefinedNumber4
        {
            get
            {
                return this.UserDefinedNumber4Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int UserDefinedNumber5
        {
            get
            {
                return this.UserDefinedNumber5Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual decimal UserDefinedFloat1
        {
            get
            {
                return this.UserDefinedFloat1Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual decimal UserDefinedFloat2
        {
            get
            {
                return this.UserDefinedFloat2Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual decimal UserDefinedFloat3
        {
            get
            {
                return this.UserDefinedFloat3Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual decimal UserDefinedFloat4
        {
            get
            {
                return this.UserDefinedFloat4Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual decimal UserDefinedFloat5
        {
            get
            {
                return this.UserDefinedFloat5Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string LatestVersion
        {
            get
            {
                return this.LatestVersionValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string CurrentVersion
        {
            get
            {
                return this.CurrentVersionValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int TriggerCode
        {
            get
            {
                return this.TriggerCodeValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int TriggerCodeFixedValue
        {
            get
            {
                return this.TriggerCodeFixedValueValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        /// <summary>
        /// Returns the raw stored string, which may hold XML text. ToXml parses it again each time
        /// it runs to decide how to embed it.
        /// </summary>
        public virtual string LicenseCustomData
        {
            get
            {
                return this.LicenseCustomDataValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual int LicenseCounter
        {
            get
            {
                return this.LicenseCounterValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string LicenseeEmail
        {
            get
            {
                return this.LicenseeEmailValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string LicenseeName
        {
            get
            {
                return this.LicenseeNameValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string LicenseUpdate
        {
            get
            {
                return this.LicenseUpdateValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string SerialNumber
        {
            get
            {
                return this.SerialNumberValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string ExternalReference1
        {
            get
            {
                return this.ExternalReference1Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string ExternalReference1Source
        {
            get
            {
                return this.ExternalReference1SourceValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string ExternalReference2
        {
            get
            {
                return this.ExternalReference2Value;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual string ExternalReference2Source
        {
            get
            {
                return this.ExternalReference2SourceValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual bool IsTestLicense
        {
            get
            {
                return this.IsTestLicenseValue;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        /// <summary>
        /// Returns the live object, not a copy, so changes made through it show up in the next
        /// ToXml output until a Load replaces it.
        /// </summary>
        public virtual LicenseAuthor Author
        {
            get
            {
                return this._author;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual LicenseCustomer Customer
        {
            get
            {
                return this._customer;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual LicenseDistributor Distributor
        {
            get
            {
                return this._distributor;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual LicenseProduct Product
        {
            get
            {
                return this._product;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual LicenseProductOption ProductOption
        {
            get
            {
                return this._productOptions;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual LicenseGroup LicenseGroup
        {
            get
            {
                return this._group;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        public virtual LicenseValidationOptions LicenseValidationOptions
        {
            get
            {
                return this._validationOptions;
            }
            set
            {
                throw new InvalidOperationException("This must be set on the writable license.");
            }
        }

        /// <summary>
        /// Both the request builders and the response processors read this value. Changing it
        /// between building a request and processing its response hands the processor a different
        /// code than the request carried.
        /// </summary>
        public string CurrentSessionCode
        {
            get
            {
                return this.SessionCodeValue;
            }
            set
            {
                this.SessionCodeValue = value;
            }
        }

        /// <summary>
        /// Replaces the code with a new GUID string. A response to a request built before the reset
        /// is then processed against the new code.
        /// </summary>
        public void ResetSessionCode()
        {
            this.CurrentSessionCode = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Builds activation request XML for sending by some other route, and uses the same fields
        /// as the send path plus the session code. Returns an empty string and records the
        /// builder's error if the builder produces nothing.
        /// </summary>
        public virtual string GetActivationRequest(int licenseId, string password)
        {
            string requestXml;
            WebService.XmlActivationService.ActivateInstallation installation = new WebService.XmlActivationService.ActivateInstallation(this.GetEncryptionKey());
            // Identifiers are encoded only when at least one was collected, so with no algorithms
            // the request carries no ActivationData.
            if (this.CurrentIdentifiers.Count > 0)
            {
                installation.ActivationData = WebService.XmlActivationService.ActivateInstallation.EncodeSystemIdentifiers(this.CurrentIdentifiers);
            }
            installation.LicenseID = licenseId;
            installation.Password = password;
            installation.ProductID = this.ThisProductID;
            installation.ProductVersion = this.ProductVersion;
            installation.InstallationName = this.InstallationName;
            installation.SessionCode = this.CurrentSessionCode;
            installation.UseEncryption = this.UseEncryption;
            requestXml = installation.Request();
            if (string.IsNullOrEmpty(requestXml))
            {
                this.LastError = installation.LastError;
                return "";
            }
            return requestXml;
        }

        /// <summary>
        /// Uses the LicenseID of the loaded license, which is 0 when nothing has been loaded.
        /// </summary>
        public virtual bool ActivateOnline(string password, string endpoint)
        {
            return this.ActivateOnline(this.LicenseID, password, endpoint);
        }

        /// <summary>
        /// Same as the endpoint overload, but with a client the caller has already set up.
        /// </summary>
        public virtual bool ActivateOnline(string password, global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client)
        {
            return this.ActivateOnline(this.LicenseID, password, client);
        }

        /// <summary>
        /// A failure while creating the client or setting its Url becomes WebServiceError, so a bad
        /// endpoint is reported through LastError instead of thrown.
        /// </summary>
        public virtual bool ActivateOnline(int licenseId, string password, string endpoint)
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService
                {
                    Url = endpoint
                };
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.ActivateOnline(licenseId, password, client);
        }

        /// <summary>
        /// Sends the activation directly. No session code is set on this request, and on success
        /// only the installation ID is kept; LastWebServiceResponse is not updated.
        /// </summary>
        public virtual bool ActivateOnline(int licenseId, string password, global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client)
        {
            global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallation request = new global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallation(this.GetEncryptionKey());
            if (this.CurrentIdentifiers.Count > 0)
            {
                request.ActivationData = global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallation.EncodeSystemIdentifiers(this.CurrentIdentifiers);
            }
            request.LicenseID = licenseId;
            request.Password = password;
            request.ProductID = this.ThisProductID;
            request.ProductVersion = this.ProductVersion;
            request.InstallationName = this.InstallationName;
            request.WebServiceClient = client;
            request.UseEncryption = this.UseEncryption;
            // SendRequest reports failure through its LastError, which is copied here.
            if (!request.SendRequest())
            {
                this.LastError = request.LastError;
                return false;
            }
            // The returned installation ID is what makes later refresh, status, deactivate and
            // counter calls possible.
            this.InstallationIdValue = request.ActiveInstallationID;
            return true;
        }

        /// <summary>
        /// Entry point for a response that came back by some other route. A response that is not
        /// well-formed XML is reported as ErrorReadingWebServiceResponse without throwing.
        /// </summary>
        public virtual bool ProcessActivationResponse(string response)
        {
            // With XmlResolver null, loading the response does not resolve external entities or
            // DTDs.
            XmlDocument document = new XmlDocument {
                XmlResolver = null
            };
            try
            {
                document.LoadXml(response);
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.ErrorReadingWebServiceResponse, exception);
                return false;
            }
            // Only the root element is passed on, so any prolog or comments in front of it are
            // dropped.
            return this.ProcessActivationResponse((XmlNode) document.DocumentElement);
        }

        /// <summary>
        /// The processor gets the same session code and encryption flag used by
        /// GetActivationRequest. On success the installation ID is stored the same way as by the
        /// online path.
        /// </summary>
        public virtual bool ProcessActivationResponse(XmlNode response)
        {
            global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallation installation = new global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallation(this.GetEncryptionKey());
            installation.SessionCode = this.CurrentSessionCode;
            installation.UseEncryption = this.UseEncryption;
            // The node is passed by ref, so ProcessResponse can replace the local variable. The
            // caller's own node reference is not changed.
            if (!installation.ProcessResponse(ref response))
            {
                this.LastError = installation.LastError;
                return false;
            }
            this.InstallationIdValue = installation.ActiveInstallationID;
            return true;
        }

        /// <summary>
        /// Unlike RefreshLicense, this builds the request without checking InstallationID, so an
        /// empty ID reaches the builder, which decides whether to fail.
        /// </summary>
        public virtual string GetLicenseRefreshRequest()
        {
            string requestXml;
            WebService.XmlLicenseFileService.GetLicenseFile request = new WebService.XmlLicenseFileService.GetLicenseFile(this.GetEncryptionKey());
            request.ProductVersion = this.ProductVersion;
            request.SessionCode = this.CurrentSessionCode;
            request.UseEncryption = this.UseEncryption;
            request.InstallationID = this.InstallationID;
            requestXml = request.Request();
            if (string.IsNullOrEmpty(requestXml))
            {
                this.LastError = request.LastError;
                return "";
            }
            return requestXml;
        }

        /// <summary>
        /// The default client is created outside any try, so an exception from its constructor
        /// reaches the caller instead of being turned into WebServiceError.
        /// </summary>
        public virtual bool RefreshLicense(ref string licenseContent)
        {
            return this.RefreshLicense(new global::com.garravan.Client.WebService.XmlLicenseFileService.XmlLicenseFileService(), ref licenseContent);
        }

        /// <summary>
        /// Endpoint problems while creating the client become WebServiceError, and licenseContent
        /// is left untouched in that case.
        /// </summary>
        public virtual bool RefreshLicense(string endpoint, ref string licenseContent)
        {
            global::com.garravan.Client.WebService.XmlLicenseFileService.XmlLicenseFileService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlLicenseFileService.XmlLicenseFileService
                {
                    Url = endpoint
                };
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.RefreshLicense(client, ref licenseContent);
        }

        /// <summary>
        /// Fetches new license text for this installation. The text is only returned and is not
        /// loaded, so the caller passes it to Load or WriteLicenseFile to apply it.
        /// </summary>
        public virtual bool RefreshLicense(global::com.garravan.Client.WebService.XmlLicenseFileService.XmlLicenseFileService client, ref string licenseContent)
        {
            global::com.garravan.Client.WebService.XmlLicenseFileService.GetLicenseFile request;
            // Cleared first, so every failure below leaves the caller with an empty string rather
            // than stale content.
            licenseContent = "";
            // Without an installation ID the service cannot be asked, so the call fails before any
            // network work with RefreshRequestWithoutInstallationCode.
            if (string.IsNullOrEmpty(this.InstallationID))
            {
                this.LastError = new LicenseError(ErrorCodes.RefreshRequestWithoutInstallationCode);
                return false;
            }
            request = new global::com.garravan.Client.WebService.XmlLicenseFileService.GetLicenseFile(this.GetEncryptionKey())
            {
                ProductVersion = this.ProductVersion,
                UseEncryption = this.UseEncryption,
                WebServiceClient = client,
                InstallationID = this.InstallationID
            };
            if (!request.SendRequest())
            {
                this.LastError = request.LastError;
                return false;
            }
            // On success both the new license text and the raw response are kept; the response is
            // readable later through LastWebServiceResponse.
            licenseContent = request.NewProductKey;
            this.LastWebServiceResponseValue = request.RawResponse.InnerXml;
            return true;
        }

        /// <summary>
        /// Parses a refresh response received by some other route. When the parse fails,
        /// licenseContent is not touched.
        /// </summary>
        public virtual bool ProcessLicenseRefreshResponse(string response, ref string licenseContent)
        {
            XmlDocument document = new XmlDocument {
                XmlResolver = null
            };
            try
            {
                document.LoadXml(response);
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.ErrorReadingWebServiceResponse, exception);
                return false;
            }
            return this.ProcessLicenseRefreshResponse((XmlNode) document.DocumentElement, ref licenseContent);
        }

        /// <summary>
        /// Unlike RefreshLicense, this overload does not clear licenseContent first, so a failed
        /// processing leaves the caller's earlier value in place.
        /// </summary>
        public virtual bool ProcessLicenseRefreshResponse(XmlNode response, ref string licenseContent)
        {
            global::com.garravan.Client.WebService.XmlLicenseFileService.GetLicenseFile file = new global::com.garravan.Client.WebService.XmlLicenseFileService.GetLicenseFile(this.GetEncryptionKey());
            file.UseEncryption = this.UseEncryption;
            file.SessionCode = this.CurrentSessionCode;
            if (!file.ProcessResponse(ref response))
            {
                this.LastError = file.LastError;
                return false;
            }
            licenseContent = file.NewProductKey;
            return true;
        }

        /// <summary>
        /// Same as GetActivationRequest but for the request that also returns a license file.
        /// Identifier encoding goes through the ActivateInstallation helper in both cases.
        /// </summary>
        public virtual string GetActivationInstallationLicenseFileRequest(int licenseId, string password)
        {
            string requestXml;
            WebService.XmlActivationService.ActivateInstallationLicenseFile request = new WebService.XmlActivationService.ActivateInstallationLicenseFile(this.GetEncryptionKey());
            if (this.CurrentIdentifiers.Count > 0)
            {
                request.ActivationData = WebService.XmlActivationService.ActivateInstallation.EncodeSystemIdentifiers(this.CurrentIdentifiers);
            }
            request.LicenseID = licenseId;
            request.Password = password;
            request.ProductID = this.ThisProductID;
            request.ProductVersion = this.ProductVersion;
            request.InstallationName = this.InstallationName;
            request.SessionCode = this.CurrentSessionCode;
            request.UseEncryption = this.UseEncryption;
            requestXml = request.Request();
            if (string.IsNullOrEmpty(requestXml))
            {
                this.LastError = request.LastError;
                return "";
            }
            return requestXml;
        }

        /// <summary>
        /// Uses the loaded license's LicenseID, which is 0 when nothing has been loaded.
        /// </summary>
        public virtual bool ActivateInstallationLicenseFile(string password, string endpoint, ref string licenseContent)
        {
            return this.ActivateInstallationLicenseFile(this.LicenseID, password, endpoint, ref licenseContent);
        }

        public virtual bool ActivateInstallationLicenseFile(string password, global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client, ref string licenseContent)
        {
            return this.ActivateInstallationLicenseFile(this.LicenseID, password, client, ref licenseContent);
        }

        /// <summary>
        /// Endpoint problems become WebServiceError and licenseContent is left untouched.
        /// </summary>
        public virtual bool ActivateInstallationLicenseFile(int licenseId, string password, string endpoint, ref string licenseContent)
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService
                {
                    Url = endpoint
                };
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.ActivateInstallationLicenseFile(licenseId, password, client, ref licenseContent);
        }

        /// <summary>
        /// The default client is created outside any try, so an exception from its constructor
        /// reaches the caller.
        /// </summary>
        public virtual bool ActivateInstallationLicenseFile(int licenseId, string password, ref string licenseContent)
        {
            return this.ActivateInstallationLicenseFile(licenseId, password, new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService(), ref licenseContent);
        }

        /// <summary>
        /// Activates this installation and fetches its license text in one call. On success it
        /// stores the installation ID and raw response and returns the text, which is not loaded
        /// here.
        /// </summary>
        public virtual bool ActivateInstallationLicenseFile(int licenseId, string password, global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client, ref string licenseContent)
        {
            global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallationLicenseFile request;
            // Cleared before the request is built, so a failed send leaves an empty string.
            licenseContent = "";
            request = new global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallationLicenseFile(this.GetEncryptionKey())
            {
                SessionCode = this.CurrentSessionCode,
                InstallationName = this.InstallationName,
                ProductVersion = this.ProductVersion,
                Password = password
            };
            if (this.CurrentIdentifiers.Count > 0)
            {
                request.ActivationData = global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallation.EncodeSystemIdentifiers(this.CurrentIdentifiers);
            }
            request.ProductID = this.ThisProductID;
            request.LicenseID = licenseId;
            request.WebServiceClient = client;
            request.UseEncryption = this.UseEncryption;
            if (!request.SendRequest())
            {
                this.LastError = request.LastError;
                return false;
            }
            // The three outputs are set only after SendRequest succeeds, so a failure leaves
            // InstallationIdValue and LastWebServiceResponse as they were.
            this.InstallationIdValue = request.ActiveInstallationID;
            this.LastWebServiceResponseValue = request.RawResponse.InnerXml;
            licenseContent = request.NewProductKey;
            return true;
        }

        /// <summary>
        /// A response that does not parse is reported as ErrorReadingWebServiceResponse, and
        /// licenseContent keeps the caller's value.
        /// </summary>
        public virtual bool ProcessActivateInstallationLicenseFileResponse(string response, ref string licenseContent)
        {
            XmlDocument document = new XmlDocument {
                XmlResolver = null
            };
            try
            {
                document.LoadXml(response);
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.ErrorReadingWebServiceResponse, exception);
                return false;
            }
            return this.ProcessActivateInstallationLicenseFileResponse((XmlNode) document.DocumentElement, ref licenseContent);
        }

        /// <summary>
        /// Clears licenseContent first, then processes with the same session code and encryption
        /// flag used when the request was built. On success it stores the installation ID and
        /// returns the new license text.
        /// </summary>
        public virtual bool ProcessActivateInstallationLicenseFileResponse(XmlNode response, ref string licenseContent)
        {
            global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallationLicenseFile request;
            licenseContent = "";
            request = new global::com.garravan.Client.WebService.XmlActivationService.ActivateInstallationLicenseFile(this.GetEncryptionKey())
            {
                UseEncryption = this.UseEncryption,
                SessionCode = this.CurrentSessionCode
            };
            if (!request.ProcessResponse(ref response))
            {
                this.LastError = request.LastError;
                return false;
            }
            this.InstallationIdValue = request.ActiveInstallationID;
            licenseContent = request.NewProductKey;
            return true;
        }

        /// <summary>
        /// Builds the status request without checking InstallationID, which
        /// CheckInstallationStatus(client) does check before sending.
        /// </summary>
        public virtual string GetCheckInstallationStatusRequest()
        {
            string requestXml;
            WebService.XmlActivationService.CheckInstallationStatus status = new WebService.XmlActivationService.CheckInstallationStatus(this.GetEncryptionKey());
            status.ProductVersion = this.ProductVersion;
            status.InstallationID = this.InstallationID;
            status.UseEncryption = this.UseEncryption;
            status.SessionCode = this.CurrentSessionCode;
            requestXml = status.Request();
            if (string.IsNullOrEmpty(requestXml))
            {
                this.LastError = status.LastError;
                return "";
            }
            return requestXml;
        }

        /// <summary>
        /// Uses the client's default Url. Creation errors become WebServiceError.
        /// </summary>
        public virtual bool CheckInstallationStatus()
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService();
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.CheckInstallationStatus(client);
        }

        /// <summary>
        /// Same as the parameterless overload with the given endpoint set as the client's Url.
        /// </summary>
        public virtual bool CheckInstallationStatus(string endpoint)
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService
                {
                    Url = endpoint
                };
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.CheckInstallationStatus(client);
        }

        /// <summary>
        /// Returns only success or failure. The service's reply stays available as raw XML through
        /// LastWebServiceResponse.
        /// </summary>
        public virtual bool CheckInstallationStatus(global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client)
        {
            global::com.garravan.Client.WebService.XmlActivationService.CheckInstallationStatus request;
            // RefreshRequestWithoutInstallationCode is reported here too, so callers see the same
            // code for a missing installation ID across refresh, status, deactivate and counter
            // calls.
            if (string.IsNullOrEmpty(this.InstallationID))
            {
                this.LastError = new LicenseError(ErrorCodes.RefreshRequestWithoutInstallationCode);
                return false;
            }
            request = new global::com.garravan.Client.WebService.XmlActivationService.CheckInstallationStatus(this.GetEncryptionKey())
            {
                ProductVersion = this.ProductVersion,
                InstallationID = this.InstallationID,
                UseEncryption = this.UseEncryption,
                WebServiceClient = client
            };
            if (!request.SendRequest())
            {
                this.LastError = request.LastError;
                return false;
            }
            this.LastWebServiceResponseValue = request.RawResponse.InnerXml;
            return true;
        }

        /// <summary>
        /// Parses a status response received by some other route, with external resolution turned
        /// off, and reports malformed XML through LastError.
        /// </summary>
        public virtual bool ProcessCheckInstallationStatusResponse(string response)
        {
            XmlDocument document = new XmlDocument {
                XmlResolver = null
            };
            try
            {
                document.LoadXml(response);
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.ErrorReadingWebServiceResponse, exception);
                return false;
            }
            return this.ProcessCheckInstallationStatusResponse(document.DocumentElement);
        }

        /// <summary>
        /// Only the result of processing is reported. Nothing from the response is stored on the
        /// license.
        /// </summary>
        public virtual bool ProcessCheckInstallationStatusResponse(XmlNode response)
        {
            global::com.garravan.Client.WebService.XmlActivationService.CheckInstallationStatus status = new global::com.garravan.Client.WebService.XmlActivationService.CheckInstallationStatus(this.GetEncryptionKey());
            status.UseEncryption = this.UseEncryption;
            status.SessionCode = this.CurrentSessionCode;
            if (!status.ProcessResponse(ref response))
            {
                this.LastError = status.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the deactivation request with the current session code and installation ID,
        /// without checking that the ID is non-empty.
        /// </summary>
        public virtual string GetDeactivateInstallationRequest()
        {
            string requestXml;
            WebService.XmlActivationService.DeactivateInstallation installation = new WebService.XmlActivationService.DeactivateInstallation(this.GetEncryptionKey());
            installation.SessionCode = this.CurrentSessionCode;
            installation.UseEncryption = this.UseEncryption;
            installation.InstallationID = this.InstallationID;
            requestXml = installation.Request();
            if (string.IsNullOrEmpty(requestXml))
            {
                this.LastError = installation.LastError;
                return "";
            }
            return requestXml;
        }

        /// <summary>
        /// Uses the client's default Url. Creation errors become WebServiceError.
        /// </summary>
        public virtual bool DeactivateInstallation()
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService();
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.DeactivateInstallation(client);
        }

        public virtual bool DeactivateInstallation(string endpoint)
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService
                {
                    Url = endpoint
                };
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.DeactivateInstallation(client);
        }

        /// <summary>
        /// InstallationIdValue keeps its value after a successful deactivation; nothing in this
        /// class clears it.
        /// </summary>
        public virtual bool DeactivateInstallation(global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client)
        {
            global::com.garravan.Client.WebService.XmlActivationService.DeactivateInstallation request;
            // The installation ID is checked before the request object is built, so no request is
            // created without it.
            if (string.IsNullOrEmpty(this.InstallationID))
            {
                this.LastError = new LicenseError(ErrorCodes.RefreshRequestWithoutInstallationCode);
                return false;
            }
            request = new global::com.garravan.Client.WebService.XmlActivationService.DeactivateInstallation(this.GetEncryptionKey())
            {
                UseEncryption = this.UseEncryption,
                WebServiceClient = client,
                InstallationID = this.InstallationID
            };
            if (!request.SendRequest())
            {
                this.LastError = request.LastError;
                return false;
            }
            this.LastWebServiceResponseValue = request.RawResponse.InnerXml;
            return true;
        }

        /// <summary>
        /// Malformed XML becomes ErrorReadingWebServiceResponse before any processor is created.
        /// </summary>
        public virtual bool ProcessDeactivateInstallationResponse(string response)
        {
            XmlDocument document = new XmlDocument {
                XmlResolver = null
            };
            try
            {
                document.LoadXml(response);
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.ErrorReadingWebServiceResponse, exception);
                return false;
            }
            return this.ProcessDeactivateInstallationResponse(document.DocumentElement);
        }

        /// <summary>
        /// As with the other processors, the session code and encryption flag must match those used
        /// when the request was built.
        /// </summary>
        public virtual bool ProcessDeactivateInstallationResponse(XmlNode response)
        {
            global::com.garravan.Client.WebService.XmlActivationService.DeactivateInstallation installation = new global::com.garravan.Client.WebService.XmlActivationService.DeactivateInstallation(this.GetEncryptionKey());
            installation.UseEncryption = this.UseEncryption;
            installation.SessionCode = this.CurrentSessionCode;
            if (!installation.ProcessResponse(ref response))
            {
                this.LastError = installation.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// decrementAmount is passed through unchecked, so zero or negative values reach the
        /// builder unchanged. LicenseCounter is not changed locally by building or sending this
        /// request.
        /// </summary>
        public virtual string GetDecrementLicenseCounterRequest(int decrementAmount)
        {
            string requestXml;
            WebService.XmlActivationService.DecrementLicenseCounter counter = new WebService.XmlActivationService.DecrementLicenseCounter(this.GetEncryptionKey());
            counter.SessionCode = this.CurrentSessionCode;
            counter.DecrementAmount = decrementAmount;
            counter.UseEncryption = this.UseEncryption;
            counter.InstallationID = this.InstallationID;
            requestXml = counter.Request();
            if (string.IsNullOrEmpty(requestXml))
            {
                this.LastError = counter.LastError;
                return "";
            }
            return requestXml;
        }

        /// <summary>
        /// Uses the client's default Url. Creation errors become WebServiceError.
        /// </summary>
        public virtual bool DecrementLicenseCounter(int decrementAmount)
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService();
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.DecrementLicenseCounter(client, decrementAmount);
        }

        public virtual bool DecrementLicenseCounter(string endpoint, int decrementAmount)
        {
            global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client;
            try
            {
                client = new global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService
                {
                    Url = endpoint
                };
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.WebServiceError, exception);
                return false;
            }
            return this.DecrementLicenseCounter(client, decrementAmount);
        }

        /// <summary>
        /// Requires a non-empty InstallationID. On success only the raw response is stored; the
        /// local LicenseCounter still holds the loaded value until a refreshed license is loaded.
        /// </summary>
        public virtual bool DecrementLicenseCounter(global::com.garravan.Client.WebService.XmlActivationService.XmlActivationService client, int decrementAmount)
        {
            global::com.garravan.Client.WebService.XmlActivationService.DecrementLicenseCounter request;
            if (string.IsNullOrEmpty(this.InstallationID))
            {
                this.LastError = new LicenseError(ErrorCodes.RefreshRequestWithoutInstallationCode);
                return false;
            }
            request = new global::com.garravan.Client.WebService.XmlActivationService.DecrementLicenseCounter(this.GetEncryptionKey())
            {
                InstallationID = this.InstallationID,
                UseEncryption = this.UseEncryption,
                DecrementAmount = decrementAmount,
                WebServiceClient = client
            };
            if (!request.SendRequest())
            {
                this.LastError = request.LastError;
                return false;
            }
            this.LastWebServiceResponseValue = request.RawResponse.InnerXml;
            return true;
        }

        /// <summary>
        /// Parses a counter response received by some other route, with external resolution turned
        /// off.
        /// </summary>
        public virtual bool ProcessDecrementLicenseCounterResponse(string response)
        {
            XmlDocument document = new XmlDocument {
                XmlResolver = null
            };
            try
            {
                document.LoadXml(response);
            }
            catch (Exception exception)
            {
                this.LastError = new LicenseError(ErrorCodes.ErrorReadingWebServiceResponse, exception);
                return false;
            }
            return this.ProcessDecrementLicenseCounterResponse(document.DocumentElement);
        }

        /// <summary>
        /// Reports only whether the processor accepted the response. No counter value is stored on
        /// the license.
        /// </summary>
        public virtual bool ProcessDecrementLicenseCounterResponse(XmlNode response)
        {
            global::com.garravan.Client.WebService.XmlActivationService.DecrementLicenseCounter counter = new global::com.garravan.Client.WebService.XmlActivationService.DecrementLicenseCounter(this.GetEncryptionKey());
            counter.UseEncryption = this.UseEncryption;
            counter.SessionCode = this.CurrentSessionCode;
            if (!counter.ProcessResponse(ref response))
            {
                this.LastError = counter.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the live list, so a caller's changes affect NumberOfMatchingIdentifiers until
        /// the next load clears and refills it.
        /// </summary>
        public List<SystemIdentifier> AuthorizedIdentifiers
        {
            get
            {
                return this.AuthorizedIdentifierList;
            }
        }

        /// <summary>
        /// Returns the live list that InitializeCurrentIdentifiers appends to and that activation
        /// requests encode.
        /// </summary>
        public List<SystemIdentifier> CurrentIdentifiers
        {
            get
            {
                return this.CurrentIdentifierList;
            }
        }

        /// <summary>
        /// Counts the authorized identifiers that equal at least one current identifier, using
        /// SystemIdentifier.Equals. For example, authorized [A, B, C] with current [A, A, C, D]
        /// gives 2. Duplicates among the authorized ones count each time: authorized [A, A] with
        /// current [A] gives 2.
        /// </summary>
        public int NumberOfMatchingIdentifiers
        {
            get
            {
                int num = 0;

                using (List<SystemIdentifier>.Enumerator enumerator = this.AuthorizedIdentifiers.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SystemIdentifier i = enumerator.Current;
                        using (List<SystemIdentifier>.Enumerator enumerator2 = this.CurrentIdentifiers.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                SystemIdentifier j = enumerator2.Current;
                                // The break stops at the first match, so each authorized entry
                                // adds at most 1 no matter how many current entries equal it.
                                if (i.Equals(j))
                                {
                                    num += 1;
                                    break;
                                }
                            }
                        }
                    }
                }
                return num;
            }
        }

        /// <summary>
        /// Adds to the shared list passed to the constructor. CurrentIdentifiers does not change
        /// until InitializeCurrentIdentifiers runs again.
        /// </summary>
        public void AddIdentifierAlgorithm(SystemIdentifierAlgorithm algorithm)
        {
            this.IdentifierAlgorithms.Add(algorithm);
        }

        /// <summary>
        /// Appends without clearing, so a second call adds the identifiers of every algorithm
        /// again, including those already collected. Identifiers keep algorithm order, then the
        /// order in which each algorithm returned them.
        /// </summary>
        public void InitializeCurrentIdentifiers()
        {
            using (List<SystemIdentifierAlgorithm>.Enumerator enumerator = this.IdentifierAlgorithms.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // Each algorithm is asked for its identifiers at call time. An algorithm that
                    // returns an empty list adds nothing.
                    using (List<SystemIdentifier>.Enumerator enumerator2 = enumerator.Current.GetIdentifiers().GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            SystemIdentifier identity = enumerator2.Current;
                            this.CurrentIdentifiers.Add(identity);
                        }
                    }
                }
            }
        }
    }
}
