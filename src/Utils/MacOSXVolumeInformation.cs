using System;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// Provides information about a mounted Mac OS X volume filesystem.
	/// </summary>
	internal class MacOSXVolumeInformation
	{
		private MacOSXVolumeInformation()
		{
		}

		internal static string GetSerialString()
		{
			string serialNumber = string.Empty;

			CommandProcessor commandProcessor = new CommandProcessor();
			commandProcessor.Command = "system_profiler";
			commandProcessor.Arguments = "SPSerialATADataType";
			commandProcessor.RunAsyncRead();

			if (string.IsNullOrEmpty(commandProcessor.StandardOutput))
			{
				return string.Empty;
			}

			bool match = false;
			string searchString = commandProcessor.StandardOutput;
			// Only the first "Serial Number:" in the output is used.
			int start_pos = searchString.IndexOf("Serial Number:");
			if (start_pos != -1)
			{
				// This skips the 14 characters of "Serial Number:". TrimStart(null) then strips
				// the whitespace after the colon.
				start_pos += 14;
				// A serial on a final line with no trailing newline yields an empty result.
				int end_pos = searchString.IndexOf(Environment.NewLine, start_pos);
				if (end_pos != -1)
				{
					serialNumber = searchString.Substring(start_pos, end_pos - start_pos);
					serialNumber = serialNumber.TrimStart(null);
					match = true;
				}
			}

			if (!match)
				return string.Empty;
			else
				return serialNumber;
		}
	}
}
