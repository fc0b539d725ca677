using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;

namespace WelbeVan.Tests
{
    /// <summary>
    /// Databases for the tests: Firebird files made from the shipped schema on the local server,
    /// and the form tables of the MySQL forms database that MySqlAdapter opens.
    /// </summary>
    internal static class TestData
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "welbevan-tests");

        private static readonly string SchemaFolder = Path.Combine(FindRepositoryRoot(), "001_WelbeVan", "sql");

        /// <summary>
        /// A parent database with two split months: main.gdb holds December 2026, the split
        /// databases October and November. Each database's rows are written after the schema.
        /// </summary>
        public static string CreateParentWithTwoSplitMonths(string name)
        {
            string folder = Path.Combine(Root, name);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            string parent = CreateFirebirdDatabase(Path.Combine(folder, "main.gdb"),
                Insert("COMM_RESOURCES", 1, "Phone 1", 1),
                Insert("COMM_RESOURCES", 2, "Radio A", 2),
                Insert("COMM_RESOURCES", 3, "Opic 1", 5),
                // Call 1: incoming, answered after its start row; call 2: outgoing on the radio.
                Insert("CALL_EVENTS", 1, 102, new DateTime(2026, 12, 1, 10, 0, 0), "[1]"),
                Insert("CALL_EVENTS", 1, 103, new DateTime(2026, 12, 1, 10, 0, 5), "[1]"),
                Insert("CALL_EVENTS", 2, 100, new DateTime(2026, 12, 2, 14, 0, 0), "[7],[2]"),
                // Call 1 lasts 40 + 25 seconds, call 2 30 seconds.
                Insert("AUDIO_SNIPPETS", 1, 40),
                Insert("AUDIO_SNIPPETS", 1, 25),
                Insert("AUDIO_SNIPPETS", 2, 30),
                Insert("TELEMETRY", 1, new DateTime(2026, 12, 3, 9, 0, 0), 1),
                Insert("TELEMETRY", 2, new DateTime(2026, 12, 3, 9, 30, 0), 2),
                Insert("EMAILFAX", 1, new DateTime(2026, 12, 4, 11, 0, 0), 1),
                Insert("EMAILFAX", 2, new DateTime(2026, 12, 4, 11, 30, 0), 4));
            CreateFirebirdDatabase(Path.Combine(folder, "2026", "10", DatabaseFinder.SPLIT_DATABASE_FILE_NAME),
                Insert("COMM_RESOURCES", 1, "Phone 1", 1),
                // The alarm row comes before the call's start row.
                Insert("CALL_EVENTS", 5, 400, new DateTime(2026, 10, 10, 7, 59, 59), "[1]"),
                Insert("CALL_EVENTS", 5, 102, new DateTime(2026, 10, 10, 8, 0, 0), "[1]"));
            CreateFirebirdDatabase(Path.Combine(folder, "2026", "11", DatabaseFinder.SPLIT_DATABASE_FILE_NAME),
                Insert("COMM_RESOURCES", 1, "Phone 1", 1),
                Insert("COMM_RESOURCES", 4, "Phone 2", 1),
                Insert("CALL_EVENTS", 6, 102, new DateTime(2026, 11, 15, 20, 0, 0), "[4]"),
                Insert("EMAILFAX", 3, new DateTime(2026, 11, 16, 11, 0, 0), 3));
            return parent;
        }

        /// <summary>
        /// An INSERT of one row into table, its values given as parameters.
        /// </summary>
        public static (string SqlText, object[] Values) Insert(string table, params object[] values)
        {
            return ("INSERT INTO " + table + " VALUES (" + string.Join(", ", values.Select((value, i) => "@p" + i)) + ")", values);
        }

        public static string CreateFirebirdDatabase(string path, params (string SqlText, object[] Values)[] statements)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The server runs as its own user and writes the file itself.
            Process.Start("chmod", "-R 777 " + Root).WaitForExit();

            string connectionString = FirebirdConnectionString(path);
            FbConnection.CreateDatabase(connectionString, 4096, true, true);
            using (FbConnection connection = new FbConnection(connectionString))
            {
                connection.Open();
                foreach ((string sqlText, object[] values) in ReadSchema("firebird_schema.sql").Select(statement => (statement, new object[0])).Concat(statements))
                {
                    using (FbCommand command = new FbCommand(sqlText, connection))
                    {
                        for (int i = 0; i < values.Length; i++)
                        {
                            command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                        }
                        command.ExecuteNonQuery();
                    }
                }
            }

            return path;
        }

        public static string FirebirdConnectionString(string path)
        {
            return "DataSource=localhost;Database=" + path + ";User=SYSDBA;Password=masterkey;Charset=UTF8;Pooling=false";
        }

        /// <summary>
        /// Empties the MySQL form tables, then stores one template with two forms: form 10 saved
        /// twice (Priority 2 then 3, Symptoms with two values), form 11 saved once (Priority 5).
        /// </summary>
        public static void CreateMySqlForms()
        {
            foreach (string table in new[] { "form_templates", "form_instances", "form_save_events", "form_fields", "form_field_values" })
            {
                ExecuteMySql("DELETE FROM " + table);
            }

            DateTime templateDate = new DateTime(2026, 11, 1);
            ExecuteMySql("INSERT INTO form_templates (id, guid, revision, form_name, date_created, date_added) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                1, Guid.NewGuid().ToString(), 1, "Patient Report", templateDate, templateDate);
            foreach ((int id, DateTime added) in new[] { (10, FirstFormSave), (11, SecondFormSave) })
            {
                ExecuteMySql("INSERT INTO form_instances (id, guid, template_id, date_added) VALUES (@p0, @p1, 1, @p2)", id, Guid.NewGuid().ToString(), added);
            }
            foreach ((int id, int formId, string author, DateTime created) in new[] { (100, 10, "amy", FirstFormSave), (101, 11, "bob", SecondFormSave), (102, 10, "amy", LastFormSave) })
            {
                ExecuteMySql("INSERT INTO form_save_events (id, guid, form_id, author, date_created, date_added) VALUES (@p0, @p1, @p2, @p3, @p4, @p4)",
                    id, Guid.NewGuid().ToString(), formId, author, created);
            }
            foreach ((int id, int saveEventId, string name) in new[] { (1000, 100, "Priority"), (1001, 100, "Symptoms"), (1002, 101, "Priority"), (1003, 102, "Priority") })
            {
                ExecuteMySql("INSERT INTO form_fields (id, save_event_id, name) VALUES (@p0, @p1, @p2)", id, saveEventId, name);
            }
            foreach ((int fieldId, string value) in new[] { (1000, "2"), (1001, "Cough"), (1001, "Fever"), (1002, "5"), (1003, "3") })
            {
                ExecuteMySql("INSERT INTO form_field_values (field_id, field_value) VALUES (@p0, @p1)", fieldId, value);
            }
        }

        /// <summary>
        /// The saves of the MySQL forms, stored in UTC: form 10's first and last, form 11's one.
        /// </summary>
        public static readonly DateTime FirstFormSave = new DateTime(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime SecondFormSave = new DateTime(2026, 12, 2, 15, 30, 0, DateTimeKind.Utc);
        public static readonly DateTime LastFormSave = new DateTime(2026, 12, 3, 8, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Runs one statement in the MySQL forms database, its values given as @p0, @p1, ...
        /// </summary>
        public static void ExecuteMySql(string sqlText, params object[] values)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++)
            {
                parameters.Add("@p" + i, values[i]);
            }

            if (!new MySqlAdapter("127.0.0.1").ExecuteNonQuery(sqlText, parameters))
            {
                throw new InvalidOperationException("MySQL statement failed: " + sqlText);
            }
        }

        private static IEnumerable<string> ReadSchema(string fileName)
        {
            string text = string.Join("\n", File.ReadAllLines(Path.Combine(SchemaFolder, fileName)).Where(line => !line.TrimStart().StartsWith("--")));
            return text.Split(';').Select(statement => statement.Trim()).Where(statement => statement.Length > 0);
        }

        private static string FindRepositoryRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "001_WelbeVan")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }

            return folder;
        }
    }
}
