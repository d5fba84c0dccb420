/*
 * Gathers disk drive models and serial numbers from WMI, plus volume serial numbers on older
 * systems, into three string lists. The constructor passes a version-dependent query set to the
 * base class and runs it with Initialize. It then sorts the flattened name/value properties into
 * the lists by property name. Values arrive lowercased and in the order the rows were returned,
 * and duplicates are kept.
 */
namespace com.garravan.Client.Utils.SystemComponent
{
	public class HardDriveInformation : SystemComponent
	{
		private System.Collections.Generic.List<string> models = new System.Collections.Generic.List<string>();

		private System.Collections.Generic.List<string> serialNumbers = new System.Collections.Generic.List<string>();

		private System.Collections.Generic.List<string> volumeSerialNumbers = new System.Collections.Generic.List<string>();

		public System.Collections.Generic.List<string> Models => models;

		public System.Collections.Generic.List<string> SerialNumbers => serialNumbers;

		public System.Collections.Generic.List<string> VolumeSerialNumbers => volumeSerialNumbers;

		public HardDriveInformation()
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
					case "Model":
						models.Add(current.Value);
						break;
					case "SerialNumber":
						serialNumbers.Add(current.Value);
						break;
					case "VolumeSerialNumber":
						volumeSerialNumbers.Add(current.Value);
						break;
					}
				}
			}
		}

		private static string[] GetQueries()
		{
			// When the reported OS major version is 10 or above, the logical-disk query is left
			// out, so VolumeSerialNumbers stays empty unless another query yields a property of
			// that name.
			if (System.Environment.OSVersion.Version.Major >= 10)
			{
				return new string[2]
				{
					"SELECT * FROM Win32_DiskDrive WHERE MediaType = \"Fixed hard disk media\"",
					StringResources.LookupString(54293)
				};
			}
			return new string[3]
			{
				"SELECT * FROM Win32_DiskDrive WHERE MediaType = \"Fixed hard disk media\"",
				"SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType = 3",
				StringResources.LookupString(54293)
			};
		}
	}
}
