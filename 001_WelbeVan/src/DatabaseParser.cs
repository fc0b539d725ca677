/*
 * Turns the tables of an uploaded DataSet into model objects on a Database: communication
 * resources, form templates and a flat list of event items. PopulateDatabaseEvents drives the
 * parse and must come first, because it stores the resource list and the chosen templates in
 * fields that the call and form readers read later. Calls are built from CALL_EVENTS rows, and
 * answer and alarm rows set flags on the matching call; telemetry, e-mail and fax rows map one to
 * one onto items. Form templates come from legacy per-template tables, from GUID-linked Firebird
 * tables or from id-linked MySQL tables. The Firebird and MySQL trees are built bottom up from
 * values to templates and then flattened into FormEvent items.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Data;
using System.Linq;

namespace WelbeVan
{
    /// <summary>
    /// Holds one DataSet for one parse. The Firebird and MySQL loaders clear each table after
    /// reading it, so parsing the same instance a second time finds those form tables empty.
    /// </summary>
    class DatabaseParser
    {
        // A dataset holding the contents of the uploaded database
        private DataSet _dataSet;

        // A list of communication resource (channels and extensions)
        private List<CommunicationResource> _communicationResources;

        // A list of form templates (revision 3 and up)
        private List<FormTemplate> _formTemplates = new List<FormTemplate>();

        // How far back to look for a duplicate call (avoided a currently unknown issue)
        private const int MAX_DUPLICATE_SEPARATION = 100;

        /// <summary>
        /// Only stores the DataSet; no table is read until PopulateDatabaseEvents runs.
        /// </summary>
        public DatabaseParser(DataSet dataSet)
        {
            // Save the value to pass into the other parsing functions
            _dataSet = dataSet;
        }

        /// <summary>
        /// The order of steps matters. Resources must be loaded before GetEventItems, because
        /// CreateCall looks up each call's resource in _communicationResources. Templates must be
        /// set before it too, because AddFormsToEventList walks _formTemplates. The Firebird
        /// setting wins over the MySQL one, and MySQL templates are loaded only for a parent
        /// database. With neither setting on, _formTemplates keeps its previous value, which on a
        /// fresh parser is the empty list from its initializer.
        /// </summary>
        public void PopulateDatabaseEvents(Database database)
        {
            // Get communication resources
            _communicationResources = GetCommunicationResources();
            database.CommunicationResources = _communicationResources;

            // Setup form templates
            if (Properties.Settings.Default.UseFirebirdForms)
            {
                // Legacy templates start the list, so their form events are added before the
                // Firebird ones.
                _formTemplates = GetLegacyFormTemplates();
                _formTemplates.AddRange(GetFirebirdFormTemplates());
            }
            else if (Properties.Settings.Default.UseMySqlForms && database.IsParent)
            {
                _formTemplates = GetMysqlFormTemplates();
            }

            // Pass the figured out form templates to the database object
            database.FormTemplates = _formTemplates;

            // Get real events
            database.EventItems = GetEventItems();
        }
        
        /// <summary>
        /// Reads two-digit fields at fixed positions with one separator character between them. For
        /// example, "21-03-05 14:07:09" gives 5 March 2021 14:07:09. The year is always 2000 plus
        /// the two digits. A string shorter than 17 characters, or with non-digits in those slots,
        /// throws.
        /// </summary>
        private DateTime ConvertStringToDate(string dateTimeString)
        {
            return new DateTime(
                // Year
                int.Parse(dateTimeString.Substring(0, 2)) + 2000,
                // Month
                int.Parse(dateTimeString.Substring(3, 2)),
                // Day
                int.Parse(dateTimeString.Substring(6, 2)),
                // Hour
                int.Parse(dateTimeString.Substring(9, 2)),
                // Minute
                int.Parse(dateTimeString.Substring(12, 2)),
                // Second
                int.Parse(dateTimeString.Substring(15, 2))
            );
        }
        
        /// <summary>
        /// Collects events by source in a fixed order: calls, then telemetry, then e-mail and fax,
        /// then forms. Nothing here sorts by time, so items come out grouped by source and, within
        /// each source, in row or list order.
        /// </summary>
        private List<EventItem> GetEventItems()
        {
            List<EventItem> events = new List<EventItem>();

            AddCallsToEventList(events);                                //Call Events
            AddTelemetryToEventList(events);                            //Telemetry Events
            AddEmailFaxesToEventList(events);                           //Email Events
            AddFormsToEventList(events);                                //All other events

            return events;
        }

        /// <summary>
        /// Maps every COMM_RESOURCES row to a CommunicationResource. A missing table gives an empty
        /// list, and then no call's resource can be resolved.
        /// </summary>
        private List<CommunicationResource> GetCommunicationResources()
        {
            List<CommunicationResource> resources = new List<CommunicationResource>();

            // Grab the communication resources table
            DataTable resourceTable = _dataSet.Tables["COMM_RESOURCES"];

            if (resourceTable == null) { return resources; }
            

            foreach (DataRow row in resourceTable.Rows)
            {
                CommunicationResource resource = new CommunicationResource();

                // Each column goes through its text, so a DBNull id becomes an empty string and
                // int.Parse throws. RESOURCE_TYPE is cast straight to the enum, so a number with
                // no named member still casts without error.
                resource.Id = int.Parse(row["RESOURCE_ID"].ToString());
                resource.Name = row["RESOURCE_NAME"].ToString();
                resource.Type = (ResourceType) int.Parse(row["RESOURCE_TYPE"].ToString());

                resources.Add(resource);
            }

            return resources;
        }

        /// <summary>
        /// Builds Call items in two passes. Rows with the outgoing or incoming code create a Call.
        /// Rows with one of the three alarm codes or the answered code set a flag on the call with
        /// the same CALL_ID. If that call does not exist yet, because its start row comes later in
        /// the table, the id is queued and the flag is applied after all rows are read. Queued ids
        /// that never match a call are dropped.
        /// </summary>
        private void AddCallsToEventList(List<EventItem> events)
        {
            // Grab the call events table
            DataTable eventsTable = _dataSet.Tables["CALL_EVENTS"];

            // Handle scenario where no events
            if (eventsTable == null) { return; }

            // Deferred ids, applied after the row loop. An id may be queued more than once, which
            // only sets the same flag again.
            List<int> callsToMarkAsAnswered = new List<int>();
            List<int> callsToMarkAsAlarmed = new List<int>();

            foreach (DataRow eventsRow in eventsTable.Rows)
            {
                // Dial Tone Begin
                if (eventsRow["EVENT_CODE"].ToString() == ((int)EventCode.OutgoingCall).ToString() ||
                    eventsRow["EVENT_CODE"].ToString() == ((int)EventCode.IncomingCall).ToString()
                   )
                {
                    int callId = GetCallId(eventsRow);
                    // A start row whose CALL_ID already appears among the recent calls is skipped.
                    // The first start row for a call therefore decides its time, direction and
                    // resource.
                    if (!IsDuplicateCall(events, callId))
                    {
                        Call call = CreateCall(eventsRow);

                        // Keeps chronological order (not sure if better to sort then add always)
                        events.Add(call);
                    }
                }
                // Alarm Begin (400), Alarm Restart (401), Alarm Transfer (402)
                else if (eventsRow["EVENT_CODE"].ToString() == ((int)EventCode.IncomingAlarm).ToString() ||
                         eventsRow["EVENT_CODE"].ToString() == ((int)EventCode.TelemetryAlarm).ToString() ||
                         eventsRow["EVENT_CODE"].ToString() == ((int)EventCode.DtmfAlarm).ToString()
                        )
                {
                    int callId = GetCallId(eventsRow);
                    // GetCallById searches the whole list, unlike the duplicate check, so a flag
                    // finds its call however far back it sits.
                    Call existingCall = GetCallById(events, callId);

                    if (existingCall != null)
                    {
                        existingCall.IsAlarmed = true;
                    }
                    else
                    {
                        callsToMarkAsAlarmed.Add(callId);
                    }
                }
                // Dial tone end - Answered
                else if (eventsRow["EVENT_CODE"].ToString() == ((int)EventCode.CallAnswered).ToString())
                {
                    int callId = GetCallId(eventsRow);
                    Call existingCall = GetCallById(events, callId);

                    if (existingCall != null)
                    {
                        existingCall.IsAnswered = true;
                    }
                    else
                    {
                        callsToMarkAsAnswered.Add(callId);
                    }
                }
            }

            // Loop over call answers
            foreach (int callId in callsToMarkAsAnswered)
            {
                // Every start row has been processed by now, so this lookup fails only when the
                // table has no start row for the id.
                Call existingCall = GetCallById(events, callId);

                if (existingCall != null)
                {
                    existingCall.IsAnswered = true;
                }
            }

            // Loop over call alarms
            foreach (int callId in callsToMarkAsAlarmed)
            {
                Call existingCall = GetCallById(events, callId);

                if (existingCall != null)
                {
                    existingCall.IsAlarmed = true;
                }
            }
        }

        /// <summary>
        /// Writes each call's id, resource name and answered state to the debug output. Non-call
        /// items are skipped, and the alarm state is not printed.
        /// </summary>
        private void LogCallsToDebugOutput(List<EventItem> events)
        {
            foreach (EventItem eventItem in events)
            {
                if (eventItem.Type == EventType.Call)
                {
                    Call call = (Call)eventItem;
                    System.Diagnostics.Debug.WriteLine("Call [" + call.Id + "]: " + call.ResourceName + ", " + (call.IsAnswered ? "Answered" : ""));
                }
            }
        }

        /// <summary>
        /// Builds one Call from a start row. The id and time come from the row, the direction comes
        /// from its event code, and the resource comes from the number inside RELEVENT_DATA matched
        /// against _communicationResources. Duration is filled only when the setting is on;
        /// otherwise DurationInSeconds keeps its default.
        /// </summary>
        private Call CreateCall(DataRow dataRow)
        {
            Call call = new Call();

            call.Id = GetCallId(dataRow);
            call.StartTime = Convert.ToDateTime(dataRow["EVENT_TIME"]);
            call.Direction = GetCallDirection(dataRow);

            string resourceName;
            ResourceType resourceType;
            GetCallResourceInfo(dataRow, out resourceName, out resourceType);
            call.ResourceName = resourceName;
            call.ResourceType = resourceType;

            if(Properties.Settings.Default.EnableAverageCallDurationCalculation)
            {
                call.DurationInSeconds = GetCallDurationInSeconds(call.Id);
            }

            return call;
        }

        // Sums up existing Audio Snippets for a given CallId
        private int GetCallDurationInSeconds(int callId)
        {
            // Scans every AUDIO_SNIPPETS row once per call, so the cost grows with calls times
            // snippets. For example, snippets of 12 and 30 with this CALL_ID give 42, and a call
            // with no snippets gives 0.
            DataTable snippetsTable = _dataSet.Tables["AUDIO_SNIPPETS"];

            int totalDuration = 0;

            foreach (DataRow row in snippetsTable.Rows)
            {
                int snippetCallId = Convert.ToInt32(row["CALL_ID"]);

                if(snippetCallId == callId)
                {
                    totalDuration += Convert.ToInt32(row["DURATION"]);
                }
            }

            return totalDuration;
        }

        /// <summary>
        /// Scans backwards from the newest item and stops once i reaches events.Count -
        /// MAX_DUPLICATE_SEPARATION, so at most 99 of the newest items are checked. With 150 items,
        /// indexes 149 down to 51 are examined; a call with the same id further back is not seen,
        /// and a second Call is created. Non-call items inside that window still use up slots.
        /// </summary>
        private bool IsDuplicateCall(List<EventItem> events, int callId)
        {
            // Assumes valid parameters - untested

            // Works backwards through the events (from most recent to oldest)
            for (int i = events.Count - 1; i >= 0 && i > events.Count - MAX_DUPLICATE_SEPARATION; i--)
            {
                EventItem eventItem = events[i];

                // Cast and check ID if the event is a call
                if (eventItem.Type == EventType.Call)
                {
                    Call call = (Call)eventItem;

                    // Check if duplicate (based on ID)
                    if (call.Id == callId)
                    {
                        return true;
                    }
                }
            }

            // Duplicate wasn't found in the given range
            return false;
        }

        /// <summary>
        /// Returns the newest Call with this id, searching the whole list from the end, or null
        /// when none exists. Each lookup is a linear scan, so flag handling gets slower as more
        /// items are added.
        /// </summary>
        private Call GetCallById(List<EventItem> events, int callId)
        {
            // Assumes valid parameters - untested

            // Works backwards through the events (from most recent to oldest)
            for (int i = events.Count - 1; i >= 0; i--)
            {
                EventItem eventItem = events[i];

                // Cast and check ID if the event is a call
                if (eventItem.Type == EventType.Call)
                {
                    Call call = (Call)eventItem;

                    // Check if ID is a match
                    if (call.Id == callId)
                    {
                        return call;
                    }
                }
            }

            // No matching call was found
            return null;
        }

        /// <summary>
        /// Convert.ToInt32 throws on DBNull, so every call event row needs a CALL_ID.
        /// </summary>
        private int GetCallId(DataRow dataRow)
        {
            return Convert.ToInt32(dataRow["CALL_ID"]);
        }

        /// <summary>
        /// Any code other than the two start codes gives Unknown. CreateCall is only reached for
        /// start rows, so there the result is always Incoming or Outgoing.
        /// </summary>
        private Direction GetCallDirection(DataRow dataRow)
        {
            if (dataRow["EVENT_CODE"].ToString() == ((int)EventCode.OutgoingCall).ToString())
            {
                return Direction.Outgoing;
            }

            if (dataRow["EVENT_CODE"].ToString() == ((int)EventCode.IncomingCall).ToString())
            {
                return Direction.Incoming;
            }

            return Direction.Unknown;
        }

        /// <summary>
        /// Defaults to an empty name and Unknown type, which stay when the id is negative
        /// (unparsable) or matches no resource. The first resource with the id wins.
        /// _communicationResources must already be set, which PopulateDatabaseEvents does before
        /// any call is built.
        /// </summary>
        private void GetCallResourceInfo(DataRow dataRow, out string resourceName, out ResourceType resourceType)
        {
            resourceName = "";
            resourceType = ResourceType.Unknown;

            int resourceId = GetCallResourceId(dataRow);

            if (resourceId >= 0)
            {
                foreach (CommunicationResource resource in _communicationResources)
                {
                    if (resource.Id == resourceId)
                    {
                        resourceName = resource.Name;
                        resourceType = resource.Type;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the text after the last comma, strips surrounding square brackets and parses what
        /// is left. For example, "3,[17]" becomes "[17]", then "17", giving 17; "[17]" with no
        /// comma also gives 17. Text that does not parse, such as an empty cell, gives -1.
        /// </summary>
        private int GetCallResourceId(DataRow dataRow)
        {
            int resourceId = -1;
            string data = dataRow["RELEVENT_DATA"].ToString();

            // Remove the outside number
            int lastCommaIndex = data.LastIndexOf(",");
            // A comma at index 0 is left in place. For example, ",[3]" trims only to ",[3", which
            // does not parse, so the id becomes -1.
            if (lastCommaIndex > 0)
            {
                data = data.Substring(lastCommaIndex + 1);
            }
            data = data.Trim(new char[] { '[', ']' });

            // Store the result of parsing the string to int; data that does not parse matches no
            // resource
            if (!int.TryParse(data, out resourceId))
            {
                resourceId = -1;
            }


            return resourceId;
        }
        
        /// <summary>
        /// Adds one Telemetry item per row, whatever its DATA_TYPE. A DATA_TYPE matching neither
        /// known type leaves TelemetryType at its default value.
        /// </summary>
        private void AddTelemetryToEventList(List<EventItem> events)
        {
            // Grab the telemetry table
            DataTable telemetryTable = _dataSet.Tables["TELEMETRY"];

            // Handle scenario where no events
            if (telemetryTable == null) { return; }

            foreach (DataRow telemetryRow in telemetryTable.Rows)
            {
                Telemetry telemetry = new Telemetry();

                telemetry.Id = int.Parse(telemetryRow["TELEMETRY_ID"].ToString());
                // Convert.ToDateTime takes a DateTime cell as is and parses a string cell with the
                // current culture.
                telemetry.StartTime = Convert.ToDateTime(telemetryRow["START_TIME"]);
                if(telemetryRow["DATA_TYPE"].ToString() == ((int)TelemetryType.SingleLead).ToString()) telemetry.TelemetryType = TelemetryType.SingleLead;
                else if (telemetryRow["DATA_TYPE"].ToString() == ((int)TelemetryType.TwelveLead).ToString()) telemetry.TelemetryType = TelemetryType.TwelveLead;
                
                events.Add(telemetry);
            }
        }

        /// <summary>
        /// Each row becomes an Email or a Fax, with its direction taken from DATA_TYPE; rows with
        /// any other DATA_TYPE are skipped. The id and start time are parsed before the type test,
        /// so a bad EMAILFAX_ID or START_TIME throws even on a row that would be skipped.
        /// </summary>
        private void AddEmailFaxesToEventList(List<EventItem> events)
        {
            // Grab the emailFax table
            DataTable emailTable = _dataSet.Tables["EMAILFAX"];

            // Handle scenario where no events
            if (emailTable == null) { return; }

            foreach (DataRow eventRow in emailTable.Rows)
            {
                int id = int.Parse(eventRow["EMAILFAX_ID"].ToString());
                DateTime startTime = Convert.ToDateTime(eventRow["START_TIME"]);

                if (eventRow["DATA_TYPE"].ToString() == ((int)EmailFaxDataType.IncomingEmail).ToString()) //INCOMING EMAIL
                {
                    Email email = new Email();
                    email.Type = EventType.Email;
                    email.Direction = Direction.Incoming;
                    email.Id = id;
                    email.StartTime = startTime;

                    events.Add(email);
                }

                else if (eventRow["DATA_TYPE"].ToString() == ((int)EmailFaxDataType.OutgoingEmail).ToString()) //OUTGOING EMAIL
                {
                    Email email = new Email();
                    email.Type = EventType.Email;
                    email.Direction = Direction.Outgoing;
                    email.Id = id;
                    email.StartTime = startTime;

                    events.Add(email);
                }

                else if (eventRow["DATA_TYPE"].ToString() == ((int)EmailFaxDataType.IncomingFax).ToString()) //INCOMING FAX
                {
                    Fax fax = new Fax();
                    fax.Type = EventType.Fax;
                    fax.Direction = Direction.Incoming;
                    fax.Id = id;
                    fax.StartTime = startTime;

                    events.Add(fax);
                }

                else if (eventRow["DATA_TYPE"].ToString() == ((int)EmailFaxDataType.OutgoingFax).ToString()) //OUTGOING FAX
                {
                    Fax fax = new Fax();
                    fax.Type = EventType.Fax;
                    fax.Direction = Direction.Outgoing;
                    fax.Id = id;
                    fax.StartTime = startTime;

                    events.Add(fax);
                }
            }
        }

        /// <summary>
        /// Turns every form instance, or every row of a legacy form table, into a FormEvent named
        /// after its template. For new-style templates, Fields keeps, for each field name, the
        /// value string from the last save (in SaveEvents list order) that contains that name.
        /// </summary>
        private void AddFormsToEventList(List<EventItem> events)
        {
            foreach (FormTemplate theTemplate in _formTemplates)
            {
                if (theTemplate.IsNewTemplate)
                {
                    foreach (FormInstance theForm in theTemplate.FormInstances)
                    {
                        FormEvent formEvent = new FormEvent();
                        formEvent.Id = theForm.Id;
                        formEvent.Name = theTemplate.FormName;

                        // earliestTime tracks the smallest DateCreated across saves for the
                        // fallback below. The time settings work on list order instead:
                        // LastModifiedTime ends with the last save's time, and CreatedTime takes
                        // the first save's time, which is not necessarily the earliest.
                        DateTime earliestTime = DateTime.MinValue;
                        foreach (SaveEvent theSave in theForm.SaveEvents)
                        {
                            if (earliestTime == DateTime.MinValue || theSave.DateCreated < earliestTime)
                            {
                                earliestTime = theSave.DateCreated;
                            }

                            if (Properties.Settings.Default.FormsUseLastModifiedTime)
                            {
                                formEvent.StartTime = theSave.DateCreated;
                            }
                            else if (Properties.Settings.Default.FormsUseCreatedTime && formEvent.StartTime == DateTime.MinValue)
                            {
                                formEvent.StartTime = theSave.DateCreated;
                            }

                            foreach (NewField theField in theSave.Fields)
                            {
                                // Within its save, the control-time field overrides the save's own
                                // time, and a value that does not parse falls back to that save's
                                // DateCreated. With LastModifiedTime on, a later save that lacks
                                // the field can still overwrite it.
                                if (Properties.Settings.Default.FormsUseControlTime && theField.Name == Properties.Settings.Default.FormTimeControlName)
                                {
                                    DateTime fieldTime;
                                    if (DateTime.TryParse(theField.GetFirstValue(), out fieldTime))
                                    {
                                        formEvent.StartTime = fieldTime;
                                    }
                                    else
                                    {
                                        formEvent.StartTime = theSave.DateCreated;
                                    }
                                }

                                // Assigning through the indexer replaces the value from an earlier
                                // save, so a name repeated across saves does not throw.
                                if (formEvent.Fields.ContainsKey(theField.Name))
                                {
                                    formEvent.Fields[theField.Name] = theField.GetValuesAsString();
                                }
                                else
                                {
                                    formEvent.Fields.Add(theField.Name, theField.GetValuesAsString());
                                }
                            }
                        }

                        // Fallback when no setting chose a time: earliestTime holds the
                        // earliest save's DateCreated. A form with no saves keeps
                        // DateTime.MinValue.
                        if (formEvent.StartTime == DateTime.MinValue)
                        {
                            formEvent.StartTime = earliestTime;
                        }

                        events.Add(formEvent);
                    }
                }
                else
                {
                    // Grab the form table
                    DataTable formTable = _dataSet.Tables[theTemplate.TableName];

                    // A template whose table is missing has no forms to add.
                    if (formTable == null) { continue; }

                    // Legacy rows supply ID and CTIME directly, and every other column is copied
                    // as text, so each event's fields follow the table's columns. ID goes through
                    // int.Parse on its text, so an empty ID cell throws.
                    foreach (DataRow eventRow in formTable.Rows)
                    {
                        FormEvent formEvent = new FormEvent();

                        formEvent.Id = int.Parse(eventRow["ID"].ToString());
                        formEvent.StartTime = Convert.ToDateTime(eventRow["CTIME"]);
                        formEvent.Name = theTemplate.FormName;

                        foreach (DataColumn column in formTable.Columns)
                        {
                            string columnName = column.ColumnName;

                            if (IsLegacyFieldColumn(columnName))
                            {
                                string columnValue = eventRow[columnName].ToString();

                                formEvent.Fields.Add(columnName, columnValue);
                            }
                        }

                        events.Add(formEvent);
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads FORM_TEMPLATE rows. NAME serves both as the name of the table that holds the
        /// template's forms and, with underscores turned into spaces, as the display name; for
        /// example, "Site_Visit" becomes "Site Visit". Rows that share a NAME are treated as
        /// revisions of one template and only the first is kept, since every revision would read
        /// the same table. A missing FORM_TEMPLATE table gives an empty list.
        /// </summary>
        private List<FormTemplate> GetLegacyFormTemplates()
        {
            List<FormTemplate> formTemplates = new List<FormTemplate>();

            // Grab the form table
            DataTable formTemplateTable = _dataSet.Tables["FORM_TEMPLATE"];

            if (formTemplateTable != null)
            {
                foreach (DataRow templateRow in formTemplateTable.Rows)
                {
                    FormTemplate formTemplate = new FormTemplate();

                    formTemplate.Id = int.Parse(templateRow["ID"].ToString());
                    formTemplate.TableName = templateRow["NAME"].ToString();
                    formTemplate.FormName = formTemplate.TableName.Replace("_", " ");

                    if (!IsLegacyFormTemplateRev(formTemplates, formTemplate))
                    {
                        PopulateLegacyFormTemplateFields(formTemplate);
                        formTemplates.Add(formTemplate);
                    }
                }
            }

            return formTemplates;
        }

        /// <summary>
        /// True when a template with the same TableName is already in the list. The comparison is
        /// exact and case-sensitive.
        /// </summary>
        private bool IsLegacyFormTemplateRev(List<FormTemplate> formTemplates, FormTemplate formTemplateToCheck)
        {
            foreach (FormTemplate formTemplate in formTemplates)
            {
                if (formTemplate.TableName == formTemplateToCheck.TableName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one Field for each data column of the template's table, skipping the bookkeeping
        /// columns named in IsLegacyFieldColumn. A missing table leaves the template without
        /// fields.
        /// </summary>
        private void PopulateLegacyFormTemplateFields(FormTemplate formTemplate)
        {
            DataTable formTable = _dataSet.Tables[formTemplate.TableName];

            if (formTable == null) { return; }

            foreach (DataColumn column in formTable.Columns)
            {
                string columnName = column.ColumnName;

                if (IsLegacyFieldColumn(columnName))
                {
                    Field field = new Field();
                    field.Name = columnName;

                    PopulateLegacyFormTemplateFieldValues(formTable, field);

                    formTemplate.Fields.Add(field);
                }
            }
        }

        /// <summary>
        /// Gathers the distinct non-blank values of one column across all rows. For example, a cell
        /// "Red|  |Blue" splits into "Red", "  " and "Blue", and the blank piece is dropped. Kept
        /// values are stored exactly as split, surrounding spaces included, so " Red" and "Red"
        /// stay distinct.
        /// </summary>
        private void PopulateLegacyFormTemplateFieldValues(DataTable formTable, Field field)
        {
            foreach (DataRow eventRow in formTable.Rows)
            {
                string fieldEntry = eventRow[field.Name].ToString();

                foreach (string value in ParseLegacyFieldValues(fieldEntry))
                {
                    if (IsValidLegacyFieldValue(value))
                    {
                        field.Values.Add(value);
                    }
                }
            }

            // Remove Duplicates
            RemoveDuplicateLegacyValues(field);
        }

        /// <summary>
        /// Split keeps empty pieces. An empty or DBNull cell gives one empty string, which
        /// IsValidLegacyFieldValue then rejects.
        /// </summary>
        private List<string> ParseLegacyFieldValues(string fieldEntry)
        {
            return fieldEntry.Split('|').ToList<string>();
        }

        /// <summary>
        /// Distinct uses default string equality, so values that differ only in case are both kept.
        /// </summary>
        private void RemoveDuplicateLegacyValues(Field field)
        {
            field.Values = field.Values.Distinct().ToList<string>();
        }

        /// <summary>
        /// Removes spaces, tabs and line breaks from a local copy only, to test for blankness; the
        /// caller still holds the original string. Other whitespace characters, such as a
        /// non-breaking space, count as content.
        /// </summary>
        private bool IsValidLegacyFieldValue(string value)
        {
            // Clean whitespace
            value = value.Replace(" ", "");
            value = value.Replace("\t", "");
            value = value.Replace("\n", "");
            value = value.Replace("\r", "");

            // Check if empty
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Excludes the fixed bookkeeping columns by exact, case-sensitive name. Every other
        /// column, including any new column in a table, is treated as a form field.
        /// </summary>
        private bool IsLegacyFieldColumn(string columnName)
        {
            if (columnName == "ID" ||          // Some Id that we don't care about
                columnName == "SOURCE_ID" ||   // Another Id we don't care about
                columnName == "REV" ||         // Version Number
                columnName == "CALL_ID" ||     // Call ID - Telephone Call Value - 0 If No Call
                columnName == "CTIME")         // Creation time
            {
                return false;
            }

            return true;
        }

        // Extracts all Forms, Values, Fields, Events, and Templates from database
        private List<FormTemplate> GetFirebirdFormTemplates()
        {
            // Load form data
            List<Value> values = LoadFirebirdValues();
            // Each step links one level to its parent, so the order is fixed: values are attached
            // to fields before fields go to save events, and so on up to templates.
            // PopulateTemplateFields needs the finished tree, so it runs last. A child whose
            // parent GUID matches nothing is left out of the tree.
            List<NewField> fields = LoadFirebirdFields();
            AssignFirebirdValuesToFields(values, fields);
            List<SaveEvent> saveEvents = LoadFirebirdSaveEvents();
            AssignFirebirdFieldsToSaveEvents(fields, saveEvents);
            List<FormInstance> formInstances = LoadFirebirdFormInstances();
            AssignFirebirdSaveEventsToFormInstances(saveEvents, formInstances);
            List<FormTemplate> templates = LoadFirebirdFormTemplates();
            AssignFirebirdFormInstancesToTemplates(formInstances, templates);
            PopulateTemplateFields(templates);

            return templates;
        }

        // Add fields data to template field value container and tally field count
        private void PopulateTemplateFields(List<FormTemplate> templates)
        {
            // Add all values for a template to template - one field at a time
            foreach (FormTemplate template in templates)
            {
                // Only new-style templates are merged here; legacy templates got their Fields from
                // their own tables. For each name, the first NewField seen becomes the template
                // Field through ToLegacyField. Later fields with that name add only values not yet
                // present, so two forms both answering "Yes" give a single "Yes".
                if (template.IsNewTemplate)
                {
                    List<Field> newTemplateFields = new List<Field>();

                    // For each form in a template - add any missing field
                    foreach (FormInstance form in template.FormInstances)
                    {
                        foreach (SaveEvent save in form.SaveEvents)
                        {
                            foreach (NewField newField in save.Fields)
                            {
                                // Get or add a new field
                                Field templateField = newTemplateFields.FirstOrDefault(x => x.Name == newField.Name);
                                if (templateField == null)
                                {
                                    templateField = newField.ToLegacyField();
                                    newTemplateFields.Add(templateField);
                                }
                                else
                                {
                                    // Add all the values from the new field
                                    foreach (string value in newField.GetLegacyValues())
                                    {
                                        if (!templateField.Values.Contains(value))
                                        {
                                            templateField.Values.Add(value);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Appended rather than replaced, so anything already in template.Fields is
                    // kept.
                    template.Fields.AddRange(newTemplateFields);
                }
            }
        }

        // Extracts Form Field Values from Firebird Table
        private List<Value> LoadFirebirdValues()
        {
            // Each Firebird loader reads one table, builds plain objects and then clears the
            // table, emptying it in the shared DataSet; a missing table gives an empty list. new
            // Guid throws FormatException on text that is not a GUID, so one bad row throws out of
            // the whole parse.
            List<Value> values = new List<Value>();

            DataTable valuesTable = _dataSet.Tables["FORM_FIELD_VALUES"];
            if (valuesTable != null)
            {
                foreach (DataRow row in valuesTable.Rows)
                {
                    Value value = new Value();
                    value.Guid = new Guid(row["GUID"].ToString());
                    value.FieldGuid = new Guid(row["FIELD_GUID"].ToString());
                    value.Text = row["FIELD_VALUE"].ToString();
                    values.Add(value);
                }
                valuesTable.Clear();
            }

            return values;
        }

        // Extracts Form Fields from Firebird Table
        private List<NewField> LoadFirebirdFields()
        {
            List<NewField> fields = new List<NewField>();

            DataTable fieldsTable = _dataSet.Tables["FORM_FIELDS"];
            if (fieldsTable != null)
            {
                foreach (DataRow row in fieldsTable.Rows)
                {
                    NewField field = new NewField();
                    field.Guid = new Guid(row["GUID"].ToString());
                    field.SaveEventGuid = new Guid(row["SAVE_EVENT_GUID"].ToString());
                    field.Name = row["NAME"].ToString();
                    fields.Add(field);
                }
                fieldsTable.Clear();
            }

            return fields;
        }

        // Extracts Form Save Events from Firebird Table
        private List<SaveEvent> LoadFirebirdSaveEvents()
        {
            List<SaveEvent> saveEvents = new List<SaveEvent>();

            DataTable saveEventsTable = _dataSet.Tables["FORM_SAVE_EVENTS"];
            if (saveEventsTable != null)
            {
                foreach (DataRow row in saveEventsTable.Rows)
                {
                    SaveEvent saveEvent = new SaveEvent();
                    saveEvent.Guid = new Guid(row["GUID"].ToString());
                    saveEvent.FormGuid = new Guid(row["FORM_GUID"].ToString());
                    saveEvent.Author = row["AUTHOR"].ToString();
                    // Text without an offset parses to an unspecified kind, which ToLocalTime
                    // treats as UTC and shifts to local time. The other Firebird and MySQL date
                    // columns get the same treatment.
                    saveEvent.DateCreated = DateTime.Parse(row["DATE_CREATED"].ToString()).ToLocalTime();
                    saveEvent.DateAdded = DateTime.Parse(row["DATE_ADDED"].ToString()).ToLocalTime();
                    saveEvents.Add(saveEvent);
                }
                saveEventsTable.Clear();
            }
            saveEvents.OrderBy(x => x.DateCreated);

            return saveEvents;
        }

        // Extracts Form Instances from Firebird Table
        private List<FormInstance> LoadFirebirdFormInstances()
        {
            List<FormInstance> forms = new List<FormInstance>();

            DataTable formsTable = _dataSet.Tables["FORM_INSTANCES"];
            if (formsTable != null)
            {
                foreach (DataRow row in formsTable.Rows)
                {
                    FormInstance form = new FormInstance();
                    form.Guid = new Guid(row["GUID"].ToString());
                    form.TemplateGuid = new Guid(row["TEMPLATE_GUID"].ToString());
                    // Together with TEMPLATE_GUID, this revision number selects which template row
                    // the form is attached to.
                    form.TemplateRevision = int.Parse(row["TEMPLATE_REVISION"].ToString());
                    form.DateAdded = DateTime.Parse(row["DATE_ADDED"].ToString()).ToLocalTime();
                    forms.Add(form);
                }
                formsTable.Clear();
            }

            return forms;
        }

        // Extracts Form Templates from Firebird Table
        private List<FormTemplate> LoadFirebirdFormTemplates()
        {
            List<FormTemplate> templates = new List<FormTemplate>();

            DataTable templatesTable = _dataSet.Tables["FORM_TEMPLATES"];
            if (templatesTable != null)
            {
                foreach (DataRow row in templatesTable.Rows)
                {
                    FormTemplate template = new FormTemplate();
                    // Marks the template as new-style, so AddFormsToEventList and
                    // PopulateTemplateFields build its events and fields from FormInstances rather
                    // than from a legacy table.
                    template.IsNewTemplate = true;

                    template.Guid = new Guid(row["GUID"].ToString());
                    template.Revision = int.Parse(row["REVISION"].ToString());
                    template.FormName = row["FORM_NAME"].ToString();
                    template.DateCreated = DateTime.Parse(row["DATE_CREATED"].ToString()).ToLocalTime();
                    template.DateAdded = DateTime.Parse(row["DATE_ADDED"].ToString()).ToLocalTime();
                    templates.Add(template);
                }
                templatesTable.Clear();
            }

            return templates;
        }

        // Assigns Firebird Values to the Firebird Fields they belong to
        private void AssignFirebirdValuesToFields(List<Value> values, List<NewField> fields)
        {
            // Attaches each value to the first field whose Guid equals its FieldGuid. Values with
            // no matching field are dropped, and the nested scan costs values times fields
            // comparisons.
            foreach (Value value in values)
            {
                foreach (NewField field in fields)
                {
                    if (field.Guid == value.FieldGuid)
                    {
                        field.Values.Add(value);
                        break;
                    }
                }
            }
        }

        // Assigns Firebird Fields to the Firebird Save Events they belong to
        private void AssignFirebirdFieldsToSaveEvents(IEnumerable<NewField> fields, List<SaveEvent> saveEvents)
        {
            // Attaches each field to the first save event with the matching GUID. A field without
            // one never reaches a form, so its value appears in no event.
            foreach (NewField field in fields)
            {
                foreach (SaveEvent saveEvent in saveEvents)
                {
                    if (saveEvent.Guid == field.SaveEventGuid)
                    {
                        saveEvent.Fields.Add(field);
                        break;
                    }
                }
            }
        }

        // Assigns Firebird Save Events to the Firebird Forms they belong to
        private void AssignFirebirdSaveEventsToFormInstances(IEnumerable<SaveEvent> saveEvents, List<FormInstance> forms)
        {
            // Attaches each save event to the first form with the matching GUID, keeping list
            // order within each form. AddFormsToEventList relies on that order for its first-save
            // and last-save time choices.
            foreach (SaveEvent saveEvent in saveEvents)
            {
                foreach (FormInstance form in forms)
                {
                    if (form.Guid == saveEvent.FormGuid)
                    {
                        form.SaveEvents.Add(saveEvent);
                        break;
                    }
                }
            }
        }

        // Assigns Firebird Forms to the Firebird Templates they belong to
        private void AssignFirebirdFormInstancesToTemplates(IEnumerable<FormInstance> forms, List<FormTemplate> templates)
        {
            foreach (FormInstance form in forms)
            {
                foreach (FormTemplate template in templates)
                {
                    // Both the GUID and the revision must match, so a form lands only on the
                    // template row for its own revision. A form whose revision has no template row
                    // is dropped.
                    if (template.Guid == form.TemplateGuid && template.Revision == form.TemplateRevision)
                    {
                        template.FormInstances.Add(form);
                        break;
                    }
                }
            }
        }

        // Extracts Forms, Values, Fields, Events, and Templates from database
        private List<FormTemplate> GetMysqlFormTemplates()
        {
            // Load form data
            List<NewField> fields = LoadMySqlFieldsWithValues();
            // Follows the same bottom-up order as the Firebird path, but links by integer ids.
            // Values arrive already joined to their fields, so there is no separate value step.
            List<SaveEvent> saveEvents = LoadMySqlSaveEvents();
            AssignMySqlFieldsToSaveEvents(fields, saveEvents);
            List<FormInstance> formInstances = LoadMySqlFormInstances();
            AssignMySqlSaveEventsToFormInstances(saveEvents, formInstances);
            List<FormTemplate> templates = LoadMySqlFormTemplates();
            AssignMySqlFormInstancesToTemplates(formInstances, templates);

            PopulateTemplateFields(templates);
            return templates;
        }

        // Extracts Form Fields and there Values with a minor hack to shifted Id and the Markdown Value from a Mysql Table
        private List<NewField> LoadMySqlFieldsWithValues()
        {
            List<NewField> fields = new List<NewField>();
            // lastField starts as a throwaway NewField so the first row's comparison has an object
            // to read.
            NewField lastField = new NewField();

            DataTable valuesTable = _dataSet.Tables["form_fields_with_values"];
            if (valuesTable != null)
            {
                foreach (DataRow row in valuesTable.Rows)
                {
                    // Consecutive rows with the same id form one multi-value field. For example,
                    // rows with ids 5, 5, 6 give field 5 with two values and field 6 with one.
                    // Only the previous row is checked, so the rows of one field must be adjacent.
                    int fieldId = Convert.ToInt32(row["id"]);
                    // as string yields null for a DBNull or non-string cell, so a Value's Text,
                    // and likewise a field's Name, can be null.
                    Value value = new Value { Text = row["field_value"] as string };
                    if (lastField.Id == fieldId)
                    {
                        // multi-value field
                        lastField.Values.Add(value);
                    }
                    else
                    {
                        // new field
                        NewField field = new NewField
                        {
                            Id = fieldId,
                            Name = row["name"] as string,
                            SaveEventId = Convert.ToInt32(row["save_event_id"])
                        };
                        field.Values.Add(value);
                        fields.Add(field);
                        lastField = field;
                    }
                }
                valuesTable.Clear();
            }

            return fields;
        }

        // Extracts Form Save Events from Mysql Table
        private List<SaveEvent> LoadMySqlSaveEvents()
        {
            List<SaveEvent> saveEvents = new List<SaveEvent>();

            DataTable saveEventsTable = _dataSet.Tables["form_save_events"];
            if (saveEventsTable != null)
            {
                foreach (DataRow row in saveEventsTable.Rows)
                {
                    // The form id is kept as a plain integer; AssignMySqlSaveEventsToFormInstances
                    // uses it to attach the save event to its form.
                    SaveEvent saveEvent = new SaveEvent
                    {
                        Id = Convert.ToInt32(row["id"]),
                        FormId = Convert.ToInt32(row["form_id"]),
                        Author = row["author"].ToString(),
                        DateCreated = DateTime.Parse(row["date_created"].ToString()).ToLocalTime(),
                        DateAdded = DateTime.Parse(row["date_added"].ToString()).ToLocalTime()
                    };
                    saveEvents.Add(saveEvent);
                }
                saveEventsTable.Clear();
            }

            saveEvents.OrderBy(x => x.DateCreated);

            return saveEvents;
        }

        // Extracts Form Instances from Mysql Table
        private List<FormInstance> LoadMySqlFormInstances()
        {
            List<FormInstance> forms = new List<FormInstance>();

            DataTable formsTable = _dataSet.Tables["form_instances"];
            if (formsTable != null)
            {
                foreach (DataRow row in formsTable.Rows)
                {
                    // MySQL instances link to templates by template_id alone, with no revision
                    // check as in the Firebird path.
                    FormInstance form = new FormInstance
                    {
                        Id = Convert.ToInt32(row["id"]),
                        TemplateId = Convert.ToInt32(row["template_id"]),
                        DateAdded = DateTime.Parse(row["date_added"].ToString()).ToLocalTime()
                    };
                    forms.Add(form);
                }
                formsTable.Clear();
            }

            return forms;
        }

        // Extracts Form Templates from Mysql Table
        private List<FormTemplate> LoadMySqlFormTemplates()
        {
            List<FormTemplate> templates = new List<FormTemplate>();

            DataTable templatesTable = _dataSet.Tables["form_templates"];
            if (templatesTable != null)
            {
                foreach (DataRow row in templatesTable.Rows)
                {
                    // Marked new-style, like the Firebird templates, so its forms are read from
                    // FormInstances.
                    FormTemplate template = new FormTemplate
                    {
                        IsNewTemplate = true,
                        Id = Convert.ToInt32(row["id"]),
                        FormName = row["form_name"].ToString(),
                        DateCreated = DateTime.Parse(row["date_created"].ToString()).ToLocalTime(),
                        DateAdded = DateTime.Parse(row["date_added"].ToString()).ToLocalTime()
                    };
                    templates.Add(template);
                }
                templatesTable.Clear();
            }

            return templates;
        }

        // Assigns Mysql Values to the Mysql Fields they belong to
        private void AssignMySqlValuesToFields(List<Value> values, List<NewField> fields)
        {
            // Links each value to the first field whose Id equals its FieldId. Unmatched values
            // are not attached anywhere.
            foreach (Value value in values)
            {
                foreach (NewField field in fields)
                {
                    if (field.Id == value.FieldId)
                    {
                        field.Values.Add(value);
                        break;
                    }
                }
            }
        }

        // Assigns Mysql Fields to the Mysql Save Events they belong to
        private void AssignMySqlFieldsToSaveEvents(List<NewField> fields, List<SaveEvent> saveEvents)
        {
            // Walks the save events in list order, sharing one cursor into fields across all of
            // them. For each save event, fields with its id are attached, fields with a smaller id
            // are set aside along with their own save event, and the first larger id ends the
            // inner loop. The set-aside fields are then passed back in with just those save
            // events. For example, with save events [2, 1] and fields whose save ids are [1, 2],
            // field 1 is set aside while matching 2, and the second round attaches it to save
            // event 1.
            int readIndex = 0;
            List<NewField> unassignedFields = new List<NewField>();
            List<SaveEvent> saveEventsToCheck = new List<SaveEvent>();
            
            foreach (SaveEvent saveEvent in saveEvents)
            {
                for (int i = readIndex; i < fields.Count; i++)
                {
                    NewField field = fields[i];
                    if (field.SaveEventId == saveEvent.Id)
                    {
                        // A good match
                        saveEvent.Fields.Add(field);
                    }
                    else if (field.SaveEventId < saveEvent.Id)
                    {
                        // Save a on-needed basis to check for later saveEvent
                        unassignedFields.Add(field);
                        // Record save event to recheck if fields go unassigned
                        if (saveEventsToCheck.All(se=>se.Id!=field.SaveEventId))
                        {
                            // This save event has id lower than any current save events so record it
                            SaveEvent se = saveEvents.FirstOrDefault(s => s.Id == field.SaveEventId);
                            // A field whose save id matches no save event is still set aside, but
                            // it has no event to recheck against, so it ends up unattached.
                            if (se!=null)
                            {
                                saveEventsToCheck.Add(se);
                            }
                        }
                    }
                    else
                    {
                        // No more unassigned fields - they must belong to a later save event
                        break;
                    }
                    // Advances past each matched or set-aside field, so a later save event never
                    // reads them again. A field with a larger id stays at the cursor for the next
                    // save event.
                    readIndex++;
                }
            }

            // Recursively check any fields that couldn't be assigned
            if (unassignedFields.Count>0 && saveEventsToCheck.Count>0)
            {
                // Recursion stops when nothing was set aside or when no set-aside field has a
                // known save event. Fields still beyond the cursor after the last save event are
                // never visited and stay unattached.
                AssignMySqlFieldsToSaveEvents(unassignedFields, saveEventsToCheck);
            }
        }

        // Assigns Mysql Save Events to the Mysql Forms they belong to
        private void AssignMySqlSaveEventsToFormInstances(IEnumerable<SaveEvent> saveEvents, List<FormInstance> forms)
        {
            // Attaches each save event to the first form whose Id equals its FormId. Unmatched
            // save events drop out of the tree.
            foreach (SaveEvent saveEvent in saveEvents)
            {
                foreach (FormInstance form in forms)
                {
                    if (form.Id == saveEvent.FormId)
                    {
                        form.SaveEvents.Add(saveEvent);
                        break;
                    }
                }
            }
        }

        // Assigns Mysql Forms to the Mysql Templates they belong to
        private void AssignMySqlFormInstancesToTemplates(IEnumerable<FormInstance> forms, List<FormTemplate> templates)
        {
            // Attaches each form to the first template whose Id equals its TemplateId. A form
            // without a matching template produces no form event.
            foreach (FormInstance form in forms)
            {
                foreach (FormTemplate template in templates)
                {
                    if (template.Id == form.TemplateId)
                    {
                        template.FormInstances.Add(form);
                        break;
                    }
                }
            }
        }

    }
}
