/*
 * Lists the name, MAC address and description of each IP-enabled network adapter configuration
 * that WMI reports. The base query pass fills the shared property list. This class's override of
 * the row filter adds one more rejection test on top of the base empty-value rule, and any field
 * that fails it discards its whole adapter row.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class NetworkInterfaceInformation : SystemComponent
	{
		private System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

		private System.Collections.Generic.List<string> macAddresses = new System.Collections.Generic.List<string>();

		private System.Collections.Generic.List<string> descriptions = new System.Collections.Generic.List<string>();

		public System.Collections.Generic.List<string> Names => names;

		public System.Collections.Generic.List<string> MACAddresses => macAddresses;

		public System.Collections.Generic.List<string> Descriptions => descriptions;

		public NetworkInterfaceInformation()
			: base(GetQueries())
		{
			Initialize();
			using (System.Collections.Generic.List<SystemComponentProperty>.Enumerator enumerator = base.Properties.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SystemComponentProperty current = enumerator.Current;
					switch (current.Name)
					{
					case "Name":
						names.Add(current.Value);
						break;
					case "MACAddress":
						macAddresses.Add(current.Value);
						break;
					case "Description":
						descriptions.Add(current.Value);
						break;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE"
			};
		}

		/// <summary>
		/// The base class calls this for each processed field value and drops the entire row on
		/// true. Otherwise it falls back to the base rule that rejects empty values.
		/// </summary>
		protected override bool ShouldIgnore(string value)
		{
			if (value.Contains("VMnet"))
			{
				return true;
			}
			return base.ShouldIgnore(value);
		}
	}
}
