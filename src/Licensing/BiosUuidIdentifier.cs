/*
 * Describes a BIOS UUID machine identifier whose Type is Constants.BiosUuidIdentifierType.
 * Constructors given no name draw one from a static counter shared by all instances; the others
 * pass the name to the base.
 */
namespace com.garravan.Client.Licensing
{
	using System;

	public class BiosUuidIdentifier : SystemIdentifier
	{
		private static int m_BiosUuidIdentifierId = 1;

		public BiosUuidIdentifier()
		{
			// The first instance named here is "BiosUuid1", the next "BiosUuid2"; the checked
			// block makes counter overflow throw.
			m_name = "BiosUuid" + m_BiosUuidIdentifierId.ToString();

			checked
			{
				m_BiosUuidIdentifierId++;
			}
		}

		public BiosUuidIdentifier( string value )
		{
			m_name = "BiosUuid" + m_BiosUuidIdentifierId.ToString();
			m_value = value;
			m_BiosUuidIdentifierId++;
		}

		public BiosUuidIdentifier( string name, string value )
			: base( name, value )
		{
		}

		public BiosUuidIdentifier( string name, string value, string hash )
			: base( name, value, hash, "BiosUuid" )
		{
		}

		public override string Type
		{
			get
			{
				return Constants.BiosUuidIdentifierType;
			}
		}
	}
}
