/*
 * Holds one name/value pair from a WMI row. Both fields start as empty strings, and the
 * one-argument constructor leaves the value empty.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class SystemComponentProperty
	{
		private string name = "";

		private string value = "";

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		public SystemComponentProperty(string name)
		{
			this.name = name;
		}

		public SystemComponentProperty(string name, string value)
		{
			this.name = name;
			this.value = value;
		}
	}
}
