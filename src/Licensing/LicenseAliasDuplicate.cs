using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// Base for the places a license is kept. Subclasses fetch the raw text and pass it to
	/// CheckAlias(string), which parses it, verifies the signature and checks the last-updated
	/// timestamp.
	/// </summary>
	public abstract class LicenseAlias
	{
		private string m_location;
		private LicenseAlias.LocationType m_locationType;
		private AuthorEncryptionKey m_authorEncryptionKey;
		private bool m_useEncryption;
		private DateTime m_lastUpdated;
		private string m_contents;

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
		public LicenseAlias(string location, LicenseAlias.LocationType type, AuthorEncryptionKey encryptionKey, bool useEncryption)
		{
			this.m_location = string.Empty;
			this.m_useEncryption = true;
			// LastUpdated starts at DateTime.MinValue, which CheckAlias treats as missing.
			// LastError starts as None and is replaced only on a key error.
			this.m_lastUpdated = DateTime.MinValue;
			this.m_lastError = new LicenseError(LicenseErrorEnum.None);
			this.m_location = location;
			this.m_locationType = type;
			this.m_useEncryption = useEncryption;
			// Any key error other than None or MissingPrivateKey is kept as LastError and the key
			// is not stored. m_authorEncryptionKey then stays null for later checks.
			if (encryptionKey.LastError.LicenseErrorEnum != LicenseErrorEnum.None && encryptionKey.LastError.LicenseErrorEnum != LicenseErrorEnum.MissingPrivateKey)
			{
				this.m_lastError = encryptionKey.LastError;
				return;
			}
			this.m_authorEncryptionKey = encryptionKey;
		}

		public string Location
		{
			get
			{
				return this.m_location;
			}
		}

		public LicenseAlias.LocationType Type
		{
			get
			{
				return this.m_locationType;
			}
		}

		public LicenseError LastError
		{
			get
			{
				return this.m_lastError;
			}
		}

		/// <summary>
		/// Returns the <see cref="DateTime"/> this license was last updated.
		/// </summary>
		public DateTime LastUpdated
		{
			get
			{
				return this.m_lastUpdated;
			}
		}

		/// <summary>
		/// Returns the contents of this alias.
		/// </summary>
		public string Contents
		{
			get
			{
				return this.m_contents;
			}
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
			// Contents is set before validation, so it holds the last input even when the check
			// fails.
			this.m_contents = alias;
			// Only these three earlier errors stop the check, and any other pending error is
			// ignored here. A successful check never clears m_lastError, so LastError can still
			// hold an earlier error after a true result.
			switch (this.m_lastError.LicenseErrorEnum)
			{
			case LicenseErrorEnum.NoFile:
			case LicenseErrorEnum.CheckSumFailed:
			case LicenseErrorEnum.MissingCrtAndPubKey:
				return false;
			}
			XmlDocument xmlDoc;
			try
			{
				xmlDoc = new XmlDocument();
				// With no resolver, external DTDs and entities are not fetched while parsing.
				xmlDoc.XmlResolver = null;
				// This parse only rejects malformed XML. The verified document from decryption
				// replaces it below.
				xmlDoc.LoadXml(alias);
			}
			catch (Exception ex)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);
				return false;
			}
			try
			{
				XmlRsaDecryption xmlRsaDecryption = new XmlRsaDecryption(this.m_authorEncryptionKey, alias);
				if (!this.m_useEncryption)
				{
					xmlRsaDecryption.EncryptionOptions = XmlRsaEncryptionOptions.ConvertOnly;
				}
				xmlRsaDecryption.VerifyWithBothKeys = true;
				if (!xmlRsaDecryption.CheckSignature())
				{
					// An AES signature failure with validation enabled is reported as
					// LicenseTamperedWith when the encrypted data carries a "<CipherIV>" element,
					// and as the decryptor's own error otherwise. Every other failure falls
					// through to the decryptor's error below.
					if (xmlRsaDecryption.CryptoAlgorithmType == XmlRsaEncryptionAlgorithmType.Aes)
					{
						if (xmlRsaDecryption.AesValidationMode != XmlRsaAesValidationMode.None)
						{
							if (xmlRsaDecryption.EncryptedData.OuterXml.Contains("<CipherIV>"))
							{
								this.m_lastError = new LicenseError(LicenseErrorEnum.LicenseTamperedWith);
							}
							else
							{
								this.m_lastError = xmlRsaDecryption.LastError;
							}
							return false;
						}
					}
					this.m_lastError = xmlRsaDecryption.LastError;
					return false;
				}
				xmlDoc = xmlRsaDecryption.OriginalDocument;
			}
			catch (Exception ex2)
			{
				// Any exception during decryption or signature checking is reported as
				// CrcLoadFailed.
				this.m_lastError = new LicenseError(LicenseErrorEnum.CrcLoadFailed, ex2);
				return false;
			}
			Utilities.GetAttributeValue(xmlDoc, "License", ref this.m_lastUpdated);
			// A timestamp still equal to DateTime.MinValue after reading counts as missing.
			if (this.m_lastUpdated == DateTime.MinValue)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.MissingLastUpdated, new Exception("DateTime missing from XrmLicense"));
				return false;
			}
			// A timestamp later than the current UTC time is rejected. DateTime comparison ignores
			// Kind, so a local-time value is compared by its ticks alone.
			if (this.m_lastUpdated > DateTime.UtcNow)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.LastUpdatedNotCurrent, new Exception("DateTime not current"));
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
		/// <returns>The <see cref="T:com.garravan.Client.Licensing.LicenseAlias"/> that has the
		/// most current last updated date.</returns>
		public static LicenseAlias GetMostCurrentAlias(List<LicenseAlias> aliases)
		{
			// The list must be non-empty, since index 0 is read first. The strict comparison keeps
			// the earliest list entry among equal dates. For example, two aliases with the same
			// date return the first one.
			LicenseAlias licenseAlias = aliases[0];
			foreach (LicenseAlias licenseAlias2 in aliases)
			{
				if (licenseAlias2.LastUpdated > licenseAlias.LastUpdated)
				{
					licenseAlias = licenseAlias2;
				}
			}
			return licenseAlias;
		}

		/// <summary>
		/// Determines the <see cref="T:com.garravan.Client.Licensing.LicenseAlias"/> locations.
		/// </summary>
		public enum LocationType
		{
			/// <summary>
			/// Unknown type of <see cref="T:com.garravan.Client.Licensing.LicenseAlias"/>.
			/// </summary>
			Unknown,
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
	/// Represents an alias for a XrmLicense that is saved to file system.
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
		/// folder (if <see cref="F:com.garravan.Client.Licensing.XrmLicense.CurrentOsType"/> is OSX, then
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
		public LicenseFileSystemAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption) : base(location, LicenseAlias.LocationType.FileSystem, encryptionKey, useEncryption)
		{
		}

		/// <summary>
		/// Checks the validity of this alias and ensures that
		/// there are no missing or corrupt file pieces.
		/// </summary>
		/// <returns>True if alias is valid, otherwise false.
		/// To access errors causing a license alias to fail loading, call <see cref="LicenseAlias.LastError"/>.</returns>
		public override bool CheckAlias()
		{
			string alias = "";
			try
			{
				// Any read failure, including a missing file, is reported as ReadFailed.
				alias = File.ReadAllText(this.Location);
			}
			catch (Exception ex)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);
				return false;
			}
			return base.CheckAlias(alias);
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
				// File.Delete does not throw for a missing file, so deleting an absent alias
				// returns true.
				File.Delete(this.Location);
			}
			catch (Exception ex)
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
				// Any existing file is overwritten.
				File.WriteAllText(this.Location, license);
				try
				{
					// The refresh is best-effort, and its failure does not turn a completed write
					// into a failure.
					Utilities.RefreshFolderItem(this.Location);
				}
				catch
				{
				}
			}
			catch (Exception ex)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed, ex);
				return false;
			}
			return true;
		}
		#endregion
	}
	/// <summary>
	/// Represents an alias for a XrmLicense that is saved to a run-time generated image.
	/// </summary>
	public class LicenseImageAlias : LicenseAlias
	{
		private string m_encryptKey;

		#region Public Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="location">String that specifies the location for this alias,
		/// in the form: <b>"Company.Product.Version.ProjectGuid"</b> where the
		/// <see cref="P:com.garravan.Client.Licensing.LicenseAlias.Location"/> refers to the run-time
		/// generated image. Common <see cref="P:com.garravan.Client.Licensing.LicenseAlias.Location"/>s are the format <b>"Company.Product.Version.ProjectGuid"</b>.</param>
		/// <param name="encryptionKey">Author encryption key used to encrypt the license.</param>
		/// <param name="useEncryption">Specifies whether
		/// the alias was encrypted with AES encryption.<br/>
		/// AES encryption is now enabled by default.
		/// Leave this value as true unless the alias is not using encryption,
		/// and probably is in such a way as to allow manual modification of the license
		/// values, such as an XML file.</param>
		public LicenseImageAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption) : base(location, LicenseAlias.LocationType.FileSystem, encryptionKey, useEncryption)
		{
			// This alias reports LocationType.FileSystem. The key string is taken once here and
			// passed to every LicenseFile this alias creates.
			this.m_encryptKey = string.Empty;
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
			string text = string.Empty;
			// Reading requires both an existing file and a protected image. In any other case
			// ReadFailed is set with no inner exception.
			if (File.Exists(this.Location) && this.Mode == LicenseImageAlias.ImageMode.Protected)
			{
				try
				{
					LicenseFile licenseFile = new LicenseFile(this.Location, this.m_encryptKey);
					if (!licenseFile.Load())
					{
						// A failed load is rethrown so the catch below records it as ReadFailed
						// with the load error's text.
						throw new Exception(licenseFile.LastError.ToString());
					}
					text = licenseFile.ImageData;
				}
				catch (Exception ex)
				{
					this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);
					return false;
				}
				return base.CheckAlias(text);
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
				// A non-protected image is reported as DeleteFailed through the catch below.
				if (this.Mode != LicenseImageAlias.ImageMode.Protected)
				{
					throw new Exception();
				}
				try
				{
					// Refresh failures are ignored, and the delete still proceeds.
					if (File.Exists(this.Location))
					{
						Utilities.RefreshFolderItem(this.Location);
					}
				}
				catch
				{
				}
				LicenseFile licenseFile = new LicenseFile(this.Location, this.m_encryptKey);
				if (!licenseFile.Delete())
				{
					this.m_lastError = licenseFile.LastError;
					return false;
				}
			}
			catch (Exception ex)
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
			// Writing is attempted only for a protected image. Any other mode gives WriteFailed
			// with no inner exception.
			if (this.Mode != LicenseImageAlias.ImageMode.Protected)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed);
				return false;
			}
			try
			{
				try
				{
					if (File.Exists(this.Location))
					{
						Utilities.RefreshFolderItem(this.Location);
					}
				}
				catch
				{
				}
				LicenseFile licenseFile = new LicenseFile(this.Location, this.m_encryptKey);
				if (!licenseFile.Save(license))
				{
					this.m_lastError = licenseFile.LastError;
					return false;
				}
			}
			catch (Exception ex)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed, ex);
				return false;
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Re-evaluated on every access, so the mode follows the file's current state rather than
		/// its state at construction.
		/// </summary>
		private LicenseImageAlias.ImageMode Mode
		{
			get
			{
				LicenseImageAlias.ImageMode mode = LicenseImageAlias.ImageMode.Protected;
				if (!Utilities.IsProtectedImage(this.Location))
				{
					mode = LicenseImageAlias.ImageMode.Standard;
				}
				return mode;
			}
		}

		private enum ImageMode
		{
			Standard,
			Protected
		}
	}

	/// <summary>
	/// Represents an alias for a XrmLicense that is saved to the Windows Registry.
	/// </summary>
	public class LicenseWindowsRegistryAlias : LicenseAlias
	{
		/// <summary>
		/// Constructors without a root argument use LocalMachine.
		/// </summary>
		private RegistryHive m_registryRoot { get; set; } = RegistryHive.LocalMachine;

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
		public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption, string value) : base(location, LicenseAlias.LocationType.WindowsRegistry, encryptionKey, useEncryption)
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
		/// <param name="root">Specifies the RegistryHive
		/// root for this alias.</param>
		/// <param name="value">Name of the value for this alias.</param>
		public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption, RegistryHive root, string value) : base(location, LicenseAlias.LocationType.WindowsRegistry, encryptionKey, useEncryption)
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
		/// <param name="root">Specifies the RegistryHive
		/// root for this alias.</param>
		/// <param name="registryView">Whether to use a 32-bit RegistryKey view or a 64-bit RegistryKey view.</param>
		/// <param name="value">Name of the value for this alias.</param>
		public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption, RegistryHive root, RegistryViews registryView, string value) : base(location, LicenseAlias.LocationType.WindowsRegistry, encryptionKey, useEncryption)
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
			string text = string.Empty;
			try
			{
				// Any root other than LocalMachine maps to HKEY_CURRENT_USER. DeleteAlias and
				// WriteAlias use the same mapping, and the value is read as an ANSI string.
				RegistryNative.GetRegistryValue((this.m_registryRoot == RegistryHive.LocalMachine) ? RegistryNative.RegistryHive2.HKEY_LOCAL_MACHINE : RegistryNative.RegistryHive2.HKEY_CURRENT_USER, this.Location, this.m_registryValue, ref text, (uint)RegistryValueTypes.AnsiString);
			}
			catch (Exception ex)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, ex);
				return false;
			}
			// An empty string is treated as a read failure, the same as a missing value.
			if (string.IsNullOrEmpty(text))
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.ReadFailed, new Exception("Registry key empty or could not be read."));
				return false;
			}
			return base.CheckAlias(text);
		}

		public override bool DeleteAlias()
		{
			bool result;
			try
			{
				// A false result from DeleteLicense without an exception leaves LastError
				// unchanged.
				result = RegistryNative.DeleteLicense((this.m_registryRoot == RegistryHive.LocalMachine) ? RegistryNative.RegistryHive2.HKEY_LOCAL_MACHINE : RegistryNative.RegistryHive2.HKEY_CURRENT_USER, this.Location, this.m_registryValue);
			}
			catch (Exception ex)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.DeleteFailed, ex);
				result = false;
			}
			return result;
		}

		public override bool WriteAlias(string license)
		{
			// The flag stays false if WriteLicense throws. A plain false return leaves LastError
			// unchanged.
			bool flag = false;
			try
			{
				flag = RegistryNative.WriteLicense((this.m_registryRoot == RegistryHive.LocalMachine) ? RegistryNative.RegistryHive2.HKEY_LOCAL_MACHINE : RegistryNative.RegistryHive2.HKEY_CURRENT_USER, this.Location, this.m_registryValue, license);
			}
			catch (Exception ex)
			{
				this.m_lastError = new LicenseError(LicenseErrorEnum.WriteFailed, ex);
			}
			// The registry refresh runs only after a successful write, and its failure is ignored.
			if (flag)
			{
				try
				{
					Utilities.RefreshRegistryKey(this.Location);
				}
				catch
				{
				}
			}
			return flag;
		}
		#endregion

		#region Fields
		private string m_registryValue;

		private RegistryViews m_registryView;
		#endregion
	}
}
