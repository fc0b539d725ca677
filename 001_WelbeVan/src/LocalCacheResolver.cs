using System;
using System.IO;
using NLog;

namespace WelbeVan
{
    /// <summary>
    /// Maps UNC database paths to a flat file in a local working directory.
    /// </summary>
    internal static class LocalCacheResolver
    {
        public const string LocalDscribeWorkingDir = @"C:\ProgramData\Northwind Health\D-Scribe\workingDir\";
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public static string TryResolveLocalCachePath(string remotePath)
        {
            var cachedPath = ComputeLocalCachePath(remotePath);
            if (cachedPath == null) return null;
            return File.Exists(cachedPath) ? cachedPath : null;
        }

        public static string EnsureLocalCacheCopy(string remotePath)
        {
            var cachedPath = ComputeLocalCachePath(remotePath);
            if (cachedPath == null) return null;
            if (File.Exists(cachedPath)) return cachedPath;

            string copyPath = null;
            try
            {
                Directory.CreateDirectory(LocalDscribeWorkingDir);
                if (!File.Exists(remotePath))
                {
                    _logger.Warn("EnsureLocalCacheCopy: remote source not found: " + remotePath);
                    return null;
                }

                _logger.Info("EnsureLocalCacheCopy: copying " + remotePath + " -> " + cachedPath);
                // The copy is made under a name of its own and then moved into place. A file
                // created by someone else in the meantime makes the move throw, and that path
                // ends in the catch below, which leaves the other file alone.
                copyPath = cachedPath + "." + Guid.NewGuid().ToString("N");
                File.Copy(remotePath, copyPath, overwrite: false);
                File.Move(copyPath, cachedPath);
                return cachedPath;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "EnsureLocalCacheCopy: copy failed (source=" + remotePath + ", target=" + cachedPath + ")");
                // Removes this call's partial copy; TryResolveLocalCachePath never sees it, as it
                // has a name of its own.
                try { if (copyPath != null && File.Exists(copyPath)) File.Delete(copyPath); } catch { }
                return null;
            }
        }

        /// <summary>
        /// Only "\\"-rooted paths are mapped. For example, "\\srv.a\D\db\x.gdb" becomes
        /// "srv_a-D-db-x.gdb" in the working directory.
        /// </summary>
        private static string ComputeLocalCachePath(string remotePath)
        {
            if (string.IsNullOrEmpty(remotePath) || !remotePath.StartsWith(@"\\")) return null;

            try
            {
                var lastSlash = remotePath.LastIndexOf('\\');
                if (lastSlash <= 1) return null;
                var filename = remotePath.Substring(lastSlash + 1);
                var folderPart = remotePath.Substring(0, lastSlash).TrimStart('\\');
                var subFolder = folderPart.Replace('\\', '-').Replace('.', '_').Replace(":", "");
                return Path.Combine(LocalDscribeWorkingDir, subFolder + "-" + filename);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error computing local cache path for " + remotePath);
                return null;
            }
        }
    }
}
