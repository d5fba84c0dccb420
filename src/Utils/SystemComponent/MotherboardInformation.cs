/*
 * Reads the board manufacturer, product and serial number from one WMI query and keeps each as a
 * single string. A value stays empty if no matching property passes the base filter, and if
 * several board rows come back, the last one read wins.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class MotherboardInformation : SystemComponent
	{
		private string manufacturer = "";

		private string product = "";

		private string serialNumber = "";

		public string Manufacturer => manufacturer;

		public string Product => product;

		public string SerialNumber => serialNumber;

		public MotherboardInformation()
			: base(GetQueries())
		{
			// Initialize has to run before the loop, because it is what fills base.Properties.
			Initialize();
			using (System.Collections.Generic.List<SystemComponentProperty>.Enumerator enumerator = base.Properties.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SystemComponentProperty current = enumerator.Current;
					switch (current.Name)
					{
					case "Manufacturer":
						manufacturer = current.Value;
						break;
					case "Product":
						product = current.Value;
						break;
					case "SerialNumber":
						serialNumber = current.Value;
						break;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_BaseBoard"
			};
		}
	}
}
