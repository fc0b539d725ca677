/*
 * Stores and loads forms in a Firebird database, where forms are found by GUID. Initialize records
 * the path and proves that a connection opens; each later call goes through Execute, which opens a
 * fresh connection and runs its work in one transaction. SaveForm writes the template, upserts the
 * instance, then inserts each save event the database lacks, along with its fields and values.
 * Reads go through ReadRows, whose dictionaries are keyed by lower-case column name and feed
 * FormInfo.FromRows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using NLog;
using WelbeVan;

namespace Telranor.Forms
{
    /// <summary>
    /// Reads and writes forms in a Firebird database's form tables, opened as WelbeVan's
    /// DatabaseReader opens a database it writes: the one named, never a local copy. Firebird
    /// forms are known by GUID only.
    /// </summary>
    internal class FirebirdDatabaseManager : IDatabaseManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Left joins give a form with no saves one row with nulls in the save columns. The NULL
        /// form_id column keeps the same column set as the MySQL manager's query, since Firebird
        /// forms have no numeric id, and ReadRows lower-cases the unquoted aliases that Firebird
        /// returns in upper case.
        /// </summary>
        private const string FORM_ROWS_SQL =
            "SELECT NULL AS form_id, fi.GUID AS form_guid, fi.DATE_ADDED AS form_date_added, " +
            "t.GUID AS template_guid, t.REVISION AS revision, t.FORM_NAME AS form_name, t.TEMPLATE_XML AS template_xml, " +
            "s.GUID AS save_guid, s.AUTHOR AS author, s.DATE_CREATED AS date_created, s.DATE_ADDED AS date_added, " +
            "f.GUID AS field_guid, f.NAME AS field_name, v.FIELD_VALUE AS field_value " +
            "FROM FORM_INSTANCES fi JOIN FORM_TEMPLATES t ON t.GUID = fi.TEMPLATE_GUID AND t.REVISION = fi.TEMPLATE_REVISION " +
            "LEFT JOIN FORM_SAVE_EVENTS s ON s.FORM_GUID = fi.GUID " +
            "LEFT JOIN FORM_FIELDS f ON f.SAVE_EVENT_GUID = s.GUID " +
            "LEFT JOIN FORM_FIELD_VALUES v ON v.FIELD_GUID = f.GUID " +
            "WHERE fi.GUID = @form ORDER BY s.DATE_CREATED, f.NAME";

        /// <summary>
        /// Set by Initialize even when the test open fails; Execute opens this path on every call,
        /// so Initialize must run first.
        /// </summary>
        private string _databasePath;

        public bool Initialize(string databasePath)
        {
            _databasePath = databasePath;
            try
            {
                // Opened only to prove the database is reachable, then closed.
                using (DatabaseReader.OpenFirebirdConnection(databasePath, true))
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Cannot open the Firebird database " + databasePath);
                return false;
            }
        }

        public bool SaveTemplate(FormInfo formInfo)
        {
            return Execute((connection, transaction) => SaveTemplate(connection, transaction, formInfo));
        }

        public bool SaveForm(FormInfo formInfo)
        {
            return Execute((connection, transaction) =>
            {
                SaveTemplate(connection, transaction, formInfo);
                // MATCHING (GUID) overwrites an instance already stored under this GUID with the
                // current template revision and date, or adds a new one; the template was merged
                // just before in the same transaction.
                ExecuteNonQuery(connection, transaction, "UPDATE OR INSERT INTO FORM_INSTANCES (GUID, TEMPLATE_GUID, TEMPLATE_REVISION, DATE_ADDED) " +
                    "VALUES (@guid, @template_guid, @revision, @date_added) MATCHING (GUID)",
                    "@guid", formInfo.Data.Guid.ToString(), "@template_guid", formInfo.Template.Guid.ToString(),
                    "@revision", formInfo.Template.Revision, "@date_added", formInfo.Data.DateAdded);

                // Stored save GUIDs are trimmed so they compare equal to Guid.ToString() text;
                // only saves missing from this set are written below, each with all its fields and
                // values, so repeating a save adds no save event twice.
                HashSet<string> storedSaveEvents = new HashSet<string>(
                    ReadRows(connection, transaction, "SELECT GUID FROM FORM_SAVE_EVENTS WHERE FORM_GUID = @form", formInfo.Data.Guid.ToString())
                    .Select(row => row["guid"].ToString().Trim()));
                foreach (SaveEvent saveEvent in formInfo.Data.SaveEvents.Where(s => !storedSaveEvents.Contains(s.Guid.ToString())))
                {
                    ExecuteNonQuery(connection, transaction, "INSERT INTO FORM_SAVE_EVENTS (GUID, FORM_GUID, AUTHOR, DATE_CREATED, DATE_ADDED) " +
                        "VALUES (@guid, @form_guid, @author, @date_created, @date_added)",
                        "@guid", saveEvent.Guid.ToString(), "@form_guid", formInfo.Data.Guid.ToString(), "@author", saveEvent.Author,
                        "@date_created", saveEvent.DateCreated, "@date_added", saveEvent.DateAdded);
                    foreach (NewField field in saveEvent.Fields)
                    {
                        ExecuteNonQuery(connection, transaction, "INSERT INTO FORM_FIELDS (GUID, SAVE_EVENT_GUID, NAME) VALUES (@guid, @save_guid, @name)",
                            "@guid", field.Guid.ToString(), "@save_guid", saveEvent.Guid.ToString(), "@name", field.Name);
                        foreach (Value value in field.Values)
                        {
                            // Each value row gets a fresh GUID, so values are only ever inserted
                            // together with a new field.
                            ExecuteNonQuery(connection, transaction, "INSERT INTO FORM_FIELD_VALUES (GUID, FIELD_GUID, FIELD_VALUE) VALUES (@guid, @field_guid, @value)",
                                "@guid", Guid.NewGuid().ToString(), "@field_guid", field.Guid.ToString(), "@value", value.Text);
                        }
                    }
                }
            });
        }

        public FormInfo LoadForm(object formIdOrGuid)
        {
            // A boxed int is a numeric id, which this database cannot look up; anything else is
            // used as a GUID through ToString.
            if (formIdOrGuid is int)
            {
                _logger.Error("Firebird forms have no numeric id: " + formIdOrGuid);
                return null;
            }

            FormInfo formInfo = null;
            // formInfo stays null when Execute fails, so a database error gives null.
            Execute((connection, transaction) => formInfo = FormInfo.FromRows(ReadRows(connection, transaction, FORM_ROWS_SQL, formIdOrGuid.ToString())));
            return formInfo;
        }

        public string GetFormGuidBySaveEventGuid(string saveEventGuid)
        {
            string formGuid = null;
            // ReadRows always binds its one parameter as @form, so this query names the save event
            // GUID @form; the result is the first row's trimmed form GUID, or null when no row
            // matches.
            Execute((connection, transaction) => formGuid = ReadRows(connection, transaction,
                "SELECT FORM_GUID FROM FORM_SAVE_EVENTS WHERE GUID = @form", saveEventGuid).Select(row => row["form_guid"].ToString().Trim()).FirstOrDefault());
            return formGuid;
        }

        /// <summary>
        /// RDB$DATABASE, Firebird's one-row system table, is the MERGE source, so the GUID and
        /// revision are tested exactly once; DATE_ADDED is the current UTC time, not a value taken
        /// from the form.
        /// </summary>
        private void SaveTemplate(FbConnection connection, FbTransaction transaction, FormInfo formInfo)
        {
            // A revision already stored is kept as it is.
            ExecuteNonQuery(connection, transaction, "MERGE INTO FORM_TEMPLATES t USING RDB$DATABASE ON t.GUID = @guid AND t.REVISION = @revision " +
                "WHEN NOT MATCHED THEN INSERT (GUID, REVISION, FORM_NAME, TEMPLATE_XML, DATE_CREATED, DATE_ADDED) " +
                "VALUES (@guid, @revision, @form_name, @template_xml, @date_created, @date_added)",
                "@guid", formInfo.Template.Guid.ToString(), "@revision", formInfo.Template.Revision, "@form_name", formInfo.Template.FormName,
                "@template_xml", formInfo.TemplateToXml().ToString(), "@date_created", formInfo.Template.DateCreated, "@date_added", DateTime.UtcNow);
        }

        /// <summary>
        /// Runs the work in one transaction; any failure rolls it back, is logged and gives false.
        /// </summary>
        private bool Execute(Action<FbConnection, FbTransaction> work)
        {
            try
            {
                using (FbConnection connection = DatabaseReader.OpenFirebirdConnection(_databasePath, true))
                using (FbTransaction transaction = connection.BeginTransaction())
                {
                    work(connection, transaction);
                    // Commit is reached only if work returns; on an exception the using blocks
                    // dispose the transaction and connection without committing.
                    transaction.Commit();
                }

                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Firebird form database error: " + _databasePath);
                return false;
            }
        }

        private static void ExecuteNonQuery(FbConnection connection, FbTransaction transaction, string sqlText, params object[] namesAndValues)
        {
            using (FbCommand command = new FbCommand(sqlText, connection, transaction))
            {
                // Arguments come as name and value pairs, a name at each even index and its value
                // right after; a null value is bound as DBNull.
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1] ?? DBNull.Value);
                }
                command.ExecuteNonQuery();
            }
        }

        private static List<Dictionary<string, object>> ReadRows(FbConnection connection, FbTransaction transaction, string sqlText, string form)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (FbCommand command = new FbCommand(sqlText, connection, transaction))
            {
                command.Parameters.AddWithValue("@form", form);
                using (FbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row becomes a dictionary from lower-cased column name to value, so
                        // Firebird's upper-case names match the lower-case keys of the MySQL rows;
                        // database nulls stay as DBNull values.
                        rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(i => reader.GetName(i).ToLowerInvariant(), i => reader.GetValue(i)));
                    }
                }
            }

            return rows;
        }
    }
}
