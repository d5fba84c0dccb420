/*
 * Accepts a license only if its product ID is in a configured list and, when option IDs were
 * given, its product option ID is also in a second list. The constructors fill both lists once,
 * and Validate only reads them.
 */
using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
	public class LicenseProductValidation : SystemValidation
	{
		private License licenseObj;
		/// <summary>
		/// An empty product list lets any product pass; an empty option list skips the option
		/// check.
		/// </summary>
		private List<int> productIDs = new List<int>();
		private List<int> productOptionIDs = new List<int>();
		
		public LicenseProductValidation(License license, int validProductID)
		{
			licenseObj = license;
			productIDs.Add(validProductID);
		}
		
		public LicenseProductValidation(License license, int validProductID, int validProductOptionID)
		{
			licenseObj = license;
			productIDs.Add(validProductID);
			productOptionIDs.Add(validProductOptionID);
		}
		
		/// <summary>
		/// The enumerable is copied element by element, and duplicates are kept; they only repeat a
		/// comparison.
		/// </summary>
		public LicenseProductValidation(License license, IEnumerable<int> validProductIDs)
		{
			licenseObj = license;
			foreach (var i in validProductIDs)
			{
				productIDs.Add(i);
			}
		}
		
		public LicenseProductValidation(License license, int validProductID, IEnumerable<int> validProductOptionIDs)
		{
			licenseObj = license;
			productIDs.Add(validProductID);
			foreach (var i in validProductOptionIDs)
			{
				productOptionIDs.Add(i);
			}
		}
		
		public LicenseProductValidation(License license, IEnumerable<int> validProductIDs, IEnumerable<int> validProductOptionIDs)
		{
			licenseObj = license;
			foreach (var i in validProductIDs)
			{
				productIDs.Add(i);
			}
			foreach (var i in validProductOptionIDs)
			{
				productOptionIDs.Add(i);
			}
		}
		
		public override bool Validate()
		{
			lastError = new LicenseError (0);
			// With no product IDs the method returns true before it looks at options, even when
			// options were supplied.
			if (productIDs.Count == 0) 
			{
				return true;
			}
			bool found = false;
			foreach (var i in productIDs)
			{
				// For example, with the list {3, 7} and a license product ID of 7, the loop finds
				// a match on the second pass and breaks.
				if(i == (int) licenseObj.Product.ID)
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				lastError = new LicenseError (LookupTables.GetInt(1160));
				return false;
			}

			// Options are checked only after the product has matched, so a product mismatch always
			// reports the product error.
			if (productOptionIDs.Count == 0)
			{
				return true;
			}

			found = false;
			foreach (var i in productOptionIDs)
			{
				if(i == (int) licenseObj.ProductOption.ID)
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				lastError = new LicenseError (LookupTables.GetInt(1161));
				return false;
			} 
			
			return true;
		}
	}
}
