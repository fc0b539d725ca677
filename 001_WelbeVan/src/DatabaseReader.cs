using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using NLog;

namespace WelbeVan
{
    /// <summary>
    /// Reads a database's date ranges and event tables from the Firebird server, and the custom
    /// forms from the MySQL forms database or from Firebird, into the tables DatabaseParser reads.
    /// </summary>
    internal class DatabaseReader
    {
        #region Members

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Public Functions

        /// <summary>
        /// The earliest and latest event time in the database; both stay MinValue when it holds no
        /// events. A database that cannot be opened throws.
        /// </summary>
        public void GetFirebirdDatabaseTimeRange(string path, out DateTime startDate, out DateTime endDate)
        {
            using (FbConnection connection = OpenFirebirdConnection(path))
            {
                ReadTimeRange(connection, "SELECT MIN(EVENT_TIME), MAX(EVENT_TIME) FROM (" +
                    "SELECT EVENT_TIME FROM CALL_EVENTS UNION ALL " +
                    "SELECT START_TIME FROM TELEMETRY UNION ALL " +
                    "SELECT START_TIME FROM EMAILFAX) EVENT_TIMES", out startDate, out endDate);
            }
        }

        /// <summary>
        /// The earliest and latest form save time, from the store DatabaseParser reads forms from.
        /// Returns false when there are no forms or they cannot be read.
        /// </summary>
        public bool GetFormTimeRange(string path, out DateTime formStartDate, out DateTime formEndDate)
        {
            formStartDate = DateTime.MinValue;
            formEndDate = DateTime.MinValue;

            try
            {
                if (Properties.Settings.Default.UseFirebirdForms)
                {
                    using (FbConnection connection = OpenFirebirdConnection(path))
                    {
                        ReadTimeRange(connection, "SELECT MIN(DATE_CREATED), MAX(DATE_CREATED) FROM FORM_SAVE_EVENTS",
                            out formStartDate, out formEndDate);
                    }
                }
                else if (Properties.Settings.Default.UseMySqlForms)
                {
                    MySqlAdapter mySqlAdapter = new MySqlAdapter(Properties.Settings.Default.MySqlServerIp);
                    if (!mySqlAdapter.ExecuteReader("SELECT MIN(date_created) AS first_created, MAX(date_created) AS last_created FROM form_save_events",
                        null, out List<Dictionary<string, object>> rows) || rows.Count == 0 || rows[0]["first_created"] is DBNull)
                    {
                        return false;
                    }

                    formStartDate = Convert.ToDateTime(rows[0]["first_created"]);
                    formEndDate = Convert.ToDateTime(rows[0]["last_created"]);
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to read the form time range of " + path);
                return false;
            }

            if (formStartDate == DateTime.MinValue)
            {
                return false;
            }

            // Form times are stored in UTC and shown in local time, as DatabaseParser does.
            formStartDate = formStartDate.ToLocalTime();
            formEndDate = formEndDate.ToLocalTime();
            return true;
        }

        /// <summary>
        /// Every table DatabaseParser reads, under its table and column names. Rows come in the
        /// order the parser's passes need: events by time, MySQL rows by id and fields grouped by
        /// save event and id.
        /// </summary>
        public DataSet LoadEventTables(Database database)
        {
            DataSet dataSet = new DataSet();

            using (FbConnection connection = OpenFirebirdConnection(database.Path))
            {
                FillFirebirdTable(connection, dataSet, "COMM_RESOURCES", "SELECT * FROM COMM_RESOURCES");
                FillFirebirdTable(connection, dataSet, "CALL_EVENTS", "SELECT * FROM CALL_EVENTS ORDER BY EVENT_TIME");
                FillFirebirdTable(connection, dataSet, "TELEMETRY", "SELECT * FROM TELEMETRY ORDER BY START_TIME");
                FillFirebirdTable(connection, dataSet, "EMAILFAX", "SELECT * FROM EMAILFAX ORDER BY START_TIME");

                if (Properties.Settings.Default.EnableAverageCallDurationCalculation)
                {
                    FillFirebirdTable(connection, dataSet, "AUDIO_SNIPPETS", "SELECT * FROM AUDIO_SNIPPETS");
                }

                if (Properties.Settings.Default.UseFirebirdForms)
                {
                    DataTable legacyTemplates = FillFirebirdTable(connection, dataSet, "FORM_TEMPLATE", "SELECT * FROM FORM_TEMPLATE ORDER BY ID");
                    foreach (string tableName in legacyTemplates.Rows.Cast<DataRow>().Select(row => row["NAME"].ToString()).Distinct())
                    {
                        // A template whose form table is missing is kept, with no forms.
                        if (!FirebirdTableExists(connection, tableName))
                        {
                            continue;
                        }

                        // A table name cannot be a parameter, so it is quoted as an identifier.
                        FillFirebirdTable(connection, dataSet, tableName, "SELECT * FROM \"" + tableName.Replace("\"", "\"\"") + "\"");
                    }

                    FillFirebirdTable(connection, dataSet, "FORM_TEMPLATES", "SELECT * FROM FORM_TEMPLATES");
                    FillFirebirdTable(connection, dataSet, "FORM_INSTANCES", "SELECT * FROM FORM_INSTANCES");
                    FillFirebirdTable(connection, dataSet, "FORM_SAVE_EVENTS", "SELECT * FROM FORM_SAVE_EVENTS ORDER BY DATE_CREATED");
                    FillFirebirdTable(connection, dataSet, "FORM_FIELDS", "SELECT * FROM FORM_FIELDS");
                    FillFirebirdTable(connection, dataSet, "FORM_FIELD_VALUES", "SELECT * FROM FORM_FIELD_VALUES");
                }
            }

            if (!Properties.Settings.Default.UseFirebirdForms && Properties.Settings.Default.UseMySqlForms && database.IsParent)
            {
                MySqlAdapter mySqlAdapter = new MySqlAdapter(Properties.Settings.Default.MySqlServerIp);
                FillMySqlTable(mySqlAdapter, dataSet, "form_templates", "SELECT * FROM form_templates ORDER BY id");
                FillMySqlTable(mySqlAdapter, dataSet, "form_instances", "SELECT * FROM form_instances ORDER BY id");
                FillMySqlTable(mySqlAdapter, dataSet, "form_save_events", "SELECT * FROM form_save_events ORDER BY id");
                FillMySqlTable(mySqlAdapter, dataSet, "form_fields_with_values",
                    "SELECT * FROM form_fields_with_values ORDER BY save_event_id, id");
            }

            return dataSet;
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Opens the database through the Firebird server: a UNC path through its local copy (read
        /// only, so a caller that writes opens the path itself), a "host:path" (or
        /// "host/port:path") path as Firebird reads it, any other path on this machine's server.
        /// Throws when the database cannot be opened.
        /// </summary>
        internal static FbConnection OpenFirebirdConnection(string path, bool forWriting = false)
        {
            if (path.StartsWith(@"\\") && !forWriting)
            {
                string localCopy = LocalCacheResolver.EnsureLocalCacheCopy(path);
                if (localCopy == null)
                {
                    throw new FileNotFoundException("No local copy could be made of " + path, path);
                }
                path = localCopy;
            }

            FbConnectionStringBuilder builder = new FbConnectionStringBuilder
            {
                UserID = "SYSDBA",
                Password = "masterkey",
                Charset = "UTF8",
                Pooling = false,
                Database = path
            };

            // A drive letter puts the colon at index 1; a colon further on follows a host name.
            if (path.IndexOf(':') <= 1)
            {
                builder.DataSource = "localhost";
            }

            FbConnection connection = new FbConnection(builder.ToString());
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }

            return connection;
        }

        private void ReadTimeRange(FbConnection connection, string sqlText, out DateTime startDate, out DateTime endDate)
        {
            startDate = DateTime.MinValue;
            endDate = DateTime.MinValue;

            using (FbCommand command = new FbCommand(sqlText, connection))
            using (FbDataReader reader = command.ExecuteReader())
            {
                if (reader.Read() && !reader.IsDBNull(0))
                {
                    startDate = reader.GetDateTime(0);
                    endDate = reader.GetDateTime(1);
                }
            }
        }

        private DataTable FillFirebirdTable(FbConnection connection, DataSet dataSet, string tableName, string sqlText)
        {
            using (FbDataAdapter dataAdapter = new FbDataAdapter(sqlText, connection))
            {
                dataAdapter.Fill(dataSet, tableName);
            }

            return dataSet.Tables[tableName];
        }

        private bool FirebirdTableExists(FbConnection connection, string tableName)
        {
            using (FbCommand command = new FbCommand("SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @tableName", connection))
            {
                command.Parameters.AddWithValue("@tableName", tableName);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Reads through MySqlAdapter, which logs and returns false on failure; that failure is
        /// thrown here so the load reports it.
        /// </summary>
        private void FillMySqlTable(MySqlAdapter mySqlAdapter, DataSet dataSet, string tableName, string sqlText)
        {
            if (!mySqlAdapter.ExecuteReader(sqlText, null, out List<Dictionary<string, object>> rows))
            {
                throw new DataException("Could not read " + tableName + " from the MySQL server at " +
                    Properties.Settings.Default.MySqlServerIp);
            }

            DataTable table = dataSet.Tables.Add(tableName);
            foreach (Dictionary<string, object> row in rows)
            {
                if (table.Columns.Count == 0)
                {
                    foreach (string columnName in row.Keys)
                    {
                        table.Columns.Add(columnName, typeof(object));
                    }
                }
                table.Rows.Add(row.Values.ToArray());
            }
        }
        #endregion
    }
}
