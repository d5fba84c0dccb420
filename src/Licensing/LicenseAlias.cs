using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Represents an alias for a License that is saved to file system or Windows Registry only
    /// (self-contained or image aliases not included). If this alias refers to the Windows Registry,
    /// make sure to keep close track of the <see cref="Type"/> of alias being used.
    /// </summary>
    public abstract class LicenseAlias
    {
        string m_location = string.Empty;
        LocationType m_locationType = LocationType.Unknown;

        AuthorEncryptionKey m_authorEncryptionKey = null;
        bool m_useEncryption = true;
        DateTime m_lastUpdated = DateTime.MinValue;
        string m_contents;

        /// <summary>
        /// Last error that occurred during operation.
        /// </summary>
        protected LicenseError m_lastError;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">String that specifies the location for this alias.
        /// This location can either be a local file path or Windows Registry path.</param>
        /// <param name="type">LocationType of the alias. For the Windows Registry, this argument will
        /// specifiy the RegistryHive (e.g. <b>"HKCU/MyLicenseLocation"</b> or
        /// <b>"HKLM/MyLicenseLocation"</b>).
        /// The name of the Value is specified in the properties section.</param>
        /// <param name="encryptionKey">Author encryption key used to encrypt the license.</param>
        /// <param name="useEncryption">Specifies whether
        /// the alias was encrypted with AES encryption.<br/>
        /// AES encryption is now enabled by default.
        /// Leave this value as true unless the alias is not using encryption,
        /// and probably is in such a way as to allow manual modification of the license
        /// values, such as an XML file.</param>
        public LicenseAlias(string location, LocationType type, AuthorEncryptionKey encryptionKey,
                                    bool useEncryption)
        {
            this.m_location = location;
            this.m_locationType = type;
            this.m_useEncryption = useEncryption;

            this.m_lastError = new LicenseError();
            
            if(encryptionKey.LastError.LicenseErrorEnum != LicenseErrorEnum.None &&
                encryptionKey.LastError.LicenseErrorEnum != LicenseErrorEnum.MissingPrivateKey)
            {
                this.m_lastError = encryptionKey.LastError;
                return;
            }

            this.m_authorEncryptionKey = encryptionKey;
        }

        /// <summary>
        /// Location of this alias.
        /// </summary>
        public string Location
        {
            get { return this.m_location; }
        }

        /// <summary>
        /// LocationType of this alias.
        /// </summary>
        public LocationType Type
        {
            get { return this.m_locationType; }
        }

        /// <summary>
        /// Returns any error that occurred while performing any operation.
        /// </summary>
        public LicenseError LastError
        {
            get { return this.m_lastError; }
        }

        /// <summary>
        /// Returns the <see cref="DateTime"/> this license was last updated.
        /// </summary>
        public DateTime LastUpdated
        {
            get { return this.m_lastUpdated; }
        }

        /// <summary>
        /// Returns the contents of this alias.
        /// </summary>
        public string Contents
        {
            get { return this.m_contents; }
        }

        /// <summary>
        /// Checks the validity of the specified alias contents and ensures that
        /// there are no missing or corrupt file pieces.
        /// </summary>
        /// <param name="alias">Alias string.</param>
        /// <returns>True if alias is valid, otherwise false.
        /// To access errors causing a license alias to fail loading, call <see cref="LastError"/>.</returns>
        protected virtual bool CheckAlias(string alias)
        {
            this.m_contents = alias;

            XmlDocument myDoc;

            switch(this.m_lastError.LicenseErrorEnum)
            {
                case LicenseErrorEnum.NoFile:
                case LicenseErrorEnum.CheckSumFailed:
                case LicenseErrorEnum.MissingCrtAndPubKey:
                    return false;
            }

            try
            {
                // Use a non-validating parser
                myDoc = new XmlDocument();
                myDoc.XmlResolver = null;
                myDoc.LoadXml(alias);
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);

                // No need to continue processing a malformed XML license
                return false;
            }

            // Verify the contents of the signed document
            try
            {
                XmlRsaDecryption dec = new XmlRsaDecryption(this.m_authorEncryptionKey, alias);

                if(!this.m_useEncryption)
                    dec.EncryptionOptions = XmlRsaEncryptionOptions.ConvertOnly;

                dec.VerifyWithBothKeys = true;

                if(!dec.CheckSignature())
                {
                    if(dec.CryptoAlgorithmType == XmlRsaEncryptionAlgorithmType.Aes && dec.AesValidationMode != XmlRsaAesValidationMode.None)
                    {
                        if(dec.EncryptedData.OuterXml.Contains("<CipherIV>"))
                            this.m_lastError = new LicenseError(LicenseErrorEnum.LicenseTamperedWith);
                        else
                            this.m_lastError = dec.LastError;
                    }
                    else
                        this.m_lastError = dec.LastError;

                    return false;
                }

                myDoc = dec.OriginalDocument;

            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.CrcLoadFailed, ex);
                return false;
            }

            // Make sure the required alias dates are present for verification
            TokenHelper.GetDateTimeNode(myDoc, StringResources.LookupString(666), ref this.m_lastUpdated);

            if(this.m_lastUpdated == DateTime.MinValue)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.MissingLastUpdated,
                    new Exception("DateTime missing from XrmLicense"));

                return false;
            }

            if(this.m_lastUpdated > DateTime.UtcNow)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.LastUpdatedNotCurrent,
                    new Exception("DateTime not current"));

                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks the validity of this alias and ensures that
        /// there are no missing or corrupt file pieces. Each of the
        /// derived <see cref="LicenseAlias"/> classes
        /// will override this method to obtain the alias data and check
        /// for file pieces.
        /// </summary>
        /// <returns>True if alias is valid, otherwise false.
        /// To access errors causing a license alias to fail loading, call <see cref="LastError"/>.</returns>
        public abstract bool CheckAlias();

        /// <summary>
        /// Writes the specfied alias contents.
        /// </summary>
        /// <param name="license">Alias string.</param>
        /// <returns>True if alias wrote successfully, otherwise false.
        /// To access errors causing a license alias to fail loading, call <see cref="LastError"/>.</returns>
        public abstract bool WriteAlias(string license);

        /// <summary>
        /// Deletes this alias from disk. Each of the derived <see cref="LicenseAlias"/> classes
        /// will override this method to perform the deletion.
        /// </summary>
        /// <returns>True if alias was deleted successfully, otherwise false
        /// (which may indicate there is no file stored on disk to begin with).
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public abstract bool DeleteAlias();

        /// <summary>
        /// Gets the alias with the most current last updated date.
        /// </summary>
        /// <param name="aliases">List of aliases to search.</param>
        /// <returns>The <see cref="LicenseAlias"/> that has the
        /// most current last updated date.</returns>
        public static LicenseAlias GetMostCurrentAlias(List<LicenseAlias> aliases)
        {
            LicenseAlias returnAlias = aliases[0];

            foreach(LicenseAlias alias in aliases)
            {
                if(alias.LastUpdated > returnAlias.LastUpdated)
                    returnAlias = alias;
            }

            return returnAlias;
        }

        /// <summary>
        /// Gets the valid alias with the most current last updated date.
        /// </summary>
        /// <param name="aliases">List of aliases to search.</param>
        /// <returns>The valid <see cref="LicenseAlias"/> that has the
        /// most current last updated date, or null if no alias is valid.</returns>
        public static LicenseAlias GetNewestValidAlias(List<LicenseAlias> aliases)
        {
            LicenseAlias returnAlias = null;

            foreach(LicenseAlias alias in aliases)
            {
                if(alias.CheckAlias() && (returnAlias == null || alias.LastUpdated > returnAlias.LastUpdated))
                    returnAlias = alias;
            }

            return returnAlias;
        }

        /// <summary>
        /// Determines the <see cref="LicenseAlias"/> locations.
        /// </summary>
        public enum LocationType
        {
            /// <summary>
            /// Unknown type of <see cref="LicenseAlias"/>.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Location refers to file system.
            /// </summary>
            FileSystem,

            /// <summary>
            /// Location refers to the Windows Registry.
            /// </summary>
            WindowsRegistry
        }
    }

    /// <summary>
    /// Represents an alias for a License that is saved to file system.
    /// </summary>
    public class LicenseFileSystemAlias : LicenseAlias
    {
        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">String that specifies the location for this alias,
        /// in the form: <b>"C:\ProgramData\SecondAlias.slf"</b>,
        /// <b>"confs/alias_config.slcfg"</b>, or the shortened form
        /// <b>"~Application/License.slicense"</b> to save the license inside the executing application
        /// folder (if the current platform is OSX, then
        /// save to the terminal executems folder)
        /// (<see cref="F:System.Environment.SpecialFolder.UserProfile"/> should be used for user-writable
        /// data).</param>
        /// <param name="encryptionKey">Author encryption key used to encrypt the license.</param>
        /// <param name="useEncryption">Specifies whether
        /// the alias was encrypted with AES encryption.<br/>
        /// AES encryption is now enabled by default.
        /// Leave this value as true unless the alias is not using encryption,
        /// and probably is in such a way as to allow manual modification of the license
        /// values, such as an XML file.</param>
        public LicenseFileSystemAlias(string location, AuthorEncryptionKey encryptionKey,
                                    bool useEncryption) : base(location,
                                    LicenseAlias.LocationType.FileSystem,
                                    encryptionKey, useEncryption) { }

        /// <summary>
        /// Checks the validity of this alias and ensures that
        /// there are no missing or corrupt file pieces.
        /// </summary>
        /// <returns>True if alias is valid, otherwise false.
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool CheckAlias()
        {
            string tempAlias = "";

            try
            {
                tempAlias = File.ReadAllText(this.Location);
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);
                return false;
            }

            return base.CheckAlias(tempAlias);
        }

        /// <summary>
        /// Deletes this alias from the file system.
        /// </summary>
        /// <returns>True if alias was deleted successfully, otherwise false
        /// (which may indicate there is no file stored on disk to begin with).
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool DeleteAlias()
        {
            try
            {
                File.Delete(this.Location);
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.DeleteFailed, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the specified <see cref="LicenseAlias"/> contents to the file system.
        /// </summary>
        /// <param name="license">License string.</param>
        /// <returns>True if alias wrote successfully, otherwise false (which may indicate a
        /// permissions error).
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool WriteAlias(string license)
        {
            try
            {
                File.WriteAllText(this.Location, license);

                try
                {
                    Utilities.RefreshFolderItem(this.Location);
                }
                catch
                {
                }
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed, ex);
                return false;
            }

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Represents an alias for a License that is saved to a run-time generated image.
    /// </summary>
    public class LicenseImageAlias : LicenseAlias
    {
        #region Fields
        string m_encryptKey = string.Empty;
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">String that specifies the location for this alias,
        /// in the form: <b>"Company.Product.Version.ProjectGuid"</b> where the
        /// <see cref="LicenseAlias.Location"/> refers to the run-time
        /// generated image. Common <see cref="LicenseAlias.Location"/>s are the format <b>"Company.Product.Version.ProjectGuid"</b>.</param>
        /// <param name="encryptionKey">Author encryption key used to encrypt the license.</param>
        /// <param name="useEncryption">Specifies whether
        /// the alias was encrypted with AES encryption.<br/>
        /// AES encryption is now enabled by default.
        /// Leave this value as true unless the alias is not using encryption,
        /// and probably is in such a way as to allow manual modification of the license
        /// values, such as an XML file.</param>
        public LicenseImageAlias(string location, AuthorEncryptionKey encryptionKey,
                                    bool useEncryption)
            : base(location, LicenseAlias.LocationType.FileSystem,
                                    encryptionKey, useEncryption)
        {
            this.m_encryptKey = encryptionKey.GetKey();
        }

        /// <summary>
        /// Checks the validity of this alias and ensures that
        /// there are no missing or corrupt file pieces.
        /// </summary>
        /// <returns>True if alias is valid, otherwise false.
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool CheckAlias()
        {
            string tempAlias = string.Empty;

            if(!File.Exists(this.Location))
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed);
                return false;
            }

            // Run-time interrogate the encrypted image alias for the license
            if(this.Mode == ImageMode.Protected)
            {
                try
                {
                    LicenseFile iStorage = new LicenseFile(this.Location, this.m_encryptKey);

                    if(!iStorage.Load())
                        throw new Exception(iStorage.LastError.ToString());

                    tempAlias = iStorage.ImageData;
                }
                catch(Exception ex)
                {
                    this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);
                    return false;
                }

                return base.CheckAlias(tempAlias);
            }

            this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed);
            return false;
        }

        /// <summary>
        /// Deletes this alias from the file system.
        /// </summary>
        /// <returns>True if alias was deleted successfully, otherwise false
        /// (which may indicate there is no file stored on disk to begin with).
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool DeleteAlias()
        {
            try
            {
                if(this.Mode != ImageMode.Protected)
                    throw new Exception();

                try
                {
                    if(File.Exists(this.Location))
                        Utilities.RefreshFolderItem(this.Location);
                }
                catch
                {
                }

                LicenseFile iStorage = new LicenseFile(this.Location, this.m_encryptKey);

                if(!iStorage.Delete())
                {
                    this.m_lastError = iStorage.LastError;
                    return false;
                }
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.DeleteFailed, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the specified <see cref="LicenseAlias"/> contents to the system.
        /// </summary>
        /// <param name="license">License string.</param>
        /// <returns>True if alias wrote successfully, otherwise false (which may indicate a
        /// permissions error).
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool WriteAlias(string license)
        {
            if(this.Mode != ImageMode.Protected)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed);
                return false;
            }

            try
            {
                try
                {
                    if(File.Exists(this.Location))
                        Utilities.RefreshFolderItem(this.Location);
                }
                catch
                {
                }

                LicenseFile iStorage = new LicenseFile(this.Location, this.m_encryptKey);

                if(!iStorage.Save(license))
                {
                    this.m_lastError = iStorage.LastError;
                    return false;
                }
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed, ex);
                return false;
            }

            return true;
        }
        #endregion

        #region Private Members
        ImageMode Mode
        {
            get
            {
                ImageMode mode = ImageMode.Protected;

                if(!LicenseFile.IsEncryptedFile(this.Location))
                    mode = ImageMode.Standard;

                return mode;
            }
        }

        enum ImageMode
        {
            Standard = 0,
            Protected = 1
        }
        #endregion
    }

    /// <summary>
    /// Represents an alias for a License that is saved to the Windows Registry.
    /// </summary>
    public class LicenseWindowsRegistryAlias : LicenseAlias
    {
        #region Fields
        RegistryHive m_registryRoot = RegistryHive.LocalMachine;
        string m_registryValue;
        RegistryViews m_registryView;
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">String that specifies the location for this alias,
        /// in the form: <b>"MyLicenseKey"</b>, etc.</param>
        /// <param name="encryptionKey">Author encryption key used to encrypt the license.</param>
        /// <param name="useEncryption">Specifies whether
        /// the alias was encrypted with AES encryption.<br/>
        /// AES encryption is now enabled by default.
        /// Leave this value as true unless the alias is not using encryption,
        /// and probably is in such a way as to allow manual modification of the license
        /// values, such as an XML file.</param>
        /// <param name="value">Name of the value for this alias.</param>
        public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey,
                                    bool useEncryption,
                                    string value)
            : base(location, LicenseAlias.LocationType.WindowsRegistry,
                                    encryptionKey, useEncryption)
        {
            this.m_registryValue = value;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">String that specifies the location for this alias,
        /// in the form: <b>"MyLicenseKey"</b>, etc.</param>
        /// <param name="encryptionKey">Author encryption key used to encrypt the license.</param>
        /// <param name="useEncryption">Specifies whether
        /// the alias was encrypted with AES encryption.<br/>
        /// AES encryption is now enabled by default.
        /// Leave this value as true unless the alias is not using encryption,
        /// and probably is in such a way as to allow manual modification of the license
        /// values, such as an XML file.</param>
        /// <param name="root">Specifies the <see cref="RegistryHive"/>
        /// root for this alias.</param>
        /// <param name="value">Name of the value for this alias.</param>
        public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey,
                                    bool useEncryption,
                                    RegistryHive root,
                                    string value)
            : base(location, LicenseAlias.LocationType.WindowsRegistry,
                                    encryptionKey, useEncryption)
        {
            this.m_registryRoot = root;
            this.m_registryValue = value;
        }

        /// <summary>
        /// Constructor for use only with 64-bit applications (RegistryViews type is non-functional in 32-bit mode).
        /// </summary>
        /// <param name="location">String that specifies the location for this alias,
        /// in the form: <b>"MyLicenseKey"</b>, etc.</param>
        /// <param name="encryptionKey">Author encryption key used to encrypt the license.</param>
        /// <param name="useEncryption">Specifies whether
        /// the alias was encrypted with AES encryption.<br/>
        /// AES encryption is now enabled by default.
        /// Leave this value as true unless the alias is not using encryption,
        /// and probably is in such a way as to allow manual modification of the license
        /// values, such as an XML file.</param>
        /// <param name="root">Specifies the <see cref="RegistryHive"/>
        /// root for this alias.</param>
        /// <param name="registryView">Whether to use a 32-bit RegistryKey view or a 64-bit RegistryKey view.</param>
        /// <param name="value">Name of the value for this alias.</param>
        public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey,
                                    bool useEncryption,
                                    RegistryHive root,
                                    RegistryViews registryView,
                                    string value)
            : base(location, LicenseAlias.LocationType.WindowsRegistry,
                                    encryptionKey, useEncryption)
        {
            this.m_registryRoot = root;
            this.m_registryView = registryView;
            this.m_registryValue = value;
        }

        /// <summary>
        /// Checks the validity of this alias and ensures that
        /// there are no missing or corrupt file pieces.
        /// </summary>
        /// <returns>True if alias is valid, otherwise false.
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool CheckAlias()
        {
            string data = string.Empty;

            try
            {
                RegistryNative.TryReadLargeValue((this.m_registryRoot == RegistryHive.LocalMachine ? RegistryNative.RegistryRoot.LocalMachine : RegistryNative.RegistryRoot.CurrentUser), this.Location, this.m_registryValue, ref data);
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);
                return false;
            }

            if(string.IsNullOrEmpty(data))
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed,
                    new Exception("Registry key empty or could not be read."));

                return false;
            }

            return base.CheckAlias(data);
        }

        /// <summary>
        /// Deletes this alias from the Windows Registry.
        /// </summary>
        /// <returns>True if alias was deleted successfully, otherwise false
        /// (which may indicate there is no Registry value to begin with).
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool DeleteAlias()
        {
            try
            {
                return RegistryNative.TryDeleteValue((this.m_registryRoot == RegistryHive.LocalMachine ? RegistryNative.RegistryRoot.LocalMachine : RegistryNative.RegistryRoot.CurrentUser), this.Location, this.m_registryValue);
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.DeleteFailed, ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the specified <see cref="LicenseAlias"/> contents to the Windows Registry.
        /// </summary>
        /// <param name="license">License string.</param>
        /// <returns>True if alias wrote successfully, otherwise false (which may indicate a
        /// permissions error).
        /// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
        public override bool WriteAlias(string license)
        {
            bool success = false;

            try
            {
                success = RegistryNative.TryWriteValue((this.m_registryRoot == RegistryHive.LocalMachine ? RegistryNative.RegistryRoot.LocalMachine : RegistryNative.RegistryRoot.CurrentUser), this.Location, this.m_registryValue, license);
            }
            catch(Exception ex)
            {
                this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed, ex);
            }

            if(success)
            {
                try
                {
                    Utilities.RefreshRegistryKey(this.Location);
                }
                catch
                {
                }
            }

            return success;
        }
        #endregion
    }
}
