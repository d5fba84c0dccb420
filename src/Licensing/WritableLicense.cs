using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Xml;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Encryption;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Represents a license that can be used to manage file-based license aliases.
    /// </summary>
    public abstract class WritableLicense : License
    {
        #region Variables

        private List<LicenseAlias> aliases = new List<LicenseAlias>();
        private DateTime lastUpdated = DateTime.MinValue;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the WritableLicense class from the specified license file or secure string.
        /// </summary>
        /// <remarks>
        /// <para>This constructor may be used to create a WritableLicense instance from a license file or secure string.  
        /// The <see cref="License.Load(String)">Load</see> method should then be called to load the license data.</para>
        /// </remarks>
        /// <param name="encryptionKey">The license encryption key</param>
        /// <param name="useEncryptedFile">Whether to use an encrypted license file</param>
        /// <param name="useWebServiceEncryption">Whether to use a secure string that can be used for web service 
        /// operations</param>
        /// <param name="productId">The product ID</param>
        /// <param name="productVersion">The product version</param>
        /// <param name="identifierAlgorithms">The list of algorithm instances that should be used to generate system 
        /// identifiers</param>
        public WritableLicense(AuthorEncryptionKey encryptionKey, bool useEncryptedFile, bool useWebServiceEncryption, 
            int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms) : 
            base(encryptionKey, useEncryptedFile, useWebServiceEncryption, productId, productVersion, identifierAlgorithms) { }

        #endregion

        #region Properties

        /// <summary>
        /// Retrieves the date and time the license was last updated, in UTC format.
        /// </summary>
        public DateTime LastUpdated
        {
            get { return lastUpdated; }
        }

        /// <summary>
        /// Retrieves the list of aliases of the license.
        /// </summary>
        public List<LicenseAlias> Aliases
        {
            get { return aliases; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the base license instance.
        /// </summary>
        /// <param name="xml">The base license xml</param>
        /// <returns>Whether the initialization was successful</returns>
        protected override bool initializeFromXml(XmlDocument xml)
        {
            bool success = false;

            try
            {
                TokenHelper.GetDateTimeNode(xml, StringResources.LookupString(666), ref lastUpdated);
                success = base.initializeFromXml(xml);
                Author.dataSet = true;
                Customer.dataSet = true;
                Distributor.dataSet = true;
                Product.dataSet = true;
                ProductOption.dataSet = true;
            }
            catch (Exception e)
            {
                LastError = new LicenseError(LookupTables.GetInt(1133), e);
                return false;
            }

            return success;
        }

        /// <summary>
        /// Initializes the license from the data found in the specified license file or string and validates the license.
        /// </summary>
        /// <param name="data">The license file path or string</param>
        /// <returns>True if the license data is valid; False if the license data is invalid.  An error can 
        /// be retrieved from the <see cref="License.LastError">LastError</see> property.</returns>
        public override bool Load(string data)
        {
            IsXmlLoaded = false;
            IsSignatureValid = false;

            if (LookupTables.GetInt(1105) == ErrorCodes.GetNumber(LastError) ||
                LookupTables.GetInt(1106) == ErrorCodes.GetNumber(LastError))
                return false;

            // Create a new XML decryption class
            XmlRsaDecryption xmlDec = new XmlRsaDecryption(GetEncryptionKey(), data);

            if (!UseEncryptedFile)
                xmlDec.EncryptionOptions = XmlRsaEncryptionOptions.None;

            xmlDec.VerifyWithBothKeys = true;

            // Try and decrypt the license
            if (xmlDec.HasError)
            {
                if ((int)KeyValueReader.ReadValue(KeyConverter.Convert(xmlDec.EncryptionKey)) == LookupTables.GetInt(2) &&
                    (int)xmlDec.FormatVersion != LookupTables.GetInt(3) &&
                    xmlDec.Document.SelectSingleNode(StringResources.LookupString(738)) == null)
                    LastError = new LicenseError(LookupTables.GetInt(1139));
                else
                    LastError = xmlDec.LastError;

                return false;
            }

            LicenseXmlDocument = xmlDec.Document;
            IsXmlLoaded = true;
            IsSignatureValid = true;

            return initializeFromXml(LicenseXmlDocument);
        }

        #endregion

        #region Response Validation

        /// <summary>
        /// Retrieves a value that indicates whether the XML file returned by the web service when successfully activating 
        /// an installation is valid
        /// </summary>
        /// <param name="response">The XML response returned by the web service</param>
        /// <param name="licenseContent">The contents of the file returned by a call to <see cref="LicenseService.ActivateInstallationLicenseFile">ActivateInstallationLicenseFile</see> 
        /// on this instance if successful</param>
        /// <returns>True if the XML is valid; otherwise False</returns>
        public override bool ProcessActivateInstallationLicenseFileResponse(XmlNode response, ref string licenseContent)
        {
            if (!base.ProcessActivateInstallationLicenseFileResponse(response, ref licenseContent)) 
                return false;

            try
            {
                if (!base.Load(licenseContent))
                {
                    LastError = new LicenseError(LookupTables.GetInt(10));
                    return false;
                }

                lastUpdated = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(LookupTables.GetInt(10), ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieves a value that indicates whether the XML file returned by the web service when successfully retrieving 
        /// a license update is valid
        /// </summary>
        /// <param name="response">The XML response returned by the web service</param>
        /// <param name="licenseContent">The contents of the file returned by a call to <see cref="LicenseService.ProcessLicenseRefresh">ProcessLicenseRefresh</see> 
        /// on this instance if successful</param>
        /// <returns>True if the XML is valid; otherwise False</returns>
        public override bool ProcessLicenseRefreshResponse(XmlNode response, ref string licenseContent)
        {
            if (!base.ProcessLicenseRefreshResponse(response, ref licenseContent))
                return false;

            try
            {
                if (!base.Load(licenseContent))
                {
                    LastError = new LicenseError(LookupTables.GetInt(10));
                    return false;
                }

                lastUpdated = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(LookupTables.GetInt(10), ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieves a value that indicates whether the XML file returned by the web service when deactivating an 
        /// installation is present and valid
        /// </summary>
        /// <param name="response">The XML response returned by the web service</param>
        /// <returns>True if the XML is valid; otherwise False</returns>
        public override bool ProcessDeactivateInstallationResponse(XmlNode response)
        {
            bool success = base.ProcessDeactivateInstallationResponse(response);

            // If successful, clear the installation id and modify the start and end dates.
            if (success)
            {
                InstallationID = "";
                this.EffectiveStartDate = DateTime.Now.AddDays(LookupTables.GetDouble(280)).Date;
                this.EffectiveEndDate = DateTime.Now.AddDays(LookupTables.GetDouble(280)).Date;
            }

            return success;
        }

        #endregion

        #region Generate License

        /// <summary>
        /// Generates a writable license file.
        /// </summary>
        /// <param name="lfContent">[OUT] The resulting writable license file content</param>
        /// <returns>True if the method is successful; False if it is unsuccessful; the error may be retrieved from
        /// the <see cref="License.LastError">LastError</see> property.</returns>
        public virtual bool GetWritableLicenseFile(ref string lfContent)
        {
            if (LookupTables.GetInt(1105) == ErrorCodes.GetNumber(LastError) ||
                LookupTables.GetInt(1106) == ErrorCodes.GetNumber(LastError) ||
                LookupTables.GetInt(15) == ErrorCodes.GetNumber(LastError))
                return false;

            XmlDocument licenseXml;
            XmlRsaEncryption xmlEnc;

            if (!GetEncryptionKey().IsValid)
            {
                LastError = new LicenseError(LookupTables.GetInt(15));
                return false;
            }

            try
            {
                licenseXml = ToXml();
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(LookupTables.GetInt(10), ex);
                return false;
            }

            // Create xml encryption class
            xmlEnc = new XmlRsaEncryption(GetEncryptionKey(), licenseXml);

            if (UseEncryptedFile)
                xmlEnc.EncryptionOptions = XmlRsaEncryptionOptions.Encrypt;
            else
                xmlEnc.EncryptionOptions = XmlRsaEncryptionOptions.None;

            xmlEnc.SignatureOptions = XmlRsaSignatureOptions.Sign;

            if (xmlEnc.HasError)
            {
                LastError = xmlEnc.LastError;
                return false;
            }

            lfContent = xmlEnc.EncryptedXML;
            return true;
        }

        #endregion

        #region Aliases

        /// <summary>
        /// Adds an alias to the license.
        /// </summary>
        /// <param name="alias">The license alias to add</param>
        public void AddAlias(LicenseAlias alias)
        {
            aliases.Add(alias);
        }

        /// <summary>
        /// Used to write all license file aliases back to their respective locations.
        /// </summary>
        /// <param name="filesToWrite">[OUT] The number of files that should have been written based on the state of
        /// the license</param>
        /// <param name="filesWritten">[OUT] The number of files that were actually written</param>
        /// <returns>True if all aliases are written; otherwise False.  An error can be retrieved from the 
        /// <see cref="License.LastError">LastError</see> property.</returns>
        public virtual bool WriteAliases(out int filesToWrite, out int filesWritten)
        {
            return WriteAliases(out filesToWrite, out filesWritten, false);
        }

        /// <summary>
        /// Used to write all license file aliases back to their respective locations.
        /// </summary>
        /// <param name="filesToWrite">[OUT] The number of files that should have been written based on the state of
        /// the license</param>
        /// <param name="filesWritten">[OUT] The number of files that were actually written</param>
        /// <param name="forceUpdate">True to write the license file aliases regardless of their dates; 
        /// False to stop when an alias has a date later than the current time</param>
        /// <returns>True if all aliases are written; otherwise False.  An error can be retrieved from the 
        /// <see cref="License.LastError">LastError</see> property.</returns>
        public virtual bool WriteAliases(out int filesToWrite, out int filesWritten, bool forceUpdate)
        {
            filesWritten = 0;
            filesToWrite = aliases.Count;

            if(filesToWrite == 0)
				return true;

            string content = "";
            if (!GetWritableLicenseFile(ref content))
				return false;

            foreach (LicenseAlias alias in Aliases)
            {
                if (!forceUpdate && alias.LastUpdated > DateTime.UtcNow)
                {
                    LastError = new LicenseError(LookupTables.GetInt(1141));
                    break;
                }

                if (alias.WriteAlias(content))
                    filesWritten++;
                else
                    LastError = alias.LastError;
            }

            return filesWritten == filesToWrite;
        }

        /// <summary>
        /// Checks the validity of all aliases.
        /// </summary>
        /// <param name="numToValidate">[OUT] The number of aliases that should be valid</param>
        /// <param name="numValid">[OUT] The number of aliases that are valid</param>
        /// <returns>True if all aliases are valid; otherwise False.  An error can be retrieved from the 
        /// <see cref="License.LastError">LastError</see> property.</returns>
        public bool CheckAliases(out int numToValidate, out int numValid)
        {
            numToValidate = aliases.Count;
            numValid = 0;

            if(numToValidate == 0)
				return true;

            foreach (LicenseAlias alias in Aliases)
            {
                if (alias.CheckAlias())
                    numValid++;
                else
                    LastError = alias.LastError;
            }

            return numValid == numToValidate;
        }

        /// <summary>
        /// Deletes all aliases.
        /// </summary>
        /// <returns>True if all aliases are deleted; otherwise False.  An error can be retrieved from the 
        /// <see cref="License.LastError">LastError</see> property.</returns>
        public bool DeleteAliases()
        {
            try
            {
                foreach (LicenseAlias alias in Aliases)
                {
                    // Delete the file.
                    if (alias.DeleteAlias())
                        continue;

                    LastError = alias.LastError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(LookupTables.GetInt(1142), ex);
                return false;
            }

            return true;
        }

        #endregion

        #region File-Based Aliases

        /// <summary>
        /// Saves the license to disk at the specified path.
        /// </summary>
        /// <param name="path">The path to create or overwrite the file</param>
        /// <returns>True if the file is successfully created; otherwise false.  The error may be retrieved through a call
        /// to <see cref="License.LastError">LastError</see>.</returns>
        public bool WriteLicenseFile(string path)
        {
            // Refuse to write when the last update lies in the future.
            if (LastUpdated > DateTime.UtcNow)
            {
                LastError = new LicenseError(LookupTables.GetInt(1141));
                return false;
            }

            string content = "";
            if (!GetWritableLicenseFile(ref content))
                return false;

            return base.WriteLicenseFile(path, content);
        }

        /// <summary>
        /// Saves the alias to disk at the specified path.  The resulting file can be added to the file system
        /// to alias the license.
        /// </summary>
        /// <param name="alias">The alias to save to disk</param>
        /// <param name="path">The path to create or overwrite the file</param>
        /// <returns>True if the file is successfully created; otherwise false.  The error may be retrieved through a call
        /// to <see cref="License.LastError">LastError</see>.</returns>
        public bool WriteAliasToLicenseFile(LicenseAlias alias, string path)
        {
            try
            {
                File.WriteAllText(path, alias.Contents);

                try
                {
                    FileHider.Hide(path);
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(LookupTables.GetInt(1143), ex);
                return false;
            }

            return true;
        }

        #endregion

        #region License Properties

        /// <summary>
        /// Retrieves or assigns a numerical ID assigned to the license.
        /// </summary>
        public override int LicenseID
        {
            get { return LicenseIdValue; }
            set { LicenseIdValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the password used to logon to the system when activating an installation.
        /// </summary>
        public override string ActivationPassword
        {
            get { return ActivationPasswordValue; }
            set { ActivationPasswordValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the quantity of this product license instance as ordered by the customer.
        /// </summary>
        public override int QuantityOrdered
        {
            get { return QuantityOrderedValue; }
            set { QuantityOrderedValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns an ID assigned to the activation installation.
        /// </summary>
        public override string InstallationID
        {
            get { return InstallationIdValue; }
            set { InstallationIdValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the date and time the package was signed in UTC format by the author.
        /// </summary>
        public override DateTime SignatureDate
        {
            get { return SignatureDateValue; }
            set { SignatureDateValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the date the product license becomes effective, in UTC format.
        /// </summary>
        public override DateTime EffectiveStartDate
        {
            get { return EffectiveStartDateValue; }
            set { EffectiveStartDateValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the date the product license expires, in UTC format.
        /// </summary>
        public override DateTime EffectiveEndDate
        {
            get { return EffectiveEndDateValue; }
            set { EffectiveEndDateValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the first of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString1
        {
            get { return UserDefinedString1Value; }
            set { UserDefinedString1Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the second of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString2
        {
            get { return UserDefinedString2Value; }
            set { UserDefinedString2Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the third of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString3
        {
            get { return UserDefinedString3Value; }
            set { UserDefinedString3Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fourth of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString4
        {
            get { return UserDefinedString4Value; }
            set { UserDefinedString4Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fifth of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString5
        {
            get { return UserDefinedString5Value; }
            set { UserDefinedString5Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the sixth of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString6
        {
            get { return UserDefinedString6Value; }
            set { UserDefinedString6Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the seventh of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString7
        {
            get { return UserDefinedString7Value; }
            set { UserDefinedString7Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the eighth of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString8
        {
            get { return UserDefinedString8Value; }
            set { UserDefinedString8Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the ninth of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString9
        {
            get { return UserDefinedString9Value; }
            set { UserDefinedString9Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the tenth of ten string
        /// data fields available.
        /// </summary>
        public override string UserDefinedString10
        {
            get { return UserDefinedString10Value; }
            set { UserDefinedString10Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the first of five date
        /// data fields available.
        /// </summary>
        public override DateTime UserDefinedDate1
        {
            get { return UserDefinedDate1Value; }
            set { UserDefinedDate1Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the second of five date
        /// data fields available.
        /// </summary>
        public override DateTime UserDefinedDate2
        {
            get { return UserDefinedDate2Value; }
            set { UserDefinedDate2Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the third of five date
        /// data fields available.
        /// </summary>
        public override DateTime UserDefinedDate3
        {
            get { return UserDefinedDate3Value; }
            set { UserDefinedDate3Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fourth of five date
        /// data fields available.
        /// </summary>
        public override DateTime UserDefinedDate4
        {
            get { return UserDefinedDate4Value; }
            set { UserDefinedDate4Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fifth of five date
        /// data fields available.
        /// </summary>
        public override DateTime UserDefinedDate5
        {
            get { return UserDefinedDate5Value; }
            set { UserDefinedDate5Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the first of five 
        /// numerical data fields available.
        /// </summary>
        public override int UserDefinedNumber1
        {
            get { return UserDefinedNumber1Value; }
            set { UserDefinedNumber1Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the second of five 
        /// numerical data fields available.
        /// </summary>
        public override int UserDefinedNumber2
        {
            get { return UserDefinedNumber2Value; }
            set { UserDefinedNumber2Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the third of five 
        /// numerical data fields available.
        /// </summary>
        public override int UserDefinedNumber3
        {
            get { return UserDefinedNumber3Value; }
            set { UserDefinedNumber3Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fourth of five 
        /// numerical data fields available.
        /// </summary>
        public override int UserDefinedNumber4
        {
            get { return UserDefinedNumber4Value; }
            set { UserDefinedNumber4Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fifth of five 
        /// numerical data fields available.
        /// </summary>
        public override int UserDefinedNumber5
        {
            get { return UserDefinedNumber5Value; }
            set { UserDefinedNumber5Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the first of five 
        /// floating point numerical data fields available.
        /// </summary>
        public override decimal UserDefinedFloat1
        {
            get { return UserDefinedFloat1Value; }
            set { UserDefinedFloat1Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the second of five 
        /// floating point numerical data fields available.
        /// </summary>
        public override decimal UserDefinedFloat2
        {
            get { return UserDefinedFloat2Value; }
            set { UserDefinedFloat2Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the third of five 
        /// floating point numerical data fields available.
        /// </summary>
        public override decimal UserDefinedFloat3
        {
            get { return UserDefinedFloat3Value; }
            set { UserDefinedFloat3Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fourth of five 
        /// floating point numerical data fields available.
        /// </summary>
        public override decimal UserDefinedFloat4
        {
            get { return UserDefinedFloat4Value; }
            set { UserDefinedFloat4Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns user defined data in the license or license entitlement, using the fifth of five 
        /// floating point numerical data fields available.
        /// </summary>
        public override decimal UserDefinedFloat5
        {
            get { return UserDefinedFloat5Value; }
            set { UserDefinedFloat5Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns the latest version of the product for the customer when checking for product updates.
        /// </summary>
        public override string LatestVersion
        {
            get { return LatestVersionValue; }
            set { LatestVersionValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the current version of the product for the customer when checking for product updates.
        /// </summary>
        public override string CurrentVersion
        {
            get { return CurrentVersionValue; }
            set { CurrentVersionValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the trigger code of the license.
        /// </summary>
        public override int TriggerCode
        {
            get { return TriggerCodeValue; }
            set { TriggerCodeValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the fixed value of the trigger code.
        /// </summary>
        public override int TriggerCodeFixedValue
        {
            get { return TriggerCodeFixedValueValue; }
            set { TriggerCodeFixedValueValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns a data field used to create custom licenses
        /// </summary>
        public override string LicenseCustomData
        {
            get { return LicenseCustomDataValue; }
            set { LicenseCustomDataValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the license counter
        /// </summary>
        public override int LicenseCounter
        {
            get { return LicenseCounterValue; }
            set { LicenseCounterValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the email address of the licensee (person the license was ordered for)
        /// </summary>
        public override string LicenseeEmail
        {
            get { return LicenseeEmailValue; }
            set { LicenseeEmailValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the name of the licensee (person the license was ordered for)
        /// </summary>
        public override string LicenseeName
        {
            get { return LicenseeNameValue; }
            set { LicenseeNameValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the license update section of the license
        /// </summary>
        public override string LicenseUpdate
        {
            get { return LicenseUpdateValue; }
            set { LicenseUpdateValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the serial number of the license
        /// </summary>
        public override string SerialNumber
        {
            get { return SerialNumberValue; }
            set { SerialNumberValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the first additional external reference
        /// </summary>
        public override string ExternalReference1
        {
            get { return ExternalReference1Value; }
            set { ExternalReference1Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns the first external reference source
        /// </summary>
        public override string ExternalReference1Source
        {
            get { return ExternalReference1SourceValue; }
            set { ExternalReference1SourceValue = value; }
        }

        /// <summary>
        /// Retrieves or assigns the second additional external reference
        /// </summary>
        public override string ExternalReference2
        {
            get { return ExternalReference2Value; }
            set { ExternalReference2Value = value; }
        }

        /// <summary>
        /// Retrieves or assigns the second external reference source
        /// </summary>
        public override string ExternalReference2Source
        {
            get { return ExternalReference2SourceValue; }
            set { ExternalReference2SourceValue = value; }
        }

        /// <summary>
        /// Converts the License instance to XML format.
        /// </summary>
        /// <returns>An XML data structure containing any license information</returns>
        public override XmlDocument ToXml()
        {
            XmlDocument xmlDoc = base.ToXml();
            XmlElement root = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode(StringResources.LookupString(706));

            if (CurrentIdentifiers.Count > 0)
            {
                XmlUtil.AppendNewChild(ref xmlDoc, ref root, StringResources.LookupString(822), DateTime.UtcNow);
                XmlUtil.AppendNewChild(ref xmlDoc, ref root, SystemIdentifier.GenerateActivationDataXml(CurrentIdentifiers));
            }

            return xmlDoc;
        }

        #endregion
    }
}
