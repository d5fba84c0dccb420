/*
 * Yields one ComputerNameIdentifier holding Environment.MachineName under the fixed name
 * "ComputerName", so the shared naming counter never advances here.
 */
namespace com.garravan.Client.Licensing
{
	using System;
	using System.Collections.Generic;

	public class ComputerNameIdentifierAlgorithm : SystemIdentifierAlgorithm
	{
		protected const string thisAlgorithmId = "ComputerName";

		public ComputerNameIdentifierAlgorithm() : base( "ComputerName" )
		{
		}

		public override List<SystemIdentifier> GetIdentifiers()
		{
			return new List<SystemIdentifier>
			{
				new ComputerNameIdentifier( "ComputerName", Environment.MachineName )
			};
		}
	}
}
