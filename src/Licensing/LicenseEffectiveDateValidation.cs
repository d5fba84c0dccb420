/*
 * Compares today's UTC date with the license's start, end and signature dates, each against one
 * shared day threshold from LookupTables, and stops at the first failure with that date's own
 * error code.
 */
using System;

namespace com.garravan.Client.Licensing
{
	public class LicenseEffectiveDateValidation : SystemValidation
	{
		private License licenseObj;
		
		public LicenseEffectiveDateValidation (License license)
		{
			licenseObj = license;
		}
		
		public override bool Validate()
		{
			DateTime dateNow = DateTime.UtcNow.Date;
			TimeSpan timeSpanDays;

			DateTime startDate = licenseObj.EffectiveStartDate;
			// Only the date parts are subtracted, so the time of day never matters and TotalDays
			// is a whole number of days.
			timeSpanDays = dateNow.Subtract(startDate.Date);
			if (timeSpanDays.TotalDays < LookupTables.GetDouble(150))
			{
				lastError = new LicenseError(LookupTables.GetInt(1157));
				return false;
			}

			// Today is read again before each check, so a run that crosses midnight compares the
			// later dates against the new day.
			dateNow = DateTime.UtcNow.Date;
			DateTime endDate = licenseObj.EffectiveEndDate;
			timeSpanDays = dateNow.Subtract(endDate.Date);
			if (timeSpanDays.TotalDays >= LookupTables.GetDouble(150))
			{
				lastError = new LicenseError(LookupTables.GetInt(1158));
				return false;
			}

			dateNow = DateTime.UtcNow.Date;
			DateTime signatureDate = licenseObj.SignatureDate;
			timeSpanDays = dateNow.Subtract(signatureDate.Date);
			if (timeSpanDays.TotalDays < LookupTables.GetDouble(150))
			{
				lastError = new LicenseError(LookupTables.GetInt(1159));
				return false;
			}

			return true;
		}
	}
}
