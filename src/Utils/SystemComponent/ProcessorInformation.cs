/*
 * Collects the description, name and processor ID of each processor row from WMI into lists, and
 * keeps one manufacturer string. The lists grow in row order. A row with any empty field is
 * dropped whole by the base filter, so a kept row adds to every list whose field it returned.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class ProcessorInformation : SystemComponent
	{
		private System.Collections.Generic.List<string> descriptions = new System.Collections.Generic.List<string>();

		private System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

		private System.Collections.Generic.List<string> processorIds = new System.Collections.Generic.List<string>();

		private string manufacturer = "";

		public System.Collections.Generic.List<string> Descriptions => descriptions;

		public System.Collections.Generic.List<string> Names => names;

		public System.Collections.Generic.List<string> ProcessorIds => processorIds;

		public string Manufacturer => manufacturer;

		public ProcessorInformation()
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
					case "Description":
						descriptions.Add(current.Value);
						break;
					case "Name":
						names.Add(current.Value);
						break;
					case "ProcessorId":
						processorIds.Add(current.Value);
						break;
					case "Manufacturer":
						// The manufacturer is overwritten for each row, so with several processors
						// the value from the last kept row is stored.
						manufacturer = current.Value;
						break;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_Processor"
			};
		}
	}
}
