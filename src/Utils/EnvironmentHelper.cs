using System;
using System.Reflection;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// Provides information about the current environment, including detection of Mono. This class is not designed to be thread-safe, so if multiple threads are going to access methods of this class,
	/// the InitializeMonoInformation method needs to be called synchronously from the main thread before any threads try to read any information.
	/// </summary>
	internal static class EnvironmentHelper
	{
		private static RecognizedPlatforms? m_CurrentPlatform;
		private static bool? m_IsRunningInMono;
		private static string m_MonoVersionString = "";
		private static Version m_MonoVersion = null;

		/// <summary>
		/// The current operating system platform. This information doesn't take Mono into account.
		/// </summary>
		internal static RecognizedPlatforms CurrentPlatform
		{
			get
			{
				// This runs the Mono probe on every read, which resets m_MonoVersionString and
				// then fills it in again.
				InitializeMonoInformation();

				// After the first read the platform is cached, so uname runs at most once per
				// process when called from one thread.
				if ((m_CurrentPlatform == null) || (m_CurrentPlatform.HasValue == false))
				{
					switch (System.Environment.OSVersion.Platform)
					{
						// The Unix ID does not tell Unix flavours apart, so uname decides. A
						// Darwin result still maps to MacOSX.
						case PlatformID.Unix:
							m_CurrentPlatform = DetermineUnixPlatform();
							break;
						case PlatformID.MacOSX:
							m_CurrentPlatform = RecognizedPlatforms.MacOSX;
							break;
						// Every other PlatformID counts as Windows.
						default:
							m_CurrentPlatform = RecognizedPlatforms.Windows;
							break;
					}
				}

				return m_CurrentPlatform.Value;
			}
		}

		/// <summary>
		/// Indicates that the current application is running inside the Mono CLR, not the standard .NET CLR. This property must be accessed from the main thread synchronously to prevent race conditions
		/// with multiple threads.
		/// </summary>
		internal static bool IsRunningInMono
		{
			get
			{
				if ((m_IsRunningInMono == null) || (m_IsRunningInMono.HasValue == false))
				{
					InitializeMonoInformation();
				}

				return m_IsRunningInMono.Value;
			}
		}

		/// <summary>
		/// If the IsRunningInMono property is true, then this property returns a Version object representing the mono version number.
		/// </summary>
		internal static Version MonoVersion
		{
			get
			{
				// This can still be null under Mono when the display name was missing or could not
				// be parsed.
				if (!IsRunningInMono)
					return null;

				if (m_MonoVersion == null)
					InitializeMonoInformation();

				return m_MonoVersion;
			}
		}

		/// <summary>
		/// If the IsRunningInMono property is true, then this property returns a version number as a string, which will include any release candidate information.
		/// </summary>
		internal static string MonoVersionString
		{
			get
			{
				// Returns "Unknown" under Mono when the display name method is not found.
				if (!IsRunningInMono)
					return "";

				return m_MonoVersionString;
			}
		}

		/// <summary>
		/// Formats a unix-based path for use in XML attributes. Every colon (:) in the path will be changed to an underscore (_). Every forward slash (/) in the path will be changed to a dash (-). If the
		/// path is the root path, "root" will be returned.
		/// </summary>
		/// <param name="path">A unix-based path.</param>
		/// <returns>The formatted path.</returns>
		internal static string FormatUnixPathForXmlAttribute(string path)
		{
			if (string.IsNullOrEmpty(path))
				return "";

			string returnString = path.Replace(':', '_');
			// Colons are replaced before the prefix is added. For example, "/a:b" becomes
			// "root-a_b" off Windows, and "C:/x" becomes "C_-x" on Windows.
			if (CurrentPlatform != RecognizedPlatforms.Windows)
			{
				if (path == "/")
					return "root";
				else
					returnString = "root" + returnString;
			}
			
			returnString = returnString.Replace('/', '-');
			return returnString;
		}

		/// <summary>
		/// Determines if the actual mono version is greater than or equal to the minimum supplied version number.
		/// </summary>
		/// <param name="minimumVersion">The minimum version number required to return true.</param>
		/// <returns>True if the actual mono version is greater than or equal to the minimum supplied version number, and False otherwise.</returns>
		internal static bool IsAtLeastMonoVersion(string minimumVersion)
		{
			// Version parsing throws for malformed text, and for a single component such as "3",
			// because at least major.minor is required.
			return IsAtLeastMonoVersion(new Version(minimumVersion));
		}

		/// <summary>
		/// Determines if the actual mono version is greater than or equal to the minimum supplied version number.
		/// </summary>
		/// <param name="minimumVersion">The minimum version number required to return true.</param>
		/// <returns>True if the actual mono version is greater than or equal to the minimum supplied version number, and False otherwise.</returns>
		internal static bool IsAtLeastMonoVersion(Version minimumVersion)
		{
			if (!IsRunningInMono || (m_MonoVersion == null))
				return false;

			// Missing Version components count as -1. So an actual "2.10" is below a minimum of
			// "2.10.0", while "2.10.8" meets "2.10".
			return (m_MonoVersion >= minimumVersion);
		}

		/// <summary>
		/// Throws a PlatformNotSupportedException exception if the current platform isn't one of the supplied platforms.
		/// </summary>
		/// <param name="supportedPlatforms">A list of supported platforms.</param>
		internal static void ThrowExceptionIfNotSupported(RecognizedPlatforms[] supportedPlatforms)
		{
			bool found = false;
			// An empty array always throws, because nothing can match.
			foreach (RecognizedPlatforms supportedPlatform in supportedPlatforms)
			{
				if (CurrentPlatform == supportedPlatform)
				{
					found = true;
					break;
				}
			}

			if (!found)
				throw new PlatformNotSupportedException();
		}

		private static RecognizedPlatforms DetermineUnixPlatform()
		{
			CommandProcessor commandProcessor = new CommandProcessor();
			commandProcessor.Command = "uname";
			commandProcessor.Directories = CommandProcessor.GeneratePredefinedDirectoryList(PredefinedCommandDirectorySets.UnixBin);
			commandProcessor.Run();
			// Trim drops uname's trailing newline. Any unlisted kernel name falls through to
			// OtherUnix.
			switch (commandProcessor.StandardOutput.Trim())
			{
				case "Darwin":
					return RecognizedPlatforms.MacOSX;
				case "FreeBSD":
					return RecognizedPlatforms.FreeBSD;
				case "Linux":
					return RecognizedPlatforms.Linux;
				case "NetBSD":
					return RecognizedPlatforms.NetBSD;
				case "OpenBSD":
					return RecognizedPlatforms.OpenBSD;
				case "SunOS":
					return RecognizedPlatforms.Solaris;
			}

			return RecognizedPlatforms.OtherUnix;
		}

		private static void InitializeMonoInformation()
		{
			m_MonoVersionString = "Unknown";

			// Mono.Runtime exists only in Mono's core library, so finding it identifies Mono.
			Type monoRuntime = Type.GetType("Mono.Runtime");
			m_IsRunningInMono = (monoRuntime != null);
			if (monoRuntime != null)
			{
				MethodInfo legacyMonoDisplayNameMethod = monoRuntime.GetMethod("GetDisplayName", BindingFlags.NonPublic | BindingFlags.Static);
				if (legacyMonoDisplayNameMethod != null)
				{
					m_MonoVersionString = (string)legacyMonoDisplayNameMethod.Invoke(null, null);
					try
					{
						string version = m_MonoVersionString;
						// The version is the text before the first space, so "2.10.8 (tarball)"
						// gives "2.10.8".
						if (version.Contains(" "))
							version = version.Substring(0, version.IndexOf(" "));

						// A parse failure is swallowed, and m_MonoVersion keeps its previous
						// value, which is null on the first failure.
						m_MonoVersion = new Version(version);
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}
}
