using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

class ProcessRunner
{
    private int _timeout;
    private string _arguments = "";
    private string _fileName = "";
    private List<string> _searchPaths = new List<string>();
    private string _output = "";
    private string _error = "";

    internal ProcessRunner() { }

    internal string Arguments
    {
        get { return _arguments; }
        set { _arguments = value; }
    }

    internal string FileName
    {
        get { return _fileName; }
        set { _fileName = value; }
    }

    internal List<string> SearchPaths
    {
        get { return _searchPaths; }
        set { _searchPaths = value; }
    }

    /// <summary>
    /// Gets the file name that will be used to run the process.
    /// </summary>
    internal string ResolvedFileName
    {
        get
        {
            foreach (string path in SearchPaths)
                if (File.Exists(Path.Combine(path, _fileName)))
                    return Path.Combine(path, _fileName);

            return _fileName;
        }
    }

    /// <summary>
    /// Gets the standard output as a result of running the process.
    /// </summary>
    internal string Output
    {
       get { return _output; }
    }

    /// <summary>
    /// Gets the standard error as a result of running the process.
    /// </summary>
    internal string Error
    {
        get{return _error;}
    }

    /// <summary>
    /// Gets or sets how long the executing process will be waited on before deemed non-responsive.
    /// </summary>
    internal int TimeoutMs
    {
        get { return _timeout; }
        set { _timeout = value; }
    }

    #region Methods

    /// <summary>
    /// Runs the process using the provided parameters.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand)]
    internal void RunWithTimeout()
    {
        using (Process p = Process.Start(new ProcessStartInfo(this.ResolvedFileName, this._arguments) 
                                    { UseShellExecute = false, 
                                      RedirectStandardError = true, 
                                      RedirectStandardOutput = true, 
                                      WindowStyle = ProcessWindowStyle.Hidden, 
                                      CreateNoWindow = true}))
        {
            using (StreamReader sr = p.StandardOutput)
            {
                Task<string> error = p.StandardError.ReadToEndAsync();
                Task<string> output = sr.ReadToEndAsync();
                if (_timeout > 0)
                {
                    if (!p.WaitForExit(_timeout))
                        p.Kill(true);
                }
                else
                    p.WaitForExit();
                _output = output.Result;
                _error = error.Result;
            }
        }
    }

    /// <summary>
    /// Runs the process using the provided parameters, capturing its standard output and standard error asynchronously.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand)]
    internal void RunCapturingOutput()
    {
        using(Process process = new Process())
        {
            OutputCapture outputCapture = new OutputCapture();
            try
            {
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.FileName = this.ResolvedFileName;
                process.StartInfo.RedirectStandardError = true;
                outputCapture.stdErrText = new StringBuilder();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                outputCapture.stdOutText = new StringBuilder();
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.Arguments = Arguments;
                outputCapture.outputDone = new AutoResetEvent(false);
                ErrorCapture errorCapture = new ErrorCapture();
                errorCapture.outputCapture = outputCapture;
                errorCapture.errorDone = new AutoResetEvent(false);
                try
                {
                    process.OutputDataReceived += errorCapture.outputCapture.OnOutputReceived;
                    process.ErrorDataReceived += errorCapture.OnErrorReceived;
                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();
                    if (errorCapture.outputCapture.outputDone.WaitOne())
                        if (errorCapture.errorDone.WaitOne())
                        {
                            _error = errorCapture.outputCapture.stdErrText.ToString();
                            _output = errorCapture.outputCapture.stdOutText.ToString();
                            return;
                        }
                }
                finally
                {
                    if(errorCapture.errorDone!=null)
                    {
                        errorCapture.errorDone.Dispose();
                    }
                }
            }
            finally
            {
                if(outputCapture.outputDone!=null)
                {
                    outputCapture.outputDone.Dispose();
                }
            }
        }
    }
    #endregion
    #region Static methods

    internal static List<string> GetSearchPaths(PredefinedCommandDirectorySets pathType)
    {
        List<string> validPaths = new List<string>();
        if (pathType == default(PredefinedCommandDirectorySets))
        {
            validPaths.Add(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
        }
        else if ((int)pathType == LookupTables.GetInt(3))
        {
            validPaths.Add(StringResources.LookupString(41179));
            validPaths.Add(StringResources.LookupString(41153));
        }
        return validPaths;
    }
    #endregion
    #region Nested Type: OutputCapture

    private sealed class OutputCapture
    {
        #region Fields

        public StringBuilder stdOutText;
        public StringBuilder stdErrText;
        public AutoResetEvent outputDone;
        #endregion
        #region Constructors and Destructors
        public OutputCapture()
        {
        }
        #endregion

        #region Event handling and callbacks
        internal void OnOutputReceived(object sender, DataReceivedEventArgs e)
        {
            if(e.Data==null)
            {
                outputDone.Set();
            }
            else
            {
                stdOutText.AppendLine(e.Data);
            }
        }
        #endregion
    }

    #endregion
    #region Nested Type: ErrorCapture

    private sealed class ErrorCapture
    {
        #region Fields
        public AutoResetEvent errorDone;
        public OutputCapture outputCapture;
        #endregion
        #region Constructors and Destructors
        public ErrorCapture()
        {
        }
        #endregion
        #region Event handling and callbacks
        internal void OnErrorReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data == null)
            {
                errorDone.Set();
            }
            else
            {
                outputCapture.stdErrText.AppendLine(e.Data);
            }
        }
        #endregion
    }

    #endregion
}
