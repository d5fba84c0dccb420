/*
 * Reads the operating system serial number from a single WMI query into one string. It stays empty
 * if no row passes the filter, and with several rows the last one read is kept.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class OperatingSystemInformation : SystemComponent
	{
		private string serialNumber = "";

		public string SerialNumber => serialNumber;

		public OperatingSystemInformation()
			: base(GetQueries())
		{
			Initialize();
			using (System.Collections.Generic.List<SystemComponentProperty>.Enumerator enumerator = base.Properties.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SystemComponentProperty current = enumerator.Current;
					if (current.Name == "SerialNumber")
					{
						serialNumber = current.Value;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_OperatingSystem"
			};
		}
	}
}
