using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// Provides programmatic access to command line based programs.
	/// </summary>
	internal class CommandProcessor
	{
		private int m_TimeOutSeconds = 0;

		private string m_Arguments = "";
		private string m_Command = "";
		private List<string> m_Directories = new List<string>();
		private string m_StandardOutput = "";
		private string m_StandardError = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		internal CommandProcessor()
		{
		}

		/// <summary>
		/// The command line arguments (optional).
		/// </summary>
		internal string Arguments
		{
			get
			{
				return m_Arguments;
			}
			set
			{
				m_Arguments = value;
			}
		}

		/// <summary>
		/// The command, excluding any optional arguments (required).
		/// </summary>
		internal string Command
		{
			get
			{
				return m_Command;
			}
			set
			{
				m_Command = value;
			}
		}

		/// <summary>
		/// A list of directories that will be searched for the Command property.
		/// </summary>
		internal List<string> Directories
		{
			get
			{
				return m_Directories;
			}
			set
			{
				m_Directories = value;
			}
		}

		/// <summary>
		/// Returns the full path (if found) to the Command property value.
		/// </summary>
		internal string CommandPath
		{
			get
			{
				foreach (string directory in Directories)
				{
					if (File.Exists(Path.Combine(directory, m_Command)))
						return Path.Combine(directory, m_Command);
				}

				return m_Command;
			}
		}

		/// <summary>
		/// The standard output as plain text.
		/// </summary>
		internal string StandardOutput
		{
			get
			{
				return m_StandardOutput;
			}
		}

		/// <summary>
		/// The standard error as plain text.
		/// </summary>
		internal string StandardError
		{
			get
			{
				return m_StandardError;
			}
		}

		/// <summary>
		/// Seconds before terminating the process. Set to 0 for no timeout.
		/// </summary>
		internal int TimeOutSeconds
		{
			get
			{
				return m_TimeOutSeconds;
			}
			set
			{
				m_TimeOutSeconds = value;
			}
		}

		/// <summary>
		/// Run the command synchronously.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand)]
		internal void Run()
		{
			ProcessStartInfo ProcessInfo;

			ProcessInfo = new ProcessStartInfo(CommandPath, m_Arguments);
			ProcessInfo.UseShellExecute = false;
			ProcessInfo.RedirectStandardError = true;
			ProcessInfo.RedirectStandardOutput = true;
			ProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;
			ProcessInfo.CreateNoWindow = true;
			using (Process ProcessObj = Process.Start(ProcessInfo))
			{
				using (StreamReader reader = ProcessObj.StandardOutput)
				{
					Task<string> error = ProcessObj.StandardError.ReadToEndAsync();
					Task<string> output = reader.ReadToEndAsync();
					if (m_TimeOutSeconds > 0)
					{
						if (!ProcessObj.WaitForExit(m_TimeOutSeconds * 1000))
							ProcessObj.Kill(true);
					}
					else
						ProcessObj.WaitForExit();
					m_StandardOutput = output.Result;
					m_StandardError = error.Result;
				}
			}
		}

		/// <summary>
		/// Run the command asynchronously, returning the output when the command completes, same as the synchronous method. Use this method when you are redirecting both 
		/// standard output and standard error and need to prevent a blocking condition caused by one of the two filling its buffer.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand)]
		internal void RunAsyncRead()
		{
			using (Process _Process = new Process())
			{
				StringBuilder output = new StringBuilder();
				StringBuilder error = new StringBuilder();
				_Process.StartInfo.FileName = CommandPath;
				_Process.StartInfo.Arguments = m_Arguments;
				_Process.StartInfo.UseShellExecute = false;
				_Process.StartInfo.RedirectStandardOutput = true;
				_Process.StartInfo.RedirectStandardError = true;
				_Process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				_Process.StartInfo.CreateNoWindow = true;
				using (AutoResetEvent outputWaitHandle = new AutoResetEvent(false))
				{
					using (AutoResetEvent errorWaitHandle = new AutoResetEvent(false))
					{
						_Process.OutputDataReceived += (sender, e) =>
						{
							if (e.Data == null)
							{
								outputWaitHandle.Set();
							}
							else
							{
								output.AppendLine(e.Data);
							}
						};

						_Process.ErrorDataReceived += (sender, e) =>
						{
							if (e.Data == null)
							{
								errorWaitHandle.Set();
							}
							else
							{
								error.AppendLine(e.Data);
							}
						};

						_Process.Start();
						_Process.BeginOutputReadLine();
						_Process.BeginErrorReadLine();
						_Process.WaitForExit();

						if (outputWaitHandle.WaitOne() && errorWaitHandle.WaitOne())
						{
							m_StandardError = error.ToString();
							m_StandardOutput = output.ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// Generates a common set of predefined directory lists which can be used with the Directories property.
		/// </summary>
		/// <param name="directorySet">The platform support to include in the list.</param>
		/// <returns>A list of directories.</returns>
		internal static List<string> GeneratePredefinedDirectoryList(PredefinedCommandDirectorySets directorySet)
		{
			List<string> returnValue = new List<string>();
			switch (directorySet)
			{
				case PredefinedCommandDirectorySets.ApplicationDirectory:
					returnValue.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location));
					break;
				case PredefinedCommandDirectorySets.UnixBin:
					returnValue.Add("/bin");
					returnValue.Add("/usr/bin");
					break;
			}

			return returnValue;
		}
	}
}
