/*
 * Holds one form as a WelbeVan template plus instance, and converts it to and from XML and
 * database rows. Values live only in save events. GetCurrentValues walks them in list order, so
 * the last save that names a field wins. AddSaveEvent appends a full snapshot of the edited
 * values, split on '|'. ToXml and FromXml mirror each other, with dates written by ToText and read
 * back as UTC by FromText. FromRows rebuilds the same object graph from a flat list of joined
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using WelbeVan;

namespace Telranor.Forms
{
    /// <summary>
    /// One form: its template (WelbeVan's FormTemplate, plus which fields are required) and its
    /// data (WelbeVan's FormInstance with its save events). A form file is this as XML.
    /// </summary>
    internal class FormInfo
    {
        #region Properties

        public FormTemplate Template { get; set; }
        public FormInstance Data { get; set; }
        /// <summary>
        /// Get-only list, filled only by FromXml and FromRows from the template's required flags.
        /// </summary>
        public List<string> RequiredFields { get; } = new List<string>();
        #endregion

        #region Public Functions

        /// <summary>
        /// The template's fields first, then any field only the saves hold.
        /// </summary>
        public List<string> GetFieldNames()
        {
            // A name found both in the template and in a save is listed once, so the view builds
            // one box per name.
            return Template.Fields.Select(f => f.Name)
                .Concat(Data.SaveEvents.SelectMany(s => s.Fields).Select(f => f.Name))
                .Distinct().ToList();
        }

        /// <summary>
        /// Each field's values from the latest save that holds it, joined with '|'.
        /// </summary>
        public Dictionary<string, string> GetCurrentValues()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // Later saves overwrite earlier ones by name. For example, if save A holds x and save
            // B holds x and y, the result takes x and y from B. A field only A holds keeps A's
            // value.
            foreach (NewField field in Data.SaveEvents.SelectMany(s => s.Fields))
            {
                values[field.Name] = field.GetValuesAsString();
            }

            return values;
        }

        /// <summary>
        /// Adds a save event holding the given values when they differ from the current ones, or
        /// when the form has no save yet. Returns true when one was added.
        /// </summary>
        public bool AddSaveEvent(Dictionary<string, string> values, string author)
        {
            Dictionary<string, string> currentValues = GetCurrentValues();
            // Only keys in the given values are compared, and a field with no current value counts
            // as "". For example, current {a:"1"} against {a:"1", b:""} finds no change.
            bool isChanged = values.Any(v => (currentValues.TryGetValue(v.Key, out string current) ? current : "") != v.Value);
            // A form without any save always gets its first one, even when nothing differs.
            if (!isChanged && Data.SaveEvents.Count > 0)
            {
                return false;
            }

            SaveEvent saveEvent = new SaveEvent { Guid = Guid.NewGuid(), FormGuid = Data.Guid, Author = author, DateCreated = DateTime.UtcNow, DateAdded = DateTime.UtcNow };
            // Every given value is written, not just the changed ones, so each save is a full
            // snapshot of the form.
            foreach (KeyValuePair<string, string> value in values)
            {
                NewField field = new NewField { Guid = Guid.NewGuid(), SaveEventGuid = saveEvent.Guid, Name = value.Key };
                // Split turns "" into one empty value and "a|b" into two values.
                foreach (string text in value.Value.Split('|'))
                {
                    field.Values.Add(new Value { Guid = Guid.NewGuid(), FieldGuid = field.Guid, Text = text });
                }
                saveEvent.Fields.Add(field);
            }
            Data.SaveEvents.Add(saveEvent);

            return true;
        }

        public XElement TemplateToXml()
        {
            // A null form name is written as "". Each field carries a required flag taken from
            // RequiredFields, which GetRequiredFields reads back.
            return new XElement("template",
                new XAttribute("guid", Template.Guid), new XAttribute("revision", Template.Revision), new XAttribute("name", Template.FormName ?? ""),
                new XAttribute("dateCreated", ToText(Template.DateCreated)),
                Template.Fields.Select(f => new XElement("field", new XAttribute("name", f.Name), new XAttribute("required", RequiredFields.Contains(f.Name)))));
        }

        public XElement ToXml()
        {
            // Value guids and the instance's template guid and revision are not written. FromXml
            // gives values new guids and copies the template's guid and revision.
            return new XElement("form", TemplateToXml(),
                new XElement("data", new XAttribute("guid", Data.Guid), new XAttribute("id", Data.Id), new XAttribute("dateAdded", ToText(Data.DateAdded)),
                    Data.SaveEvents.Select(s => new XElement("saveEvent",
                        new XAttribute("guid", s.Guid), new XAttribute("author", s.Author ?? ""),
                        new XAttribute("dateCreated", ToText(s.DateCreated)), new XAttribute("dateAdded", ToText(s.DateAdded)),
                        s.Fields.Select(f => new XElement("field", new XAttribute("guid", f.Guid), new XAttribute("name", f.Name),
                            f.Values.Select(v => new XElement("value", v.Text))))))));
        }

        public static FormInfo FromXml(XElement formElement)
        {
            // Guid.Parse and the int cast throw on a missing or malformed attribute, so a broken
            // file fails as a whole rather than loading in part.
            FormInfo formInfo = new FormInfo { Template = TemplateFromXml(formElement.Element("template")) };
            XElement dataElement = formElement.Element("data");
            formInfo.Data = new FormInstance
            {
                Guid = Guid.Parse((string)dataElement.Attribute("guid")),
                Id = (int?)dataElement.Attribute("id") ?? 0,
                TemplateGuid = formInfo.Template.Guid,
                TemplateRevision = formInfo.Template.Revision,
                DateAdded = FromText((string)dataElement.Attribute("dateAdded"))
            };
            formInfo.RequiredFields.AddRange(GetRequiredFields(formElement.Element("template")));

            foreach (XElement saveElement in dataElement.Elements("saveEvent"))
            {
                SaveEvent saveEvent = new SaveEvent
                {
                    Guid = Guid.Parse((string)saveElement.Attribute("guid")),
                    FormGuid = formInfo.Data.Guid,
                    Author = (string)saveElement.Attribute("author"),
                    DateCreated = FromText((string)saveElement.Attribute("dateCreated")),
                    DateAdded = FromText((string)saveElement.Attribute("dateAdded"))
                };
                foreach (XElement fieldElement in saveElement.Elements("field"))
                {
                    NewField field = new NewField { Guid = Guid.Parse((string)fieldElement.Attribute("guid")), SaveEventGuid = saveEvent.Guid, Name = (string)fieldElement.Attribute("name") };
                    // Each value gets a fresh guid on every load, because the XML holds only the
                    // text.
                    field.Values.AddRange(fieldElement.Elements("value").Select(v => new Value { Guid = Guid.NewGuid(), FieldGuid = field.Guid, Text = v.Value }));
                    saveEvent.Fields.Add(field);
                }
                formInfo.Data.SaveEvents.Add(saveEvent);
            }

            return formInfo;
        }

        /// <summary>
        /// A template that does not say when it was made counts as made now.
        /// </summary>
        public static FormTemplate TemplateFromXml(XElement templateElement)
        {
            // The cast yields null when the attribute is absent, and that is how the
            // default-to-now case is detected.
            string dateCreated = (string)templateElement.Attribute("dateCreated");
            FormTemplate template = new FormTemplate
            {
                IsNewTemplate = true,
                Guid = Guid.Parse((string)templateElement.Attribute("guid")),
                Revision = (int)templateElement.Attribute("revision"),
                FormName = (string)templateElement.Attribute("name"),
                DateCreated = dateCreated == null ? DateTime.UtcNow : FromText(dateCreated)
            };
            // Only the names are read here. The required flags are collected separately by
            // GetRequiredFields.
            template.Fields.AddRange(templateElement.Elements("field").Select(f => new Field { Name = (string)f.Attribute("name") }));

            return template;
        }

        /// <summary>
        /// Builds a form from database rows that each hold one value of one field of one save:
        /// the template and instance columns, then save_guid, author, date_created, date_added,
        /// field_guid, field_name and field_value (null where a save or field has none).
        /// </summary>
        public static FormInfo FromRows(List<Dictionary<string, object>> rows)
        {
            // No rows means no form, and callers get null.
            if (rows.Count == 0)
            {
                return null;
            }

            Dictionary<string, object> first = rows[0];
            // A DBNull or missing template text becomes null through 'as string'. The template is
            // then built from its columns, and its fields are filled in at the end.
            string templateXml = first["template_xml"] as string;
            FormTemplate template = string.IsNullOrEmpty(templateXml)
                ? new FormTemplate { IsNewTemplate = true, Guid = Guid.Parse(first["template_guid"].ToString().Trim()), Revision = Convert.ToInt32(first["revision"]), FormName = first["form_name"].ToString() }
                : TemplateFromXml(XElement.Parse(templateXml));

            FormInfo formInfo = new FormInfo { Template = template };
            // A template built from columns has no required fields, because only the XML carries
            // that flag.
            if (!string.IsNullOrEmpty(templateXml))
            {
                formInfo.RequiredFields.AddRange(GetRequiredFields(XElement.Parse(templateXml)));
            }
            formInfo.Data = new FormInstance
            {
                Id = first["form_id"] is DBNull ? 0 : Convert.ToInt32(first["form_id"]),
                Guid = Guid.Parse(first["form_guid"].ToString().Trim()),
                TemplateGuid = template.Guid,
                TemplateRevision = template.Revision,
                DateAdded = DateTime.SpecifyKind(Convert.ToDateTime(first["form_date_added"]), DateTimeKind.Utc)
            };

            // Rows with no save carry only form data. They are skipped after the first row has
            // been used for the form itself.
            foreach (Dictionary<string, object> row in rows.Where(r => !(r["save_guid"] is DBNull)))
            {
                Guid saveGuid = Guid.Parse(row["save_guid"].ToString().Trim());
                // Rows are merged by save guid, so a save's rows need not be adjacent. Saves are
                // added in the order they first appear, and that order decides which value
                // GetCurrentValues treats as current.
                SaveEvent saveEvent = formInfo.Data.SaveEvents.FirstOrDefault(s => s.Guid == saveGuid);
                if (saveEvent == null)
                {
                    saveEvent = new SaveEvent
                    {
                        Guid = saveGuid,
                        FormGuid = formInfo.Data.Guid,
                        Author = row["author"].ToString(),
                        DateCreated = DateTime.SpecifyKind(Convert.ToDateTime(row["date_created"]), DateTimeKind.Utc),
                        DateAdded = DateTime.SpecifyKind(Convert.ToDateTime(row["date_added"]), DateTimeKind.Utc)
                    };
                    formInfo.Data.SaveEvents.Add(saveEvent);
                }

                // A save with no fields is still created, but it contributes no field.
                if (row["field_guid"] is DBNull)
                {
                    continue;
                }
                Guid fieldGuid = Guid.Parse(row["field_guid"].ToString().Trim());
                NewField field = saveEvent.Fields.FirstOrDefault(f => f.Guid == fieldGuid);
                if (field == null)
                {
                    field = new NewField { Guid = fieldGuid, SaveEventGuid = saveGuid, Name = row["field_name"].ToString() };
                    saveEvent.Fields.Add(field);
                }
                // Each row adds one value, so a field with two values arrives as two rows. A
                // DBNull value becomes null text.
                field.Values.Add(new Value { Guid = Guid.NewGuid(), FieldGuid = fieldGuid, Text = row["field_value"] as string });
            }

            if (string.IsNullOrEmpty(templateXml))
            {
                // A column-built template takes its field list from the distinct names found in
                // the saves, in order of first appearance.
                template.Fields.AddRange(formInfo.Data.SaveEvents.SelectMany(s => s.Fields).Select(f => f.Name).Distinct().Select(name => new Field { Name = name }));
            }

            return formInfo;
        }
        #endregion

        #region Private Functions

        private static IEnumerable<string> GetRequiredFields(XElement templateElement)
        {
            // A missing or unparsable-as-absent required attribute casts to null and counts as not
            // required.
            return templateElement.Elements("field").Where(f => (bool?)f.Attribute("required") == true).Select(f => (string)f.Attribute("name"));
        }

        private static string ToText(DateTime time)
        {
            // SpecifyKind only relabels the kind and does not shift the clock value. The
            // round-trip "o" format then writes it with a UTC marker.
            return DateTime.SpecifyKind(time, DateTimeKind.Utc).ToString("o", CultureInfo.InvariantCulture);
        }

        private static DateTime FromText(string text)
        {
            // Text without an offset is taken as UTC, and text with an offset is converted. For
            // example, a time ending in +02:00 comes back two hours earlier, with Kind Utc.
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }
        #endregion
    }
}
