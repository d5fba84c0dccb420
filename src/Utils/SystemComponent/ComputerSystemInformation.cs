namespace com.garravan.Client.Utils.SystemComponent
{
	public class ComputerSystemInformation : SystemComponent
	{
		private string manufacturer = "";

		private string model = "";

		public string Manufacturer => manufacturer;

		public string Model => model;

		public ComputerSystemInformation()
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
					case "Manufacturer":
						manufacturer = current.Value;
						break;
					case "Model":
						model = current.Value;
						break;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_ComputerSystem"
			};
		}
	}
}
