/*
 * Counts the authorized identifiers that match at least one current identifier, with an optional
 * filter on one identifier type. It then passes either on an exact count or on a minimum count
 * given by RequiredMatches.
 */
using System;
using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
	public class SystemIdentifierValidation : SystemValidation
	{
		public const int REQUIRE_EXACT_MATCH = -1;
		public const int REQUIRE_AT_LEAST_ONE_MATCH = 1;

		private List<SystemIdentifier> authIDs = new List<SystemIdentifier> ();
		private List<SystemIdentifier> currIDs = new List<SystemIdentifier> ();
		private int matchesRequired = REQUIRE_EXACT_MATCH;
		
		public int RequiredMatches
		{
			get {
				return matchesRequired;
			}
			set {
				matchesRequired = value;
			}
		}

		public List<SystemIdentifier> AuthorizedIdentifiers
		{
			get {
				return authIDs;
			}
			set {
				authIDs = value;
			}
		}

		public List<SystemIdentifier> CurrentIdentifiers
		{
			get {
				return currIDs;
			}
			set {
				currIDs = value;
			}
		}

		public SystemIdentifierValidation()
		{
		}

		public SystemIdentifierValidation(List<SystemIdentifier> authorizedIdentifiers, List<SystemIdentifier> currentIdentifiers, int requiredMatches)
		{
			authIDs = authorizedIdentifiers;
			currIDs = currentIdentifiers;
			matchesRequired = requiredMatches;
		}
		
		public override bool Validate()
		{
			// The parameterless override applies no type filter.
			return Validate(string.Empty);
		}
		
		public bool Validate(string identifierType)
		{
			// When RequiredMatches is zero, an empty authorized list is allowed; it yields zero
			// matches, and zero >= 0 passes.
			if(matchesRequired != 0)
			{
				if(authIDs.Count == 0)
				{
					lastError = new LicenseError (LookupTables.GetInt(1148));
					return false;
				}
			}
			
			int totalMatches = 0;
			int expectedMatches = 0;
			
			// Each authorized identifier adds at most one match, because the inner loop breaks on
			// its first hit.
			foreach(SystemIdentifier authID in authIDs)
			{
				if(!String.IsNullOrEmpty(identifierType))
				{
					if(authID.Type.Equals(identifierType, (StringComparison)LookupTables.GetInt(1)))
					{
						expectedMatches += 1;
					}
				}
				
				foreach (SystemIdentifier currID in currIDs)
				{
					if(!String.IsNullOrEmpty(identifierType))
					{
						if(!currID.Type.Equals(identifierType, (StringComparison)LookupTables.GetInt(1)))
						{
							continue;
						}
					}
					
					// do the comparison..
					if(authID.IsMatch(currID))
					{
						// match found, break out of inner loop
						totalMatches += 1;
						break;
					}
				}
			}
			
			// reset the error
			lastError = new LicenseError (0);
			
			// now compute the validation results based on settings
			int totalValidationMatches = (!String.IsNullOrEmpty(identifierType) ? expectedMatches : authIDs.Count);
			// In exact mode the target is the number of authorized identifiers of the requested
			// type, or all of them when no type is given. For example, with three authorized IDs,
			// two matched and no type, 2 != 3 fails.
			bool result = (totalMatches == totalValidationMatches);
			// Any other value replaces the exact test with a minimum. For example,
			// REQUIRE_AT_LEAST_ONE_MATCH passes with two matches out of three.
			if (RequiredMatches != REQUIRE_EXACT_MATCH)
			{
				result = (totalMatches >= RequiredMatches);
			}
			
			// now set the error if needed
			if (!result)
			{
				lastError = new LicenseError (LookupTables.GetInt(1148));
			}
			
			return result;
		}
	}
}
