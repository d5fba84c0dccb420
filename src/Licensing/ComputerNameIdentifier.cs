/*
 * Describes a computer-name identifier with Type Constants.ComputerNameIdentifierType. The
 * parameterless and value-only constructors name instances "ComputerName1", "ComputerName2" and
 * onward from one static counter; the other constructors take an explicit name.
 */
namespace com.garravan.Client.Licensing
{
	using System;

	public class ComputerNameIdentifier : SystemIdentifier
	{
		/// <summary>
		/// Protected, so derived types read and advance the same sequence.
		/// </summary>
		protected static int m_computerNameIdentifierId = 1;

		public ComputerNameIdentifier()
		{
			m_name = "ComputerName" + m_computerNameIdentifierId.ToString();

			checked
			{
				m_computerNameIdentifierId++;
			}
		}

		public ComputerNameIdentifier( string value )
		{
			m_name = "ComputerName" + m_computerNameIdentifierId.ToString();
			m_value = value;
			m_computerNameIdentifierId++;
		}

		public ComputerNameIdentifier( string name, string value )
			: base( name, value )
		{
		}

		public ComputerNameIdentifier( string name, string value, string hash )
			: base( name, value, hash, "ComputerName" )
		{
		}

		public override string Type
		{
			get
			{
				return Constants.ComputerNameIdentifierType;
			}
		}
	}
}
