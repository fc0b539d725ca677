/*
 * Turns command-line words into typed settings in one pass: each word splits at its first '=', its
 * key is lower-cased and matched, and its value keeps its case. A repeated key keeps its last
 * value, and every word with '=' also goes verbatim into KeyValueString, even when its key is
 * unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telranor.Forms
{
    /// <summary>
    /// None is what Action holds when no action word is given.
    /// </summary>
    public enum CommandAction
    {
        None,
        Open,
        Print,
        SaveToFileFromDatabase,
        SaveToDatabaseFromFile
    }

    public enum EditMode
    {
        Unlocked,
        Locked,
        AlwaysLocked
    }

    /// <summary>
    /// The command line: "key=value" words (as WelbeVan sends "action=open form_id=N
    /// edit_mode=locked mysql_ip=IP") and bare flags such as "start_minimized".
    /// </summary>
    public class CommandArguments
    {
        public CommandAction Action { get; private set; }
        public EditMode EditMode { get; set; }
        public string FilePath { get; private set; }
        public string FormGuid { get; private set; }
        public int? FormId { get; private set; }
        public string SaveEventGuid { get; private set; }
        public string DatabasePath { get; private set; }
        public bool DeleteFile { get; private set; }
        public List<int> GdPrinterIds { get; private set; }
        public string PrinterName { get; private set; }
        public string PrinterServer { get; private set; }
        public bool StartMinimized { get; private set; }

        /// <summary>
        /// Every "key=value" word, space separated, for the settings a run may override.
        /// </summary>
        public string KeyValueString { get; private set; }

        public CommandArguments(string[] words)
        {
            List<string> keyValues = new List<string>();
            foreach (string word in words)
            {
                int separator = word.IndexOf('=');
                string key = (separator < 0 ? word : word.Substring(0, separator)).ToLowerInvariant();
                string value = separator < 0 ? "" : word.Substring(separator + 1);
                // Bare flags stay out of KeyValueString.
                if (separator >= 0)
                {
                    keyValues.Add(word);
                }

                switch (key)
                {
                    case "action":
                        // Underscores are dropped and case is ignored, so
                        // "save_to_file_from_database" gives SaveToFileFromDatabase and
                        // "always_locked" in the next case gives AlwaysLocked; an unknown name
                        // makes Enum.Parse throw out of the constructor.
                        Action = (CommandAction)Enum.Parse(typeof(CommandAction), value.Replace("_", ""), true);
                        break;
                    case "edit_mode":
                        EditMode = (EditMode)Enum.Parse(typeof(EditMode), value.Replace("_", ""), true);
                        break;
                    case "file":
                        FilePath = value;
                        break;
                    case "form_guid":
                        FormGuid = value;
                        break;
                    case "form_id":
                        // FormId stays null without this key; a non-numeric value makes int.Parse
                        // throw.
                        FormId = int.Parse(value);
                        break;
                    case "save_event_guid":
                        SaveEventGuid = value;
                        break;
                    case "db_path":
                        DatabasePath = value;
                        break;
                    case "delete_file":
                        // A bare "delete_file" or an empty value means true; any other value must
                        // parse as a bool, such as "False", or bool.Parse throws.
                        DeleteFile = value == "" || bool.Parse(value);
                        break;
                    case "printer_ids":
                        // "printer_ids=3,5" gives [3, 5]; an empty item makes int.Parse throw, and
                        // the list stays null without this key.
                        GdPrinterIds = value.Split(',').Select(int.Parse).ToList();
                        break;
                    case "printer_name":
                        PrinterName = value;
                        break;
                    case "printer_server":
                        PrinterServer = value;
                        break;
                    case "start_minimized":
                        // Any value is ignored, so "start_minimized=false" still sets true.
                        StartMinimized = true;
                        break;
                }
            }

            KeyValueString = string.Join(" ", keyValues);
        }
    }
}
