/*
 * Returns one DomainNameIdentifier named "DomainName" holding Environment.UserDomainName, the
 * current user's network domain; the explicit name leaves the shared counter untouched.
 */
namespace com.garravan.Client.Licensing
{
	using System;
	using System.Collections.Generic;

	public class DomainNameIdentifierAlgorithm : SystemIdentifierAlgorithm
	{
		protected const string thisAlgorithmId = "DomainName";

		public DomainNameIdentifierAlgorithm() : base( "DomainName" )
		{
		}

		public override List<SystemIdentifier> GetIdentifiers()
		{
			return new List<SystemIdentifier>
			{
				new DomainNameIdentifier( "DomainName", Environment.UserDomainName )
			};
		}
	}
}
