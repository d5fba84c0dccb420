using System.IO;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Hides a license file written from an alias (the Hidden attribute; Windows and macOS).
    /// </summary>
    internal static class FileHider
    {
        internal static void Hide(string path)
        {
            File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.Hidden);
        }
    }
}
