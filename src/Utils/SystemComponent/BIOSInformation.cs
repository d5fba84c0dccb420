namespace com.garravan.Client.Utils.SystemComponent
{
	public class BIOSInformation : SystemComponent
	{
		private System.Collections.Generic.List<string> versions = new System.Collections.Generic.List<string>();

		public System.Collections.Generic.List<string> Versions => versions;

		public BIOSInformation()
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
					case "Version":
					case "SMBIOSBIOSVersion":
						versions.Add(current.Value);
						break;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_BIOS"
			};
		}
	}
}
