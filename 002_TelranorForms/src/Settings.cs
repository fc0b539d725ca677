/*
 * Keeps the viewer's settings as strings keyed by property name. The static constructor loads
 * Settings.xml once, before the first use of Settings. Each property passes its own name through
 * CallerMemberName to Get or Set. Get looks first in the command-line overrides, then in the
 * stored values, then falls back to the property's default. Set stores an invariant-culture string
 * and drops any override. Save writes only the stored values back to the same file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NLog;

namespace Telranor.Forms
{
    public enum DatabaseType
    {
        Firebird,
        MySql
    }

    /// <summary>
    /// The viewer's settings, kept between runs in the data directory by Save(). The "key=value"
    /// words of the command line whose keys are in _commandKeys override stored values for this
    /// run only.
    /// </summary>
    public static class Settings
    {
        public const string DEFAULT_CP_CONFIG_PATH = "C:\\CAREpoint\\CPConfig.xml";

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The command-line keys that may override a setting, and the setting each one names.
        /// </summary>
        private static readonly Dictionary<string, string> _commandKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "mysql_ip", nameof(DatabaseServerIp) }
        };

        /// <summary>
        /// Stored values are keyed by property name, case-sensitively. They are the only values
        /// Save writes.
        /// </summary>
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        /// <summary>
        /// Overrides are keyed by setting name, ignoring case. They are rebuilt whole each time
        /// CommandArgKeyValueString is set.
        /// </summary>
        private static readonly Dictionary<string, string> _overrides = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static string _commandArgKeyValueString = "";

        /// <summary>
        /// A missing file leaves every setting at its default. A failed load is logged, and any
        /// values read before the failure are kept.
        /// </summary>
        static Settings()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    foreach (XElement setting in XElement.Load(FilePath).Elements("setting"))
                    {
                        // A repeated name keeps the last element's value. An element without a
                        // name attribute gives a null key, which throws and stops loading at that
                        // element.
                        _values[(string)setting.Attribute("name")] = setting.Value;
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error reading settings from " + FilePath);
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Paths.GetDataDirectory(), "Settings.xml"); }
        }

        public static string CommandArgKeyValueString
        {
            get { return _commandArgKeyValueString; }
            set
            {
                // Null becomes an empty string, so the split below always has text to work on.
                _commandArgKeyValueString = value ?? "";
                _overrides.Clear();
                foreach (string pair in _commandArgKeyValueString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(p => p.Contains('=')))
                {
                    // Only the keys the viewer knows override a setting, so no word of the command
                    // line can empty a password.
                    if (_commandKeys.TryGetValue(pair.Substring(0, pair.IndexOf('=')), out string name))
                    {
                        // The key ends at the first '=', so "mysql_ip=a=b" overrides with "a=b"
                        // and "mysql_ip=" overrides with an empty string. A later word with the
                        // same key replaces an earlier one.
                        _overrides[name] = pair.Substring(pair.IndexOf('=') + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Called with no name, so CallerMemberName supplies "IsFirstRun", which is both the stored
        /// key and the override name.
        /// </summary>
        public static bool IsFirstRun { get { return GetBool(true); } set { Set(value); } }
        /// <summary>
        /// The stored text is parsed case-sensitively as a member name, defaulting to "MySql". Text
        /// that names no member throws here on every read.
        /// </summary>
        public static DatabaseType DatabaseType { get { return (DatabaseType)Enum.Parse(typeof(DatabaseType), Get(nameof(DatabaseType.MySql))); } set { Set(value); } }
        public static string DatabasePath { get { return Get(""); } set { Set(value); } }
        public static string DatabaseServerIp { get { return Get("127.0.0.1"); } set { Set(value); } }
        public static bool EnableUpdates { get { return GetBool(true); } set { Set(value); } }
        public static bool CarepointMode { get { return GetBool(false); } set { Set(value); } }
        public static bool ShowInstantRecallButton { get { return GetBool(false); } set { Set(value); } }
        public static bool EnsureFormViewerInstanceIsOpened { get { return GetBool(false); } set { Set(value); } }
        public static string Hl7ExportPath { get { return Get(""); } set { Set(value); } }
        public static string EditingPassword { get { return Get(""); } set { Set(value); } }
        public static string SettingsPassword { get { return Get(""); } set { Set(value); } }
        /// <summary>
        /// Doubles are stored in the invariant culture, so a value such as "100.5" reads back the
        /// same under any user locale.
        /// </summary>
        public static double WindowLeft { get { return GetDouble(100); } set { Set(value); } }
        public static double WindowTop { get { return GetDouble(100); } set { Set(value); } }
        public static double WindowWidth { get { return GetDouble(900); } set { Set(value); } }
        public static double WindowHeight { get { return GetDouble(700); } set { Set(value); } }
        public static bool WindowIsMaximized { get { return GetBool(false); } set { Set(value); } }
        public static double PrintControlWindowWidth { get { return GetDouble(400); } set { Set(value); } }
        public static double PrintControlWindowHeight { get { return GetDouble(400); } set { Set(value); } }

        /// <summary>
        /// Writes the stored values; the command line's overrides are not kept.
        /// </summary>
        public static void Save()
        {
            try
            {
                // Creates the data folder on the first save. On any failure the settings stay in
                // memory only.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                // Writes a settings root of setting elements with a name attribute and the value
                // as text, the shape the static constructor reads.
                new XElement("settings", _values.Select(v => new XElement("setting", new XAttribute("name", v.Key), v.Value))).Save(FilePath);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error saving settings to " + FilePath);
            }
        }

        private static string Get(string defaultValue, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (_overrides.TryGetValue(name, out string value) || _values.TryGetValue(name, out value))
            {
                return value;
            }

            return defaultValue;
        }

        private static bool GetBool(bool defaultValue, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // bool.Parse accepts "True" or "False" in any case, which matches what Set writes. Any
            // other stored text throws.
            return bool.Parse(Get(defaultValue.ToString(), name));
        }

        private static double GetDouble(double defaultValue, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // The default is formatted in the invariant culture so it survives the parse, for
            // example 900 becomes "900" and back to 900.
            return double.Parse(Get(defaultValue.ToString(CultureInfo.InvariantCulture), name), CultureInfo.InvariantCulture);
        }

        private static void Set(object value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // Writes "True" or "False" for bools, the member name for DatabaseType, and an
            // invariant number for doubles, matching the parsers above.
            _values[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Dropping the override lets a value set during this run take effect at once, even
            // when the command line had overridden it.
            _overrides.Remove(name);
        }
    }
}
