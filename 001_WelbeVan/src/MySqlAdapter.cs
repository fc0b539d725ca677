/*
 * Runs SQL against a MySQL server through MySql.Data, opening a new connection for each call and
 * disposing it afterwards. The constructor builds one connection string that every method reuses.
 * OpenConnection and ComposeCommand are shared steps: the first logs open failures and the second
 * binds named parameters. Each public method logs a failure and returns false instead of throwing,
 * so callers must check the result before using any out value. ExecuteTransaction runs a list of
 * SqlCommandInfo statements as one unit that is committed or rolled back together.
 */
using MySql.Data.MySqlClient;
using NLog;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace WelbeVan
{
    internal class MySqlAdapter
    {
        #region Members

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly string _connectionString;
        #endregion

        #region Properties

        public string ConnectionString
        {
            get { return _connectionString; }
        }
        #endregion

        #region Public Functions

        public MySqlAdapter(string databaseServerIp, string databaseName = "carepoint")
        {
            _connectionString = CreateConnectionString(databaseServerIp, databaseName);
            // The password is masked before the connection string is written to the log.
            _logger.Log(LogLevel.Info, "Connection string: " + HideConnectionPasswordForLogging(_connectionString));
        }

        private string HideConnectionPasswordForLogging(string connectionString)
        {
            // Replaces every occurrence of the password text with asterisks and leaves the rest of
            // the string as it is.
            return connectionString.Replace("<mysql-password>", "********");
        }

        private string CreateConnectionString(string databaseServerIp, string databaseName = "carepoint")
        {
            // Commands on these connections take the MySqlQueryTimeout setting, in seconds, as
            // their default timeout.
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
            {
                Server = databaseServerIp,
                UserID = "SYSDBA",
                Password = "<mysql-password>",
                DefaultCommandTimeout = (uint)Properties.Settings.Default.MySqlQueryTimeout,
            };

            // With a null or empty name the connection opens with no default database, so SQL has
            // to name its database itself.
            if (!String.IsNullOrEmpty(databaseName))
            {
                builder.Database = databaseName;
            }

            return builder.ToString();
        }

        /// <summary>
        /// A null argument tests the adapter's own connection string, and disposal closes the
        /// connection right after the open attempt.
        /// </summary>
        public bool CanConnect(string connectionString = null)
        {
            if (connectionString == null)
            {
                connectionString = _connectionString;
            }

            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return OpenConnection(connection);
            }
        }

        private bool OpenConnection(MySqlConnection connection)
        {
            // Open failures are caught and logged here, so callers see only false, never the
            // exception.
            try
            {
                connection.Open();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error opening database connection.\r\nConnection string: " + HideConnectionPasswordForLogging(connection.ConnectionString));
                return false;
            }
        }

        public bool ExecuteReader(string sqlText, Dictionary<string, object> parameters, out List<Dictionary<string, object>> rows)
        {
            rows = null;

            // rows stays null when the connection can't open; if an exception occurs while
            // reading, rows may already hold a partial list even though the method returns false.
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                if (!OpenConnection(connection))
                {
                    return false;
                }

                using (MySqlCommand command = new MySqlCommand(sqlText, connection))
                {
                    try
                    {
                        ComposeCommand(command, parameters);

                        using (MySqlDataReader reader = command.ExecuteReader())
                        {
                            rows = new List<Dictionary<string, object>>();
                            // Every row is copied into memory before the method returns, so memory
                            // use grows with the size of the result.
                            while (reader.Read())
                            {
                                Dictionary<string, object> row = ReaderToDictionary(reader);
                                rows.Add(row);
                            }
                            return true;
                        }
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception, "Error executing reader! SQL text: " + sqlText);
                    }
                }
                connection.Close();
            }

            return false;
        }

        private void ComposeCommand(MySqlCommand command, Dictionary<string, object> parameters)
        {
            // Clearing first lets one command object take a new parameter set, as
            // ExecuteTransaction does; null parameters leave the command with none.
            command.Parameters.Clear();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> kvp in parameters)
                {
                    command.Parameters.AddWithValue(kvp.Key, kvp.Value);
                }
            }
        }

        private Dictionary<string, object> ReaderToDictionary(MySqlDataReader reader)
        {
            Dictionary<string, object> rowValues = new Dictionary<string, object>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                // Values are keyed by column name, and NULL columns come back as DBNull.Value;
                // duplicate column names make Add throw, and ExecuteReader reports that as false.
                rowValues.Add(reader.GetName(i), reader[i]);
            }

            return rowValues;
        }

        public bool ExecuteNonQuery(string sqlText, Dictionary<string, object> parameters = null)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                if (!OpenConnection(connection))
                {
                    return false;
                }

                using (MySqlCommand command = new MySqlCommand(sqlText, connection))
                {
                    try
                    {
                        ComposeCommand(command, parameters);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception, "Error executing non query! SQL text: " + sqlText);
                        return false;
                    }
                }

                connection.Close();
            }

            return true;
        }

        public bool ExecuteScalar(string sqlText, Dictionary<string, object> parameters, out object result)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                // result stays -1 when the connection can't open or the query throws; a query that
                // returns no rows gives null with a true return.
                result = -1;

                if (!OpenConnection(connection))
                {
                    return false;
                }

                using (MySqlCommand command = new MySqlCommand(sqlText, connection))
                {
                    try
                    {
                        ComposeCommand(command, parameters);
                        result = command.ExecuteScalar();
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception, "Error executing scalar! SQL text: " + sqlText);
                        return false;
                    }
                }

                connection.Close();
            }

            return true;
        }

        public bool ExecuteTransaction(List<SqlCommandInfo> sqlCommandInfos)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                if (!OpenConnection(connection))
                {
                    return false;
                }

                // One command object is reused for every statement in the single transaction, each
                // time with new text and parameters.
                MySqlCommand command = connection.CreateCommand();
                MySqlTransaction transaction = connection.BeginTransaction();

                command.Connection = connection;
                command.Transaction = transaction;

                try
                {
                    // Statements run in list order and the first failure stops the loop; an empty
                    // list commits nothing and returns true.
                    foreach (SqlCommandInfo commandInfo in sqlCommandInfos)
                    {
                        command.CommandText = commandInfo.SqlText;
                        ComposeCommand(command, commandInfo.Parameters);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
                catch (Exception exception)
                {
                    // CommandText still holds the statement that failed, so the log names it.
                    _logger.Error(exception, "Error executing transaction query! SQL text: " + command.CommandText);

                    try
                    {
                        // Rollback undoes the statements already run in this transaction; only a
                        // MySqlException thrown by the rollback is caught here.
                        transaction.Rollback();
                    }
                    catch (MySqlException exception2)
                    {
                        _logger.Error(exception2, "Error rolling back transaction!");
                    }

                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
