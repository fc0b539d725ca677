using System;
using System.IO;
using System.Xml.Linq;
using NLog;

namespace Telranor.Forms
{
    /// <summary>
    /// Forms that could not be stored because the database was out of reach wait as form files in
    /// the cache directory until an upload stores them.
    /// </summary>
    internal static class FormCache
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stores the form in the database, or else in the cache (cachedLocally is then set).
        /// False only when neither worked.
        /// </summary>
        public static bool Store(IDatabaseManager database, FormInfo formInfo, out bool cachedLocally)
        {
            cachedLocally = false;
            if (database != null && database.SaveForm(formInfo))
            {
                return true;
            }

            try
            {
                Directory.CreateDirectory(Paths.GetCacheDirectory());
                formInfo.ToXml().Save(Path.Combine(Paths.GetCacheDirectory(), formInfo.Data.Guid + ".xml"));
                cachedLocally = true;
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error caching form " + formInfo.Data.Guid);
                return false;
            }
        }

        /// <summary>
        /// Stores every cached form and removes each one that was stored.
        /// </summary>
        public static void Upload(IDatabaseManager database)
        {
            if (database == null || !Directory.Exists(Paths.GetCacheDirectory()))
            {
                return;
            }

            foreach (string path in Directory.GetFiles(Paths.GetCacheDirectory(), "*.xml"))
            {
                try
                {
                    if (database.SaveForm(FormInfo.FromXml(XElement.Load(path))))
                    {
                        Files.TryDeleteFile(path);
                    }
                }
                catch (Exception exception)
                {
                    _logger.Error(exception, "Error uploading cached form " + path);
                }
            }
        }
    }
}
