/*
 * Looks up the current user's account in WMI by user name and domain and stores its SID string.
 * The SID stays empty if the query fails or returns nothing usable.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class UserAccountInformation : SystemComponent
	{
		private string sid = "";

		public string SID => sid;

		public UserAccountInformation()
			: base(GetQueries())
		{
			Initialize();
			using (System.Collections.Generic.List<SystemComponentProperty>.Enumerator enumerator = base.Properties.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SystemComponentProperty current = enumerator.Current;
					if (current.Name == "SID")
					{
						sid = current.Value;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_UserAccount WHERE Name = '" + EscapeWql(System.Environment.UserName) + "' AND Domain = '" + EscapeWql(System.Environment.UserDomainName) + "'"
			};
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
		/// not doubled again; for example, a'b becomes a\'b.
		/// </summary>
		private static string EscapeWql(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}
	}
}
