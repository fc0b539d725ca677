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
        /// databases October and November. Each statement list is run after the schema.
        /// </summary>
        public static string CreateParentWithTwoSplitMonths(string name)
        {
            string folder = Path.Combine(Root, name);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            string parent = CreateFirebirdDatabase(Path.Combine(folder, "main.gdb"),
                "INSERT INTO COMM_RESOURCES VALUES (1, 'Phone 1', 1)",
                "INSERT INTO COMM_RESOURCES VALUES (2, 'Radio A', 2)",
                "INSERT INTO COMM_RESOURCES VALUES (3, 'Opic 1', 5)",
                // Call 1: incoming, answered after its start row; call 2: outgoing on the radio.
                "INSERT INTO CALL_EVENTS VALUES (1, 102, '2026-12-01 10:00:00', '[1]')",
                "INSERT INTO CALL_EVENTS VALUES (1, 103, '2026-12-01 10:00:05', '[1]')",
                "INSERT INTO CALL_EVENTS VALUES (2, 100, '2026-12-02 14:00:00', '[7],[2]')",
                "INSERT INTO TELEMETRY VALUES (1, '2026-12-03 09:00:00', 1)",
                "INSERT INTO TELEMETRY VALUES (2, '2026-12-03 09:30:00', 2)",
                "INSERT INTO EMAILFAX VALUES (1, '2026-12-04 11:00:00', 1)",
                "INSERT INTO EMAILFAX VALUES (2, '2026-12-04 11:30:00', 4)");
            CreateFirebirdDatabase(Path.Combine(folder, "2026", "10", DatabaseFinder.SPLIT_DATABASE_FILE_NAME),
                "INSERT INTO COMM_RESOURCES VALUES (1, 'Phone 1', 1)",
                // The alarm row comes before the call's start row.
                "INSERT INTO CALL_EVENTS VALUES (5, 400, '2026-10-10 07:59:59', '[1]')",
                "INSERT INTO CALL_EVENTS VALUES (5, 102, '2026-10-10 08:00:00', '[1]')");
            CreateFirebirdDatabase(Path.Combine(folder, "2026", "11", DatabaseFinder.SPLIT_DATABASE_FILE_NAME),
                "INSERT INTO COMM_RESOURCES VALUES (1, 'Phone 1', 1)",
                "INSERT INTO COMM_RESOURCES VALUES (4, 'Phone 2', 1)",
                "INSERT INTO CALL_EVENTS VALUES (6, 102, '2026-11-15 20:00:00', '[4]')",
                "INSERT INTO EMAILFAX VALUES (3, '2026-11-16 11:00:00', 3)");
            return parent;
        }

        public static string CreateFirebirdDatabase(string path, params string[] statements)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The server runs as its own user and writes the file itself.
            Process.Start("chmod", "-R 777 " + Root).WaitForExit();

            string connectionString = FirebirdConnectionString(path);
            FbConnection.CreateDatabase(connectionString, 4096, true, true);
            using (FbConnection connection = new FbConnection(connectionString))
            {
                connection.Open();
                foreach (string statement in ReadSchema("firebird_schema.sql").Concat(statements))
                {
                    using (FbCommand command = new FbCommand(statement, connection))
                    {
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
            MySqlAdapter adapter = new MySqlAdapter("127.0.0.1");
            foreach (string table in new[] { "form_templates", "form_instances", "form_save_events", "form_fields", "form_field_values" })
            {
                Execute(adapter, "DELETE FROM " + table);
            }

            Execute(adapter, "INSERT INTO form_templates (id, guid, revision, form_name, date_created, date_added) VALUES (1, @guid, 1, 'Patient Report', '2026-11-01', '2026-11-01')",
                "@guid", Guid.NewGuid().ToString());
            Execute(adapter, "INSERT INTO form_instances (id, guid, template_id, date_added) VALUES (10, @guid, 1, '2026-12-01 12:00:00')", "@guid", Guid.NewGuid().ToString());
            Execute(adapter, "INSERT INTO form_instances (id, guid, template_id, date_added) VALUES (11, @guid, 1, '2026-12-02 15:30:00')", "@guid", Guid.NewGuid().ToString());
            Execute(adapter, "INSERT INTO form_save_events (id, guid, form_id, author, date_created, date_added) VALUES (100, @guid, 10, 'amy', '2026-12-01 12:00:00', '2026-12-01 12:00:00')", "@guid", Guid.NewGuid().ToString());
            Execute(adapter, "INSERT INTO form_save_events (id, guid, form_id, author, date_created, date_added) VALUES (101, @guid, 11, 'bob', '2026-12-02 15:30:00', '2026-12-02 15:30:00')", "@guid", Guid.NewGuid().ToString());
            Execute(adapter, "INSERT INTO form_save_events (id, guid, form_id, author, date_created, date_added) VALUES (102, @guid, 10, 'amy', '2026-12-03 08:00:00', '2026-12-03 08:00:00')", "@guid", Guid.NewGuid().ToString());
            Execute(adapter, "INSERT INTO form_fields (id, save_event_id, name) VALUES (1000, 100, 'Priority'), (1001, 100, 'Symptoms'), (1002, 101, 'Priority'), (1003, 102, 'Priority')");
            Execute(adapter, "INSERT INTO form_field_values (field_id, field_value) VALUES (1000, '2'), (1001, 'Cough'), (1001, 'Fever'), (1002, '5'), (1003, '3')");
        }

        private static void Execute(MySqlAdapter adapter, string sqlText, params string[] parameterPairs)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            for (int i = 0; i < parameterPairs.Length; i += 2)
            {
                parameters.Add(parameterPairs[i], parameterPairs[i + 1]);
            }

            if (!adapter.ExecuteNonQuery(sqlText, parameters))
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
