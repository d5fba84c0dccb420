using System;
using System.Collections.Generic;
using System.IO;

namespace com.garravan.Client.Licensing
{
	public class LicenseAliasValidation : SystemValidation
	{
		public const int REQUIRE_ALL_ALIASES = -1;

		private WritableLicense licenseObj;
		private bool overwriteOlder;
		private string licenseFilePath;
		private int numberOfValidAliasesRequired;
		private bool writeMissingAliases;

		public LicenseAliasValidation(WritableLicense license)
		{
			overwriteOlder = false;
			licenseFilePath = "";
			numberOfValidAliasesRequired = LicenseAliasValidation.REQUIRE_ALL_ALIASES;
			writeMissingAliases = false;
			licenseObj = license;
		}

		public bool OverwriteOlder 
		{
			get { return overwriteOlder; }
			set { overwriteOlder = value; }
		}
		
		public string LicenseFilePath 
		{
			get { return licenseFilePath; }
			set { licenseFilePath = value; }
		}
		
		public int NumberOfValidAliasesRequired 
		{
			get { return numberOfValidAliasesRequired; }
			set { numberOfValidAliasesRequired = value; }
		}
		
		public bool WriteMissingAliases 
		{
			get { return writeMissingAliases; }
			set { writeMissingAliases = value; }
		}

		public override bool Validate()
		{
			if (licenseObj.Aliases.Count == 0)
			{
				// Check that no aliases are required.
				if (NumberOfValidAliasesRequired == 0)
				{
					return true;
				}

				lastError = new LicenseError(LookupTables.GetInt(1140));
				return false;
			}

			int totalAliases, totalValidAliases;
			bool allAliases = WriteOutdatedAliases(out totalAliases, out totalValidAliases);
			LicenseError aliasError = lastError;

			lastError = new LicenseError(0);
			try
			{
				// First check that the current date/time isn't earlier than the last known date/time.
				if (licenseObj.LastUpdated > DateTime.UtcNow)
				{
					lastError = new LicenseError(LookupTables.GetInt(1141));
					return false;
				}
			}
			catch (Exception ex)
			{
				lastError = new LicenseError(LookupTables.GetInt(1141), ex);
				return false;
			}

			if (OverwriteOlder)
			{
				LicenseAlias newestAlias = LicenseAlias.GetNewestValidAlias (licenseObj.Aliases);

				// Check whether the newest valid alias is more recent than the last known access.
				if (newestAlias != null && newestAlias.LastUpdated > licenseObj.LastUpdated)
				{
					// Check that the alias file path exists (so we might replace the local license).
					if (!String.IsNullOrEmpty(LicenseFilePath))
					{
						if (File.Exists(LicenseFilePath))
						{
							licenseObj.WriteAliasToLicenseFile(newestAlias, LicenseFilePath);
						}
					}
					
					licenseObj.Load(newestAlias.Contents);
					int writtenValidAliases, writtenAliases;
					licenseObj.WriteAliases (out writtenValidAliases, out writtenAliases);
				}
			}
			
			// Check the alias counts when not all aliases are valid.
			if (!allAliases)
			{
				// Check if we're required to have all aliases to be valid.
				if (LicenseAliasValidation.REQUIRE_ALL_ALIASES == NumberOfValidAliasesRequired)
				{
					if (totalValidAliases != licenseObj.Aliases.Count || aliasError.Code == LookupTables.GetInt(1141))
					{
						lastError = aliasError;
						return false;
					}
				}
				else if (totalValidAliases < NumberOfValidAliasesRequired || aliasError.Code == LookupTables.GetInt(1141))
				{
					lastError = aliasError;
					return false;
				}
			}

			return true;
		}
		
		private bool WriteOutdatedAliases (out int totalAliases, out int totalValidAliases)
		{
			LicenseError err = new LicenseError(0);

			List<LicenseAlias> outdatedAliases = new List<LicenseAlias>();
			
			totalAliases = licenseObj.Aliases.Count;
			totalValidAliases = 0;
			
			if (totalAliases == 0)
			{
				return true;
			}

			// count all valid aliases
			foreach (LicenseAlias alias in licenseObj.Aliases)
			{
				if (alias.CheckAlias())
				{
					totalValidAliases += 1;
				}
				else if (WriteMissingAliases && alias.LastError.Code == LookupTables.GetInt(1133))
				{
					// save this for use later when writing aliases
					outdatedAliases.Add(alias);
					err = alias.LastError;
				}
				else
				{
					err = alias.LastError;
				}
			}

			// check if we have any outdated aliases and any valid aliases
			if (outdatedAliases.Count != 0 && totalValidAliases != 0)
			{
				LicenseAlias newestAlias = LicenseAlias.GetNewestValidAlias (licenseObj.Aliases);
				
				// iterate through the invalid aliases
				foreach (LicenseAlias outdatedAlias in outdatedAliases)
				{
					if (outdatedAlias.WriteAlias(newestAlias.Contents) && outdatedAlias.CheckAlias())
					{
						totalValidAliases += 1;
					}
					else
					{
						err = outdatedAlias.LastError;
					}
				}

				if (err.Code == LookupTables.GetInt(1133) && totalValidAliases > 0)
				{
					lastError = new LicenseError(0);
				}
			}
			else
			{
				// set the 'original' result
				lastError = err;
			}
			
			return totalValidAliases == totalAliases;
		}
	}
}
