/*
 * Stores and loads forms in the MySQL forms database, with all SQL run through MySqlAdapter.
 * SaveForm first reads which save events the form already has, then builds one ordered command
 * list (template, instance, each missing save, its fields and their values) and runs it as a
 * single transaction. It then reads the instance's numeric id back into the form. Each insert
 * looks up its parent's id from a GUID, which is why the commands must run in that order; LoadForm
 * accepts either that id or the GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using WelbeVan;

namespace Telranor.Forms
{
    /// <summary>
    /// Reads and writes forms in the MySQL forms database through WelbeVan's MySqlAdapter.
    /// </summary>
    internal class MySqlDatabaseManager : IDatabaseManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One row per value of each field of each save, in save and field order.
        /// </summary>
        private const string FORM_ROWS_SQL =
            "SELECT fi.id AS form_id, fi.guid AS form_guid, fi.date_added AS form_date_added, " +
            "t.guid AS template_guid, t.revision, t.form_name, t.template_xml, " +
            "s.guid AS save_guid, s.author, s.date_created, s.date_added, " +
            "f.guid AS field_guid, f.name AS field_name, v.field_value " +
            "FROM form_instances fi JOIN form_templates t ON t.id = fi.template_id " +
            "LEFT JOIN form_save_events s ON s.form_id = fi.id " +
            "LEFT JOIN form_fields f ON f.save_event_id = s.id " +
            "LEFT JOIN form_field_values v ON v.field_id = f.id ";

        /// <summary>
        /// Created by Initialize and used by every other member, so Initialize must be called
        /// first.
        /// </summary>
        private MySqlAdapter _mySqlAdapter;

        public bool Initialize(string databaseServerIp)
        {
            _mySqlAdapter = new MySqlAdapter(databaseServerIp);
            // The adapter is kept even when the connection test fails.
            return _mySqlAdapter.CanConnect();
        }

        public bool SaveTemplate(FormInfo formInfo)
        {
            return _mySqlAdapter.ExecuteTransaction(new List<SqlCommandInfo> { CreateTemplateCommand(formInfo) });
        }

        public bool SaveForm(FormInfo formInfo)
        {
            // This read runs outside the transaction below; for a form not yet stored, the
            // subquery yields NULL, no row matches and every save event counts as new.
            if (!_mySqlAdapter.ExecuteReader("SELECT guid FROM form_save_events WHERE form_id = (SELECT id FROM form_instances WHERE guid = @form_guid)",
                new Dictionary<string, object> { { "@form_guid", formInfo.Data.Guid.ToString() } }, out List<Dictionary<string, object>> storedRows))
            {
                return false;
            }
            HashSet<string> storedSaveEvents = new HashSet<string>(storedRows.Select(row => row["guid"].ToString()));

            List<SqlCommandInfo> commands = new List<SqlCommandInfo> { CreateTemplateCommand(formInfo) };
            // The template id is found by GUID and revision, so the template command before it
            // must run first; INSERT IGNORE keeps an already stored instance from failing the
            // transaction when a unique key is hit.
            commands.Add(CreateCommand("INSERT IGNORE INTO form_instances (guid, template_id, date_added) VALUES (@guid, " +
                "(SELECT id FROM form_templates WHERE guid = @template_guid AND revision = @revision), @date_added)",
                "@guid", formInfo.Data.Guid.ToString(), "@template_guid", formInfo.Template.Guid.ToString(),
                "@revision", formInfo.Template.Revision, "@date_added", formInfo.Data.DateAdded));

            foreach (SaveEvent saveEvent in formInfo.Data.SaveEvents.Where(s => !storedSaveEvents.Contains(s.Guid.ToString())))
            {
                commands.Add(CreateCommand("INSERT INTO form_save_events (guid, form_id, author, date_created, date_added) VALUES " +
                    "(@guid, (SELECT id FROM form_instances WHERE guid = @form_guid), @author, @date_created, @date_added)",
                    "@guid", saveEvent.Guid.ToString(), "@form_guid", formInfo.Data.Guid.ToString(), "@author", saveEvent.Author,
                    "@date_created", saveEvent.DateCreated, "@date_added", saveEvent.DateAdded));
                foreach (NewField field in saveEvent.Fields)
                {
                    commands.Add(CreateCommand("INSERT INTO form_fields (guid, save_event_id, name) VALUES " +
                        "(@guid, (SELECT id FROM form_save_events WHERE guid = @save_guid), @name)",
                        "@guid", field.Guid.ToString(), "@save_guid", saveEvent.Guid.ToString(), "@name", field.Name));
                    foreach (Value value in field.Values)
                    {
                        // Each insert finds its parent's id by GUID, so it depends on the insert
                        // before it; value rows get no GUID of their own.
                        commands.Add(CreateCommand("INSERT INTO form_field_values (field_id, field_value) VALUES " +
                            "((SELECT id FROM form_fields WHERE guid = @field_guid), @value)",
                            "@field_guid", field.Guid.ToString(), "@value", value.Text));
                    }
                }
            }

            if (!_mySqlAdapter.ExecuteTransaction(commands))
            {
                return false;
            }

            // The form's id is WelbeVan's form id, the one it passes to open a form.
            if (_mySqlAdapter.ExecuteScalar("SELECT id FROM form_instances WHERE guid = @guid",
                new Dictionary<string, object> { { "@guid", formInfo.Data.Guid.ToString() } }, out object formId) && formId != null)
            {
                // If this read fails, the save still counts as done and Data.Id keeps its old
                // value; Convert.ToInt32 accepts whatever integer type the scalar comes back as.
                formInfo.Data.Id = Convert.ToInt32(formId);
            }

            return true;
        }

        public FormInfo LoadForm(object formIdOrGuid)
        {
            // An int is matched against the numeric id and bound as it is; anything else is
            // matched as GUID text, so LoadForm(7) gives "fi.id = @form" with 7.
            string condition = formIdOrGuid is int ? "fi.id = @form" : "fi.guid = @form";
            if (!_mySqlAdapter.ExecuteReader(FORM_ROWS_SQL + "WHERE " + condition + " ORDER BY s.id, f.id, v.id",
                new Dictionary<string, object> { { "@form", formIdOrGuid is int ? formIdOrGuid : formIdOrGuid.ToString() } }, out List<Dictionary<string, object>> rows))
            {
                // A failed query gives null; an empty result still goes to FromRows.
                return null;
            }

            return FormInfo.FromRows(rows);
        }

        public string GetFormGuidBySaveEventGuid(string saveEventGuid)
        {
            if (_mySqlAdapter.ExecuteScalar("SELECT fi.guid FROM form_save_events s JOIN form_instances fi ON fi.id = s.form_id WHERE s.guid = @guid",
                new Dictionary<string, object> { { "@guid", saveEventGuid } }, out object formGuid) && formGuid != null)
            {
                // MySql.Data reads a CHAR(36) column as a Guid.
                return formGuid.ToString();
            }

            _logger.Warn("No form found for save event " + saveEventGuid);
            return null;
        }

        private SqlCommandInfo CreateTemplateCommand(FormInfo formInfo)
        {
            // date_added is the current UTC time; INSERT IGNORE lets an already stored revision
            // stay as it is without failing the transaction when a unique key is hit.
            return CreateCommand("INSERT IGNORE INTO form_templates (guid, revision, form_name, template_xml, date_created, date_added) " +
                "VALUES (@guid, @revision, @form_name, @template_xml, @date_created, @date_added)",
                "@guid", formInfo.Template.Guid.ToString(), "@revision", formInfo.Template.Revision, "@form_name", formInfo.Template.FormName,
                "@template_xml", formInfo.TemplateToXml().ToString(), "@date_created", formInfo.Template.DateCreated, "@date_added", DateTime.UtcNow);
        }

        private static SqlCommandInfo CreateCommand(string sqlText, params object[] namesAndValues)
        {
            SqlCommandInfo commandInfo = new SqlCommandInfo { SqlText = sqlText };
            // Pairs of name then value, as in the Firebird manager; values are added as given,
            // nulls included.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                commandInfo.Parameters.Add((string)namesAndValues[i], namesAndValues[i + 1]);
            }

            return commandInfo;
        }
    }
}
