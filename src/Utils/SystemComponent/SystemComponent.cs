/*
 * Runs a fixed set of WMI queries and flattens every accepted result row into one list of
 * name/value properties, which subclasses read after calling Initialize. Each value is lowercased
 * and has one looked-up substring removed before ShouldIgnore checks it. Failures are swallowed,
 * so a failing query just adds nothing.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public abstract class SystemComponent
	{
		private string[] queries;

		private System.Collections.Generic.List<SystemComponentProperty> properties = new System.Collections.Generic.List<SystemComponentProperty>();

		protected System.Collections.Generic.List<SystemComponentProperty> Properties => properties;

		protected SystemComponent(string[] wmiQueries)
		{
			queries = wmiQueries;
		}

		/// <summary>
		/// A row's properties are staged in rowProperties and appended only after every field
		/// passes, so one rejected value drops its whole row. The ignored flag is reset for each
		/// row for this reason. An exception from the query or its enumeration ends this query
		/// silently and keeps the rows already appended.
		/// </summary>
		private void RunQuery(string query)
		{
			bool ignored = false;
			string text = "";
			try
			{
				using (WmiQuery wmiQuery = new WmiQuery())
				{
					using (System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>.Enumerator enumerator = wmiQuery.Query(query).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							System.Collections.Generic.Dictionary<string, string> row = enumerator.Current;
							ignored = false;
							System.Collections.Generic.List<SystemComponentProperty> rowProperties = new System.Collections.Generic.List<SystemComponentProperty>();
							using (System.Collections.Generic.Dictionary<string, string>.Enumerator enumerator2 = row.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									System.Collections.Generic.KeyValuePair<string, string> field = enumerator2.Current;
									try
									{
										if (string.IsNullOrEmpty(field.Value))
										{
											text = "";
										}
										else
										{
											text = field.Value.ToLowerInvariant();
											text = text.Replace(StringResources.LookupString(55161), "");
										}
									}
									catch (System.Exception)
									{
										text = "";
									}
									if (ShouldIgnore(text))
									{
										ignored = true;
										break;
									}
									rowProperties.Add(new SystemComponentProperty(field.Key, text));
								}
							}
							if (!ignored)
							{
								properties.InsertRange(properties.Count, rowProperties);
							}
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		protected void Initialize()
		{
			foreach (string query in queries)
			{
				// Null or empty entries are skipped, and queries run in array order, which is also
				// the order their rows land in Properties.
				if (!string.IsNullOrEmpty(query))
				{
					RunQuery(query);
				}
			}
		}

		protected virtual bool ShouldIgnore(string value)
		{
			return string.IsNullOrEmpty(value);
		}
	}
}
