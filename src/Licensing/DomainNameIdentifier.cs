/*
 * Describes a domain-name identifier with Type Constants.DomainNameIdentifierType. Unnamed
 * constructions get "DomainName1", "DomainName2" and onward from a static counter. Named ones pass
 * straight to the base, with algorithm id "DomainName" when a hash is given.
 */
namespace com.garravan.Client.Licensing
{
	using System;

	public class DomainNameIdentifier : SystemIdentifier
	{
		protected static int m_domainNameIdentifierId = 1;

		public DomainNameIdentifier()
		{
			m_name = "DomainName" + m_domainNameIdentifierId.ToString();

			checked
			{
				m_domainNameIdentifierId++;
			}
		}

		public DomainNameIdentifier( string value )
		{
			m_name = "DomainName" + m_domainNameIdentifierId.ToString();
			m_value = value;
			m_domainNameIdentifierId++;
		}

		public DomainNameIdentifier( string name, string value )
			: base( name, value )
		{
		}

		public DomainNameIdentifier( string name, string value, string hash )
			: base( name, value, hash, "DomainName" )
		{
		}

		public override string Type
		{
			get
			{
				return Constants.DomainNameIdentifierType;
			}
		}
	}
}
