using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace WelbeVan
{
    class DatabaseFinder
    {
        /// <summary>
        /// The file name every split database carries in its year/month folder.
        /// </summary>
        internal const string SPLIT_DATABASE_FILE_NAME = "CAREpoint.gdb";

        /// <summary>
        /// Returns the main database path (converted to Firebird form) first, followed by every
        /// "CAREpoint.gdb" found exactly two directory levels below the root.
        /// </summary>
        public static List<string> FindSplitDatabases(string databaseFile)
        {
            return FindSplitDatabases(databaseFile, null, null);
        }

        public static List<string> FindSplitDatabases(string databaseFile, string originalRemoteRoot,
            string shapeReferencePath)
        {
            var splitDatabases = new List<string>();
            var foundInCache = false;
            // The "/3050:D" marker in the reference path, or else in the database path, decides
            // whether split paths get the port form.
            var hasPort3050 = (!string.IsNullOrEmpty(shapeReferencePath) ? shapeReferencePath : databaseFile)
                .Contains("/3050:D");

            splitDatabases.Add(ConvertWindowsPathToFirebirdPath(databaseFile));

            // If we did not pass in a remote root, we use the directory we've discovered to build the remote root.
            var currentRemoteRoot = !string.IsNullOrEmpty(originalRemoteRoot) ?
                originalRemoteRoot : Path.GetDirectoryName(databaseFile);
            string[] rootSubDirs = new string[0];

            // A Firebird-form path such as "host:D:\..." makes Directory.GetDirectories throw
            // NotSupportedException, so it is retried as a UNC path.
            try
            {
                rootSubDirs = Directory.GetDirectories(currentRemoteRoot);
            }
            catch (NotSupportedException)
            {
                currentRemoteRoot = ConvertFirebirdPathToWindowsPath(currentRemoteRoot);
                try
                {
                    rootSubDirs = Directory.GetDirectories(currentRemoteRoot);
                }
                catch (Exception e)
                {
                    // When the host name cannot be reached, the host is resolved to an IP and the
                    // path is retried; this flags that names must be converted back later. A
                    // failure on this third attempt propagates to the caller.
                    if (e is IOException || e is UnauthorizedAccessException)
                    {
                        currentRemoteRoot = ConvertPathHostNameToIp(currentRemoteRoot);
                        foundInCache = true;
                        rootSubDirs = Directory.GetDirectories(currentRemoteRoot);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            foreach (var rootSubDir in rootSubDirs)
            {
                var rootSubSubDirs = Directory.GetDirectories(rootSubDir);

                foreach (var rootSubSubDir in rootSubSubDirs)
                {
                    var splitDatabase = Path.Combine(rootSubSubDir, SPLIT_DATABASE_FILE_NAME);

                    if (File.Exists(splitDatabase))
                    {
                        // With a remote root, paths are returned as raw Windows paths so the
                        // caller can convert them all together.
                        if (!string.IsNullOrEmpty(originalRemoteRoot))
                        {
                            // We're retrieving split databases for a remote database.
                            // Leave the file as is without converting, so all can be converted at the end.
                            splitDatabases.Add(splitDatabase);
                        }
                        else
                        {
                            if (foundInCache)
                            {
                                splitDatabase = ConvertPathIpToHostName(splitDatabase);
                            }
                            else if (hasPort3050)
                            {
                                // paths for db3050 need to leave ':' after drive letters, e.g. D:\
                                splitDatabase = ConvertWindowsPathToFirebirdPathWithPort(splitDatabase);
                            }
                            else
                            {
                                splitDatabase = ConvertWindowsPathToFirebirdPath(splitDatabase);
                            }
                            splitDatabases.Add(splitDatabase);
                        }
                    }
                }
            }

            return splitDatabases;
        }

        /// <summary>
        /// Turns "host:D:\x" or "host\D:\x" into "\\host\D\x" and drops "\3050". Only the D drive
        /// is handled.
        /// </summary>
        private static string ConvertFirebirdPathToWindowsPath(string convertedPath)
        {
            convertedPath = convertedPath.Replace(":D:\\", "\\D\\");
            convertedPath = convertedPath.Replace(":d:\\", "\\d\\");
            convertedPath = convertedPath.Replace("\\D:\\", "\\D\\");
            convertedPath = convertedPath.Replace("\\d:\\", "\\d\\");
            convertedPath = convertedPath.Replace("\\3050", "");
            convertedPath = @"\\" + convertedPath;

            return convertedPath;
        }

        private static string ConvertWindowsPathToFirebirdPathWithPort(string convertedPath)
        {
            // remove the leading '\\' from host+path string
            convertedPath = convertedPath.TrimStart('\\');
            convertedPath = convertedPath.Replace("\\D\\", "/3050:D:\\");
            convertedPath = convertedPath.Replace("\\d\\", "/3050:d:\\");

            return convertedPath;
        }

        /// <summary>
        /// Local C: paths are returned unchanged. A path like "\\host\D\x" becomes "host:D:\x".
        /// </summary>
        internal static string ConvertWindowsPathToFirebirdPath(string convertedPath)
        {
            if (convertedPath.StartsWith(@"C:\"))
            {
                return convertedPath;
            }
            // remove the leading '\\' from host+path string
            convertedPath = convertedPath.TrimStart('\\');
            convertedPath = convertedPath.Replace("\\D\\", ":D:\\");
            convertedPath = convertedPath.Replace("\\d\\", ":d:\\");
            convertedPath = convertedPath.Replace("\\:D:\\", ":D:\\");
            convertedPath = convertedPath.Replace("\\:d:\\", ":d:\\");

            return convertedPath;
        }

        /// <summary>
        /// Expects a "\\host\..." path; a path with no backslash after the host makes Substring
        /// throw. Only the first DNS address is used, and every occurrence of the host text is
        /// replaced.
        /// </summary>
        private static string ConvertPathHostNameToIp(string convertedPath)
        {
            string convertedHostName = convertedPath;

            // remove the leading '\\' from host+path string
            convertedHostName = convertedHostName.TrimStart('\\');
            
            // remove file path after host
            int endOfPath = convertedHostName.IndexOf('\\');
            convertedHostName = convertedHostName.Substring(0, endOfPath);

            // Using DNS allows us to convert names resolvable with local hosts file
            IPAddress[] remoteHostAddresses = Dns.GetHostAddresses(convertedHostName);
            if (remoteHostAddresses.Length > 0)
            {
                string hostIpAddress = remoteHostAddresses[0].ToString();

                // replace host name in path with host IP
                convertedPath = convertedPath.Replace(convertedHostName, hostIpAddress);
            }

            return convertedPath;
        }

        /// <summary>
        /// Reverses the IP substitution, then converts the result to the "host:D:\" Firebird form.
        /// </summary>
        private static string ConvertPathIpToHostName(string convertedPath)
        {
            string convertedHostIp = convertedPath;

            // remove the leading '\\' from host+path string
            convertedHostIp = convertedHostIp.TrimStart('\\');

            // remove file path after host
            int endOfPath = convertedHostIp.IndexOf('\\');
            convertedHostIp = convertedHostIp.Substring(0, endOfPath);

            // Resolve the IP to its host name.
            string hostName = Dns.GetHostEntry(convertedHostIp).HostName;

            // Replace the IP with host name in path.
            convertedPath = convertedPath.Replace(convertedHostIp, hostName);

            // remove the leading '\\' from host+path string
            convertedPath = convertedPath.TrimStart('\\');
            convertedPath = convertedPath.Replace("\\D\\", ":D:\\");
            convertedPath = convertedPath.Replace("\\d\\", ":d:\\");

            return convertedPath;
        }
    }
}
