using System;
using System.IO;
using System.Reflection;

/// <summary>
/// Provides information about the runtime environment; 
/// this class cannot be inherited.
/// </summary>
internal static class PlatformInfo
{
    static PlatformInfo()
    {
        _currentPlatform = null;
        _isMono = null;
        _versionString = "";
        _monoVersion = null;
    }

    static RecognizedPlatforms? _currentPlatform;
    static bool? _isMono;
    static string _versionString;
    static Version _monoVersion;

    internal static RecognizedPlatforms PlatformKind
    {
        get {
            DetectMono();
            if (_currentPlatform == null)
            {
                PlatformID platId = Environment.OSVersion.Platform;

                switch (platId)
                {
                    case PlatformID.Unix:
                        _currentPlatform = DetectUnixPlatform();
                        break;
                    case PlatformID.MacOSX:
                        _currentPlatform = (RecognizedPlatforms)LookupTables.GetInt(2);
                        break;
                    case PlatformID.Win32NT:
                    case PlatformID.Win32S:
                    case PlatformID.Win32Windows:
                    case PlatformID.WinCE:
                    case PlatformID.Xbox:
                    default:
                        _currentPlatform = (RecognizedPlatforms)LookupTables.GetInt(20);
                        break;
                }
            }

            return _currentPlatform.Value;
        }
    }

    internal static bool IsMono
    {
        get
        {
            if (_isMono == null)
                DetectMono();

            return _isMono.Value;
        }
    }

    internal static Version Version
    {
        get
        {
            if (!IsMono)
                return null;

            if (_monoVersion == null)
                DetectMono();

            return _monoVersion;
        }
    }

    internal static string VersionString
    {
        get
        {
            if (!IsMono)
                return "";

            return _versionString;
        }
    }

    internal static string NormalizePath(string path)
    {
        if (string.IsNullOrEmpty(path))
            return "";

        string result = path.Replace((char)LookupTables.GetInt(330), (char)LookupTables.GetInt(218));
        if ((int)PlatformKind != LookupTables.GetInt(20))
        {
            if (path == Path.DirectorySeparatorChar.ToString())
                return StringResources.LookupString(41240);

            result = string.Concat(StringResources.LookupString(41240), result);
        }
        result = result.Replace(Path.DirectorySeparatorChar, (char)LookupTables.GetInt(1107));
        return result;
    }

    internal static bool IsAtLeast(string version)
    {
        return IsAtLeast(new Version(version));
    }

    internal static bool IsAtLeast(Version version)
    {
        if (IsMono && _monoVersion != null)
            return _monoVersion >= version;

        return false;
    }

    internal static void CheckPlatformSupport(RecognizedPlatforms[] platforms)
    {
        bool supported = false;
        foreach (RecognizedPlatforms platform in platforms)
        {
            if (PlatformKind == platform)
            {
                supported = true;
                break;
            }
        }

        if (!supported)
            throw new PlatformNotSupportedException();
    }

    static RecognizedPlatforms DetectUnixPlatform()
    {
        ProcessRunner runner = new ProcessRunner
        {
            FileName = StringResources.LookupString(41339),
            SearchPaths = ProcessRunner.GetSearchPaths((PredefinedCommandDirectorySets)LookupTables.GetInt(3))
        };
        runner.RunWithTimeout();
        string output = runner.Output.Trim();

        if (output == StringResources.LookupString(41314))
            return (RecognizedPlatforms)LookupTables.GetInt(2);
        if (output == StringResources.LookupString(41377))
            return (RecognizedPlatforms)LookupTables.GetInt(0);
        if (output == StringResources.LookupString(41369))
            return (RecognizedPlatforms)LookupTables.GetInt(3);
        if (output == StringResources.LookupString(41375))
            return (RecognizedPlatforms)LookupTables.GetInt(4);
        if (output == StringResources.LookupString(41366))
            return (RecognizedPlatforms)LookupTables.GetInt(1);
        if (output == StringResources.LookupString(41410))
            return (RecognizedPlatforms)LookupTables.GetInt(19);

        return (RecognizedPlatforms)LookupTables.GetInt(7);
    }

    static void DetectMono()
    {
        _versionString = StringResources.LookupString(41510);

        Type monoRuntime = Type.GetType(StringResources.LookupString(41487));

        _isMono = monoRuntime != null;

        if (monoRuntime != null)
        {
            MethodInfo getDisplayName = monoRuntime.GetMethod(StringResources.LookupString(41577), (BindingFlags)LookupTables.GetInt(69));

            if (getDisplayName != null)
            {
                _versionString = (string) getDisplayName.Invoke(null, null);

                try
                {
                    var version = _versionString;
                    if (version.Contains(StringResources.LookupString(41557)))
                        version = version.Substring(0, version.IndexOf(StringResources.LookupString(41557)));

                    _monoVersion = new Version(version);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
