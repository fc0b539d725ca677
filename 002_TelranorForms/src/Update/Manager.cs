using System;
using System.Diagnostics;
using System.IO;
using NLog;
using Telranor.UpdateManager;

namespace Telranor.UpdateManager
{
    /// <summary>
    /// The wyUpdate updater, an outside program that sits beside the viewer when updates are
    /// installed with it.
    /// </summary>
    internal static class WyUpdate
    {
        public const string PROCESS_NAME = "wyUpdate";

        public static string GetPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PROCESS_NAME + ".exe");
        }
    }
}

namespace Telranor.Forms.Update
{
    /// <summary>
    /// Starts the updater to look for a newer viewer; it shows itself only when one is found.
    /// </summary>
    internal class Manager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public void Initialize()
        {
            string updaterPath = WyUpdate.GetPath();
            if (!File.Exists(updaterPath))
            {
                _logger.Info("No updater beside the viewer: " + updaterPath);
                return;
            }

            try
            {
                Process.Start(new ProcessStartInfo(updaterPath, "/skipinfo") { UseShellExecute = false });
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error starting the updater " + updaterPath);
            }
        }
    }
}
