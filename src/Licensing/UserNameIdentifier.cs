/*
 * User name identifier whose Type is always "UserName". The constructors without a name build one
 * from a static counter shared by all instances.
 */
using System;

namespace com.garravan.Client.Licensing
{
	public class UserNameIdentifier : SystemIdentifier
	{
		protected static int m_userNameIdentifierId = 1;

		public UserNameIdentifier()
		{
			// Takes the current number and then increments it, so the first such instance gets
			// "UserName1" and the next "UserName2".
			m_name = "UserName" + m_userNameIdentifierId;
			m_userNameIdentifierId++;
		}

		public UserNameIdentifier(string value)
		{
			m_name = "UserName" + m_userNameIdentifierId;
			m_value = value;
			m_userNameIdentifierId++;
		}

		public UserNameIdentifier(string name, string value)
			: base(name, value)
		{
		}

		public UserNameIdentifier(string name, string value, string hash)
			: base(name, value, hash, "SHA1")
		{
		}
		
		public override string Type 
		{
			get	{ return "UserName"; }
		}
	}
}
