/*
 * Collects the name and video processor of each display controller WMI reports into two lists.
 * Rows come through the base filter, so a controller with any empty field contributes nothing.
 * Values are lowercased and appear in query order.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class VideoCardInformation : SystemComponent
	{
		private System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

		private System.Collections.Generic.List<string> videoProcessors = new System.Collections.Generic.List<string>();

		public System.Collections.Generic.List<string> Names => names;

		public System.Collections.Generic.List<string> VideoProcessors => videoProcessors;

		public VideoCardInformation()
			: base(GetQueries())
		{
			Initialize();
			using (System.Collections.Generic.List<SystemComponentProperty>.Enumerator enumerator = base.Properties.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SystemComponentProperty current = enumerator.Current;
					// Both lists are filled from the same kept rows, so entry i of each describes
					// the same controller as long as every kept row returned both fields.
					switch (current.Name)
					{
					case "Name":
						names.Add(current.Value);
						break;
					case "VideoProcessor":
						videoProcessors.Add(current.Value);
						break;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			return new string[1]
			{
				"SELECT * FROM Win32_VideoController"
			};
		}
	}
}
