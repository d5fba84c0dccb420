/*
 * Describes a hard disk volume serial identifier with Type
 * Constants.HardDiskVolumeSerialIdentifierType, naming unnamed instances from a static counter
 * shared by all instances.
 */
namespace com.garravan.Client.Licensing
{
	using System;

	public class HardDiskVolumeSerialIdentifier : SystemIdentifier
	{
		protected static int m_HardDiskVolumeSerialIdentifierId = 1;

		public HardDiskVolumeSerialIdentifier()
		{
			// Produces "HardDiskVolumeSerialNumber1", then "HardDiskVolumeSerialNumber2", and so
			// on.
			m_name = "HardDiskVolumeSerialNumber" + m_HardDiskVolumeSerialIdentifierId.ToString();
			m_HardDiskVolumeSerialIdentifierId++;
		}

		public HardDiskVolumeSerialIdentifier( string value )
		{
			m_name = "HardDiskVolumeSerialNumber" + m_HardDiskVolumeSerialIdentifierId.ToString();
			m_value = value;
			m_HardDiskVolumeSerialIdentifierId++;
		}

		public HardDiskVolumeSerialIdentifier( string name, string value )
			: base( name, value )
		{
		}

		/// <summary>
		/// The algorithm id comes from the algorithm class's constant rather than a literal, so the
		/// two stay in step.
		/// </summary>
		public HardDiskVolumeSerialIdentifier( string name, string value, string hash )
			: base( name, value, hash, HardDiskVolumeSerialIdentifierAlgorithm.thisAlgorithmId )
		{
		}

		public override string Type
		{
			get
			{
				return Constants.HardDiskVolumeSerialIdentifierType;
			}
		}
	}
}
