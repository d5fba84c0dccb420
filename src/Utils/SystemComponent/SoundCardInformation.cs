/*
 * Collects the product name of each sound device WMI reports into a list, adding one entry per row
 * that passes the base filter. Entries follow the query's row order, and duplicates are not
 * removed.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class SoundCardInformation : SystemComponent
	{
		private System.Collections.Generic.List<string> productNames = new System.Collections.Generic.List<string>();

		public System.Collections.Generic.List<string> ProductNames => productNames;

		public SoundCardInformation()
			: base(GetQueries())
		{
			Initialize();
			using (System.Collections.Generic.List<SystemComponentProperty>.Enumerator enumerator = base.Properties.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SystemComponentProperty current = enumerator.Current;
					if (current.Name == "ProductName")
					{
						productNames.Add(current.Value);
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_SoundDevice"
			};
		}
	}
}
