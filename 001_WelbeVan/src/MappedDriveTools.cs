/*
 * Turns paths on mapped network drive letters into their remote locations, using DriveInfo and the
 * WMI Win32_LogicalDisk class. Both public methods first confirm through GetMappedDrive that the
 * letter belongs to a network drive. They then read the drive's provider name through
 * GetMappedDirectory. TryResolveMappedPathToUnc returns null instead of throwing for any rejected
 * input or lookup failure. ConvertToActualPath rewrites its argument in place and catches no
 * errors.
 */
using System;
using System.IO;
using System.Management;

namespace WelbeVan
{
    class MappedDriveTools
    {
        public static string TryResolveMappedPathToUnc(string mappedPath)
        {
            // Only drive-letter paths of at least three characters pass, such as "Z:\x"; "Z:"
            // alone or a path starting with backslashes is rejected.
            if (string.IsNullOrEmpty(mappedPath) || mappedPath.Length < 3 || mappedPath[1] != ':')
            {
                return null;
            }

            string driveLetter = mappedPath.Substring(0, 1);
            if (GetMappedDrive(driveLetter) == null)
            {
                return null;
            }

            try
            {
                string uncBase = GetMappedDirectory(driveLetter); // e.g. "\\\\server\\share" or "\\server\share"
                // The provider name must itself start with two backslashes, so a value that isn't
                // a UNC path yields null.
                if (string.IsNullOrEmpty(uncBase) || !uncBase.StartsWith("\\\\"))
                {
                    return null;
                }

                // Example: "Z:\Reports\a.gdb" with Z mapped to \\host\data gives remainder
                // "Reports\a.gdb" and result \\host\data\Reports\a.gdb; "Z:\" gives \\host\data\
                // with a trailing backslash.
                string remainder = mappedPath.Substring(2); // chars after the colon (usually starts with "\\")
                remainder = remainder.TrimStart('\\');
                return uncBase.TrimEnd('\\') + "\\" + remainder;
            }
            catch
            {
                return null;
            }
        }

        //If path is mapped drive letter, convert it to actual path.
        public static void ConvertToActualPath(ref string path)
        {
            // Expects a non-empty path, because Substring throws on an empty string.
            string driveLetter = path.Substring(0, 1);
            if (GetMappedDrive(driveLetter) != null)
            {
                string actualPath = GetMappedDirectory(driveLetter);
                actualPath = actualPath.TrimStart('\\');

                int slashIndex = actualPath.IndexOf('\\');
                if (slashIndex >= 0)
                {
                    actualPath = actualPath.Remove(slashIndex, 1);
                    actualPath = actualPath.Insert(slashIndex, ":");
                }

                path = path.Remove(0, 1);
                path = actualPath + path;
            }
        }

        private static DriveInfo GetMappedDrive(string driveLetter)
        {
            // Check to see if path matches a mapped drive
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Drive letters are compared ignoring case, so "z:" matches drive Z.
                if (drive.DriveType == DriveType.Network && string.Equals(drive.RootDirectory.Root.ToString().Substring(0, 1), driveLetter, StringComparison.OrdinalIgnoreCase))
                {
                    return drive;
                }
            }

            return null;
        }

        private static string GetMappedDirectory(string driveLetter)
        {
            driveLetter = driveLetter + ":";
            ManagementObject driveInformation = new ManagementObject();
            // Win32_LogicalDisk is keyed by device ID, so the letter needs its colon, as in "Z:";
            // the fallback return value keeps that colon too.
            driveInformation.Path = new ManagementPath(String.Format("Win32_LogicalDisk='{0}'", driveLetter));

            // Return unc path, or just driveLetter if it's not a network drive
            if (Convert.ToUInt32(driveInformation["DriveType"]) == (uint)DriveType.Network)
            {
                return Convert.ToString(driveInformation["ProviderName"]);
            }

            return driveLetter;
        }
    }
}
