/*
 * Loads a parent database and the events needed for the range the chart shows. LoadDatabase first
 * runs the split-database search in a modal progress form. It then picks the displayed range from
 * the parent's dates, unless the user has set one, and loads events for the databases in that
 * range. Each load or removal ends by telling the global chart manager that data changed. The two
 * date fields remember the last loaded window so that a request inside it skips loading; MainForm
 * must be set first, as it owns the dialogs and holds the user-modified flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NLog;

namespace WelbeVan
{
    class DatabaseManager
    {
        /// <summary>
        /// An empty window: with start at the maximum date and end at the minimum, an ordinary
        /// request fails the containment check and loads.
        /// </summary>
        private DateTime _loadedEventsStartTime = DateTime.MaxValue;
        private DateTime _loadedEventsEndTime = DateTime.MinValue;
        private MainForm _mainForm;

        public MainForm MainForm
        {
            set
            {
                _mainForm = value;
            }
        }
        
        public void LoadDatabase(string parentDatabasePath)
        {
            LoadDatabase(parentDatabasePath, null, null);
        }
        
        public void LoadDatabase(string parentDatabasePath, string originalRemoteRoot, string shapeReferencePath)
        {
            // The new databases' events are not loaded yet, so the loaded window must not skip them.
            _loadedEventsStartTime = DateTime.MaxValue;
            _loadedEventsEndTime = DateTime.MinValue;
            // Must finish before the range is chosen, because the range step finds the parent by
            // path in the global database list and reads its date fields.
            FindSplitDatabasesAndPopulateTheirDateRanges(parentDatabasePath, originalRemoteRoot,
                shapeReferencePath);
            GetDisplayedDatabaseDateRange(parentDatabasePath, out var startDate, out var endDate);
            LoadDatabaseEventsWithinDateRange(startDate, endDate);
        }

        private void GetDisplayedDatabaseDateRange(string databasePath, out DateTime startDate, out DateTime endDate)
        {
            startDate = Globals.ChartProperties.DisplayedDataStart;
            endDate = Globals.ChartProperties.DisplayedDataEnd;

            // A range the user has changed is kept and the globals are left as they are; the same
            // happens when no database has this exact path.
            if (!_mainForm.UserModifiedDisplayedDateRange)
            {
                Database database = GetDatabase(databasePath);

                if (database != null)
                {
                    // Forms and event dates are merged into the widest span, with a minimum date
                    // treated as unset.
                    startDate = GetMinimumValidDate(database.FormsStartDate, database.StartDate);
                    endDate = GetMaximumValidDate(database.FormsEndDate, database.EndDate);

                    // Optionally limit the range to the last configured number of days
                    if (Properties.Settings.Default.LastDaysToLoad > 0)
                    {
                        // Example: an end at day 100 with LastDaysToLoad 7 gives a start at day
                        // 93, raised to AvailableDataStart if earlier. If the subtraction falls
                        // below the earliest DateTime it throws, and the start keeps the merged
                        // value.
                        try
                        {
                            startDate = endDate - TimeSpan.FromDays(Properties.Settings.Default.LastDaysToLoad);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                        if (startDate < Globals.GlobalDatabaseData.AvailableDataStart)
                        {
                            startDate = Globals.GlobalDatabaseData.AvailableDataStart;
                        }
                    }

                    Globals.ChartProperties.DisplayedDataStart = startDate;
                    Globals.ChartProperties.DisplayedDataEnd = endDate;
                }
            }
        }

        /// <summary>
        /// Returns the earlier date and treats a minimum-date argument as unset: (unset, day 5)
        /// gives day 5, and both unset gives the minimum date.
        /// </summary>
        private DateTime GetMinimumValidDate(DateTime dateTime1, DateTime dateTime2)
        {
            if (dateTime1 == DateTime.MinValue) return dateTime2;
            if (dateTime2 == DateTime.MinValue) return dateTime1;

            return dateTime1 < dateTime2 ? dateTime1 : dateTime2;
        }

        /// <summary>
        /// Same rule as GetMinimumValidDate but for the later date: (day 3, unset) gives day 3.
        /// </summary>
        private DateTime GetMaximumValidDate(DateTime dateTime1, DateTime dateTime2)
        {
            if (dateTime1 == DateTime.MinValue) return dateTime2;
            if (dateTime2 == DateTime.MinValue) return dateTime1;

            return dateTime1 > dateTime2 ? dateTime1 : dateTime2;
        }
        public void RemoveDatabases(List<int> databaseIdsToRemove)
        {
            ThreadProgressForm progressForm = new ThreadProgressForm(databaseIdsToRemove,
                ThreadType.RemoveDatabases);
            progressForm.ShowDialog(_mainForm);
            progressForm.Dispose();

            Globals.ChartManager.OnDatabaseDataChanged();
        }

        private void FindSplitDatabasesAndPopulateTheirDateRanges(string parentDatabasePath, string originalRemoteRoot,
            string shapeReferencePath)
        {
            ThreadProgressForm progressForm = new ThreadProgressForm(parentDatabasePath, originalRemoteRoot,
                shapeReferencePath, ThreadType.FindSplitDatabasesAndPopulateTheirDateRanges);
            progressForm.ShowDialog(_mainForm);
            progressForm.Dispose();
        }

        /// <summary>
        /// Exact, case-sensitive path comparison; the first match wins, and null means none.
        /// </summary>
        private Database GetDatabase(string databasePath)
        {
            foreach (Database database in Globals.GlobalDatabaseData.Databases)
            {
                if (database.Path == databasePath)
                {
                    return database;
                }
            }

            return null;
        }

        public void LoadDatabaseEventsWithinDateRange(DateTime startDate, DateTime endDate)
        {
            // Example: with days 10 to 20 loaded, a request for 12 to 18 returns here, while one
            // for 5 to 18 loads.
            if (startDate >= _loadedEventsStartTime && endDate <= _loadedEventsEndTime)
            {
                // No need to load any databases since new date range is within the current date range.
                return;
            }
            
            // The window is replaced, not widened: after 5 to 18 is loaded, a request for 15 to 20
            // loads again.
            _loadedEventsStartTime = startDate;
            _loadedEventsEndTime = endDate;

            var databasesToLoadEventsFor = new List<Database>();

            foreach (Database database in Globals.GlobalDatabaseData.Databases)
            {
                // Databases whose events are already loaded are left out, so only new ones are
                // read.
                if (!database.AreEventsLoaded && database.IsInRange(startDate, endDate))
                {
                    databasesToLoadEventsFor.Add(database);
                }
            }

            // if no parent databases are found add the first available one in hopes that it exists which
            // enables to pull up the comm resources and form templates.
            if (!databasesToLoadEventsFor.Any(d => d.IsParent))
            {
                // The first parent in the list is taken even when it is out of range or its events
                // are already loaded.
                var parentDatabase = Globals.GlobalDatabaseData.Databases.FirstOrDefault(d => d.IsParent);

                if (parentDatabase != null)
                {
                    databasesToLoadEventsFor.Add(parentDatabase);
                }
            }

            LoadDatabaseEvents(databasesToLoadEventsFor);
        }

        /// <summary>
        /// Even an empty list goes through the progress form and the change notification.
        /// </summary>
        private void LoadDatabaseEvents(List<Database> databaseToLoadEventsFor)
        {
            ThreadProgressForm progressForm = new ThreadProgressForm(databaseToLoadEventsFor,
                ThreadType.LoadDatabaseEvents);
            progressForm.ShowDialog(_mainForm);
            progressForm.Dispose();

            Globals.ChartManager.OnDatabaseDataChanged();
        }
    }
}
