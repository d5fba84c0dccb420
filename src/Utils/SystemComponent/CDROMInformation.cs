namespace com.garravan.Client.Utils.SystemComponent
{
	public class CDROMInformation : SystemComponent
	{
		private System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

		public System.Collections.Generic.List<string> Names => names;

		public CDROMInformation()
			: base(GetQueries())
		{
			Initialize();
			using (System.Collections.Generic.List<SystemComponentProperty>.Enumerator enumerator = base.Properties.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SystemComponentProperty current = enumerator.Current;
					if (current.Name == "Name")
					{
						names.Add(current.Value);
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_CDROMDrive"
			};
		}
	}
}
