/*
 * Builds the viewer's folder paths under the current user's local application data, with Temp and
 * Cache inside the data folder, and deletes files without throwing. No folder is created here, so
 * a writer must create its folder first, as Settings.Save does.
 */
using System;
using System.IO;
using NLog;

namespace Telranor.Forms
{
    /// <summary>
    /// The viewer's folders: settings and data, temporary print files, and forms cached while the
    /// database cannot be reached.
    /// </summary>
    public static class Paths
    {
        public static string GetDataDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Telranor", "Form Viewer");
        }

        public static string GetTempDirectory()
        {
            return Path.Combine(GetDataDirectory(), "Temp");
        }

        public static string GetCacheDirectory()
        {
            return Path.Combine(GetDataDirectory(), "Cache");
        }
    }

    public static class Files
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public static bool TryDeleteFile(string path)
        {
            try
            {
                // File.Delete does not throw for a file that is already gone, so a missing file
                // still returns true.
                File.Delete(path);
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error deleting file " + path);
                return false;
            }
        }
    }
}
