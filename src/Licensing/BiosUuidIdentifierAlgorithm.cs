/*
 * Finds BIOS UUIDs through a WMI query of Win32_ComputerSystemProduct and wraps each in a
 * BiosUuidIdentifier. On non-Windows platforms it returns an empty list.
 */
namespace com.garravan.Client.Licensing
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	public class BiosUuidIdentifierAlgorithm : SystemIdentifierAlgorithm
	{
		public BiosUuidIdentifierAlgorithm() : base( "BiosUuid" )
		{
		}

		public override List<SystemIdentifier> GetIdentifiers()
		{
			return GetBiosUuidIdentifiers();
		}

		private List<SystemIdentifier> GetBiosUuidIdentifiers()
		{
			List<SystemIdentifier> list = new List<SystemIdentifier>();

			if ( !RuntimeInformation.IsOSPlatform( OSPlatform.Windows ) )
			{
				return list;
			}

			// Any exception is swallowed, so a failed query returns whatever rows were already
			// added, possibly none.
			try
			{
				using ( WmiQuery wmiQuery = new WmiQuery() )
				{
					foreach ( Dictionary<string, string> row in wmiQuery.Query( "SELECT * FROM Win32_ComputerSystemProduct" ) )
					{
						string value;

						// Rows with no UUID, or only whitespace, are skipped; kept values are
						// trimmed.
						if ( row.TryGetValue( "UUID", out value ) && !string.IsNullOrWhiteSpace( value ) )
						{
							list.Add( new BiosUuidIdentifier( value.Trim() ) );
						}
					}
				}
			}
			catch ( Exception )
			{
			}

			return list;
		}
	}
}
