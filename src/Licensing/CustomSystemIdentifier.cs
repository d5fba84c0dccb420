/*
 * Wraps an identifier of a caller-given type, which the base stores and Type returns unchanged.
 */
namespace com.garravan.Client.Licensing
{
	using System;

	public sealed class CustomSystemIdentifier : SystemIdentifier
	{
		private static int m_customSystemIdentifierId = 1;

		public CustomSystemIdentifier( string name, string value, string hash, string type )
			: base( CustomSystemIdentifier.GetCustomName( name ), value, hash, type )
		{
		}

		public override string Type
		{
			get
			{
				return m_type;
			}
		}

		private static string GetCustomName( string name )
		{
			string result;

			if ( !string.IsNullOrEmpty( name ) )
			{
				result = name;
			}
			else
			{
				// Null or empty names become "Custom1", then "Custom2", and so on; checked makes
				// counter overflow throw.
				result = "Custom" + checked( m_customSystemIdentifierId++ ).ToString();
			}

			return result;
		}
	}
}
