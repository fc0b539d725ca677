using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NLog;

namespace WelbeVan
{
    /// <summary>
    /// GlobalDatabaseData holds information from one or more databases.
    /// It contains all the events from the databases, with loaded data,
    /// and contains other information like unique communication resources and unique form names.
    /// </summary>
    internal class GlobalDatabaseData
    {
        #region Members

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Combined events from every loaded database; each is tagged with its DatabaseId so it can
        /// be unloaded per database.
        /// </summary>
        private List<EventItem> _eventItems = new List<EventItem>();

        private List<Database> _databases = new List<Database>();

        private List<CommunicationResource> _communicationResources = new List<CommunicationResource>();

        private List<FormTemplate> _formTemplates = new List<FormTemplate>();

        /// <summary>
        /// With no databases, the available range collapses to the current time.
        /// </summary>
        private DateTime _availableDataStart = DateTime.Now;
        private DateTime _availableDataEnd = DateTime.Now;
        #endregion

        #region Properties

        public List<EventItem> EventItems { get { return _eventItems; } }
        public List<Database> Databases { get { return _databases; } }
        public List<CommunicationResource> CommunicationResources { get { return _communicationResources; } }
        public List<FormTemplate> FormTemplates { get { return _formTemplates; } set { _formTemplates = value; } }

        public DateTime AvailableDataStart { get { return _availableDataStart; } }
        public DateTime AvailableDataEnd { get { return _availableDataEnd; } }
        #endregion

        #region Public Functions

        /// <summary>
        /// Add one database to the internal database list.
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="parentId"></param>
        /// <param name="isParentDatabase"></param>
        /// <returns></returns>
        public Database AddDatabaseToList(string databasePath, int parentId, bool isParentDatabase)
        {
            Database database = new Database();
            database.Path = databasePath;
            database.IsParent = isParentDatabase;
            // The parent's own Id is used as its ParentId, so parent and child databases group
            // under one id.
            if (database.IsParent)
            {
                database.ParentId = database.Id;
            }
            else
            {
                database.ParentId = parentId;
            }

            _databases.Add(database);

            return database;
        }



        /// <summary>
        /// Populate the database's date range, to decide whether it should be auto checked or not in the UI.
        /// </summary>
        /// <param name="database"></param>
        /// <param name="error"></param>
        /// <returns>returns true for success</returns>
        public bool PopulateDatabaseDateRange(Database database, out string error)
        {
            try
            {
                error = "";
                PopulateDatabaseDateRange(database);
                UpdateAvailableDateRange();
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to populate date range for " + database.Path);
                // A database whose date range cannot be read is dropped from the list, so it never
                // appears with a default range.
                _databases.Remove(database);
                error = exception.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Load a new database's events. It is recommended for calling code to display a "loading" sign to the user while this occurs.
        /// </summary>
        /// <param name="database"></param>
        /// <param name="error"></param>
        /// <returns>return true for success</returns>
        public bool LoadDatabaseEvents(Database database, out string error)
        {
            try
            {
                // Reloading first removes the old events, otherwise the combined list would hold
                // each event twice.
                if (database.AreEventsLoaded)
                {
                    UnloadDatabaseEvents(database.Id);
                }

                error = "";

                PopulateDatabaseEvents(database);

                // Combining must follow PopulateDatabaseEvents, because that call fills
                // database.EventItems.
                AddDatabaseEventsToCombinedEvents(database);

                // Resources and templates are rebuilt from all databases after each load, so
                // merged results always match the current list.
                UpdateCommunicationResources();
                UpdateFormTemplates();
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error loading database!");
                // On failure the database is removed, with any of its events already added to the
                // combined list.
                UnloadDatabaseEvents(database.Id);
                _databases.Remove(database);
                error = exception.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Remove a database.
        /// </summary>
        /// <param name="databaseId"></param>
        public void RemoveDatabase(int databaseId)
        {
            // Events are unloaded by id before the database leaves the list; the three rebuilds
            // below then run without it.
            UnloadDatabaseEvents(databaseId);
            RemoveDatabaseFromList(databaseId);

            // Attempt to update data ranges
            UpdateCommunicationResources();
            UpdateFormTemplates();
            UpdateAvailableDateRange();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Populate a new database's date range.
        /// First tries to infer it from the database path, otherwise reads it from the database.
        /// </summary>
        /// <param name="database"></param>
        private void PopulateDatabaseDateRange(Database database)
        {
            // Only child databases are inferred from their path; a parent always has its range
            // read, including its forms range.
            if (!database.IsParent && TryInferMonthlyDateRangeFromPath(database.Path, out DateTime monthStart, out DateTime monthEnd))
            {
                database.StartDate = monthStart;
                database.EndDate = monthEnd;
                _logger.Info(string.Format("Inferred monthly date range {0:yyyy-MM-dd}..{1:yyyy-MM-dd} from path {2}",
                    monthStart, monthEnd, database.Path));
                return;
            }

            DatabaseReader databaseReader = new DatabaseReader();
            // The range is read from the database file itself. For a parent, the forms range is
            // only stored when GetFormTimeRange succeeds.
            databaseReader.GetFirebirdDatabaseTimeRange(database.Path, out DateTime startDate, out DateTime endDate);
            if (database.IsParent && databaseReader.GetFormTimeRange(database.Path, out DateTime formStartDate, out DateTime formEndDate))
            {
                database.FormsStartDate = formStartDate;
                database.FormsEndDate = formEndDate;
            }

            database.StartDate = startDate;
            database.EndDate = endDate;
        }

        /// <summary>
        /// If the main database path is monthly or bimonthly, then we can infer that the start and end times of the database
        /// represent the entire month of the database.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="monthStart"></param>
        /// <param name="monthEnd"></param>
        /// <returns></returns>
        private static bool TryInferMonthlyDateRangeFromPath(string path, out DateTime monthStart, out DateTime monthEnd)
        {
            monthStart = monthEnd = default(DateTime);

            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // Split and normalize segments
            string[] parts = path.Split('\\');
            if (parts.Length < 3)
            {
                return false;
            }

            // must end with CAREpoint.gdb
            if (!parts[parts.Length - 1].Equals("CAREpoint.gdb", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!int.TryParse(parts[parts.Length - 2], out int month))
            {
                return false;
            }

            if (!int.TryParse(parts[parts.Length - 3], out int year))
            {
                return false;
            }

            // basic plausibility checks
            if (year < 2000 || year > 2100 || month < 1 || month > 12)
            {
                return false;
            }

            monthStart = new DateTime(year, month, 1, 0, 0, 0);
            monthEnd = new DateTime(year, month, DateTime.DaysInMonth(year, month), 23, 59, 59);

            return true;
        }

        /// <summary>
        /// Populate a new database's events using a slow approach that could include querying a huge table.
        /// </summary>
        /// <param name="database"></param>
        private void PopulateDatabaseEvents(Database database)
        {
            DatabaseReader databaseReader = new DatabaseReader();
            // This reads whole event tables and may be slow on large databases.
            DatabaseParser databaseParser = new DatabaseParser(databaseReader.LoadEventTables(database));
            databaseParser.PopulateDatabaseEvents(database);

            database.AreEventsLoaded = true;
        }

        /// <summary>
        /// Add a database's events to the these combined events.
        /// </summary>
        /// <param name="database"></param>
        private void AddDatabaseEventsToCombinedEvents(Database database)
        {
            foreach (EventItem eventItem in database.EventItems)
            {
                // Populate the DatabaseId property of each event, for when events get filtered later and we need to know what database it came from
                eventItem.DatabaseId = database.Id;

                _eventItems.Add(eventItem);
            }
        }

        /// <summary>
        /// Remove a database from the internal list.
        /// </summary>
        /// <param name="databaseId"></param>
        private void RemoveDatabaseFromList(int databaseId)
        {
            // Returning right after the Remove call keeps the foreach from going on over a
            // modified list, which would throw.
            foreach (Database database in _databases)
            {
                if (database.Id == databaseId)
                {
                    _databases.Remove(database);
                    return;
                }
            }
        }

        /// <summary>
        /// Unload a database's events. This is when the database data is no longer needed in memory, and memory needs to be freed.
        /// </summary>
        /// <param name="databaseId"></param>
        private void UnloadDatabaseEvents(int databaseId)
        {
            // Matches on DatabaseId, which AddDatabaseEventsToCombinedEvents sets.
            _eventItems.RemoveAll(eventItem => eventItem.DatabaseId == databaseId);
        }

        /// <summary>
        /// Update the communication resources.
        /// </summary>
        public void UpdateCommunicationResources()
        {
            _communicationResources.Clear();

            foreach (Database database in _databases)
            {
                foreach (CommunicationResource resource in database.CommunicationResources)
                {
                    // Opic and Unknown resources are left out. Duplicates are matched by exact
                    // name, so the first database in list order wins.
                    if (resource.Type != ResourceType.Opic && resource.Type != ResourceType.Unknown && !IsResourceAlreadyAdded(resource))
                    {
                        _communicationResources.Add(resource);
                    }
                }
            }

            // The sort is by ordinal-style CompareTo on Name, and throws if any Name is null.
            _communicationResources.Sort(delegate (CommunicationResource commRes1, CommunicationResource commRes2)
            {
                return commRes1.Name.CompareTo(commRes2.Name);
            });
        }

        /// <summary>
        /// Check to see if the supplied CommunicationResource is already added to the internal _communicationResources list.
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        private bool IsResourceAlreadyAdded(CommunicationResource resource)
        {
            foreach (CommunicationResource commRes in _communicationResources)
            {
                if (commRes.Name == resource.Name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Update the list of unique forms.
        /// </summary>
        public void UpdateFormTemplates()
        {
            // The first database's FormTemplate objects are reused, so merging later databases
            // changes their Fields in place, and repeated rebuilds keep merged fields on them.
            _formTemplates.Clear();

            foreach (Database database in _databases)
            {
                foreach (FormTemplate newFormTemplate in database.FormTemplates)
                {
                    // Templates are matched only by FormName, not by Guid or revision.
                    FormTemplate existingFormTemplate = GetFormTemplate(newFormTemplate.FormName);
                    if (existingFormTemplate == null)
                    {
                        _formTemplates.Add(newFormTemplate);
                    }
                    else
                    {
                        existingFormTemplate.MergeFormTemplateFields(newFormTemplate);
                    }
                }
            }

            // Sort alphabetically
            _formTemplates.Sort(delegate (FormTemplate formTemplate1, FormTemplate formTemplate2)
            {
                // Throws if any FormName is null, and compares in culture-sensitive order.
                return formTemplate1.FormName.CompareTo(formTemplate2.FormName);
            });
        }

        /// <summary>
        /// Get the FormTemplate that matches the supplied form name.
        /// </summary>
        /// <param name="formName"></param>
        /// <returns></returns>
        private FormTemplate GetFormTemplate(string formName)
        {
            foreach (FormTemplate formTemplate in _formTemplates)
            {
                if (formTemplate.FormName == formName)
                {
                    return formTemplate;
                }

            }
            return null;
        }

        /// <summary>
        /// Update the date range that we can query for, based on the supplied databases's date ranges.
        /// </summary>
        public void UpdateAvailableDateRange()
        {
            if (_databases.Count > 0)
            {
                // The range starts from the first database rather than fixed bounds, so the
                // current time never widens it.
                _availableDataStart = _databases[0].StartDate;
                _availableDataEnd = _databases[0].EndDate;

                foreach (Database database in _databases)
                {
                    DateTime dbStart = database.StartDate;
                    DateTime dbEnd = database.EndDate;

                    // A parent's forms range can widen its span. If forms were never read, the
                    // fields keep their unset value, and that default could pull the start
                    // earlier.
                    if (database.IsParent)
                    {
                        if (database.FormsStartDate < dbStart)
                            dbStart = database.FormsStartDate;

                        if (database.FormsEndDate > dbEnd)
                            dbEnd = database.FormsEndDate;
                    }

                    if (dbStart < _availableDataStart)
                    {
                        _availableDataStart = dbStart;
                    }

                    if (dbEnd > _availableDataEnd)
                    {
                        _availableDataEnd = dbEnd;
                    }
                }
            }
            else
            {
                _availableDataStart = DateTime.Now;
                _availableDataEnd = DateTime.Now;
            }
        }

        /// <summary>
        /// Show a form with a DataGridView that dumps the contents of a DataSet.
        /// </summary>
        /// <param name="dataSet">DataSet containing the database queries to display.</param>
        private void DisplayEventTables(DataSet dataSet)
        {
            DatabaseViewerForm databaseViewer = new DatabaseViewerForm(dataSet);
            databaseViewer.ShowDialog();
        }
        
        /// <summary>
        /// Get the matching form event.
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public FormEvent GetEventByFormId(int formId)
        {
            // Calls are skipped by the Type check, so the cast always succeeds for the events that
            // are compared; the result is null when no form matches.
            return _eventItems.FirstOrDefault(e => e.Type == EventType.Form && (e as FormEvent).Id == formId) as FormEvent;
        }
        #endregion
    }
}
