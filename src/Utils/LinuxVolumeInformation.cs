using System;
using System.IO;
using System.Text;
using System.Xml;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// Provides information about a mounted Linux volume filesystem.
	/// </summary>
	internal class LinuxVolumeInformation
	{
		private long m_VolumeSize;

		private string m_Device = "";
		private string m_FileSystemType = "";
		private string m_IdentifierData = "";
		private string m_Model = "";
		private string m_MountPoint = "/";
		private string m_VolumeUuid = "";

		/// <summary>
		/// Constructor identifies root on a native Linux filesystem.
		/// </summary>
		internal LinuxVolumeInformation()
		{
			InitializeFstabData();
			InitializeMtabData();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="mountPoint">A Linux mount point.</param>
		internal LinuxVolumeInformation(string mountPoint)
		{
			m_MountPoint = mountPoint;
			InitializeFstabData();
			InitializeMtabData();
		}

		/// <summary>
		/// Initializes data gathered from the /etc/fstab file.
		/// </summary>
		private void InitializeFstabData()
		{
			string[] fstabLines = File.ReadAllLines("/etc/fstab");
			foreach (string fstabLine in fstabLines)
			{
				if (!fstabLine.StartsWith("#", StringComparison.Ordinal))
				{
					string[] splitLine = fstabLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					if ((splitLine.Length >= 3) && (splitLine[1] == m_MountPoint))
					{
						if (fstabLine.StartsWith("UUID=", StringComparison.OrdinalIgnoreCase))
						{
							m_VolumeUuid = splitLine[0].Substring(5);
							m_IdentifierData = m_VolumeUuid;
						}

						m_FileSystemType = splitLine[2];
						break;
					}
				}
			}
		}

		/// <summary>
		/// Initializes data gathered from the /etc/mtab file.
		/// </summary>
		private void InitializeMtabData()
		{
			string[] mtabLines = File.ReadAllLines("/etc/mtab");
			foreach (string mtabLine in mtabLines)
			{
				if (!mtabLine.StartsWith("#", StringComparison.Ordinal))
				{
					string[] splitLine = mtabLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					if ((splitLine.Length >= 3) && (splitLine[1] == m_MountPoint))
					{
						m_Device = splitLine[0];
						m_FileSystemType = splitLine[2];
						break;
					}
				}
			}

			if (!string.IsNullOrEmpty(VolumeName) && Directory.Exists(DeviceByUuidDirectoryPath))
			{
				foreach (string filePath in Directory.GetFiles(DeviceByUuidDirectoryPath))
				{
					CommandProcessor commandProcessor = new CommandProcessor();
					commandProcessor.Arguments = filePath;
					commandProcessor.Command = "readlink";
					commandProcessor.Directories = CommandProcessor.GeneratePredefinedDirectoryList(PredefinedCommandDirectorySets.UnixBin);
					commandProcessor.Run();
					if (commandProcessor.StandardOutput.Trim().EndsWith(VolumeName, StringComparison.Ordinal))
					{
						m_VolumeUuid = System.IO.Path.GetFileName(filePath);
						m_IdentifierData = m_VolumeUuid;
						break;
					}
				}
			}

			if (File.Exists(ModelFilePath))
				m_Model = File.ReadAllText(ModelFilePath);

			DriveInfo driveInfo = new DriveInfo(m_MountPoint);
			m_VolumeSize = driveInfo.TotalSize;

			if (string.IsNullOrEmpty(m_IdentifierData))
				m_IdentifierData = m_Model + XmlConvert.ToString(m_VolumeSize) + m_FileSystemType;
		}

		/// <summary>
		/// Device name.
		/// </summary>
		internal string Device
		{
			get
			{
				return m_Device;
			}
		}

		/// <summary>
		/// Returns the path to the directory keeping track of device UUIDs.
		/// </summary>
		internal string DeviceByUuidDirectoryPath
		{
			get
			{
				return "/dev/disk/by-uuid";
			}
		}

		/// <summary>
		/// Determines the drive name from the volume name, i.e. "sda" from "sda5".
		/// </summary>
		internal string DriveName
		{
			get
			{
				if (string.IsNullOrEmpty(VolumeName))
					return "";

				StringBuilder driveName = new StringBuilder();
				foreach (char c in VolumeName.ToCharArray())
				{
					if (Char.IsDigit(c))
						break;

					driveName.Append(c);
				}

				return driveName.ToString();
			}
		}

		/// <summary>
		/// The file system type for the volume.
		/// </summary>
		internal string FileSystemType
		{
			get
			{
				return m_FileSystemType;
			}
		}

		/// <summary>
		/// The identifier data.
		/// </summary>
		internal string IdentifierData
		{
			get
			{
				return m_IdentifierData;
			}
		}

		/// <summary>
		/// The device model string.
		/// </summary>
		internal string Model
		{
			get
			{
				return m_Model;
			}
		}

		/// <summary>
		/// Returns the path to the model file.
		/// </summary>
		internal string ModelFilePath
		{
			get
			{
				return "/sys/block/" + DriveName + "/device/model";
			}
		}

		/// <summary>
		/// The mount point for the volume.
		/// </summary>
		internal string MountPoint
		{
			get
			{
				return m_MountPoint;
			}
		}

		/// <summary>
		/// The mount point for the volume, formatted for use in XML attributes.
		/// </summary>
		internal string MountPointFormattedForXmlAttributes
		{
			get
			{
				if (string.IsNullOrEmpty(m_MountPoint))
					return "";

				if (m_MountPoint != "/")
					return "root" + m_MountPoint.Replace("/", "-").Replace(" ", "_");
				else
					return "root";
			}
		}

		/// <summary>
		/// The volume name portion of the Device.
		/// </summary>
		internal string VolumeName
		{
			get
			{
				return Device.Replace("/dev/", "");
			}
		}

		/// <summary>
		/// The disk volume size.
		/// </summary>
		internal double VolumeSize
		{
			get
			{
				return m_VolumeSize;
			}
		}

		/// <summary>
		/// The volume UUID.
		/// </summary>
		internal string VolumeUuid
		{
			get
			{
				return m_VolumeUuid;
			}
		}
	}
}
