/*
 * Runs one of four long database or chart operations on a BackgroundWorker while showing a
 * progress bar and status text, then closes itself. The constructor picks the operation from the
 * ThreadType, wires the matching DoWork handler and sets the title. The Load handler starts the
 * worker with the stored argument, which must be the type that handler casts it to. Worker code
 * reports a percentage plus a status string, which the UI shows; the loops check for cancel
 * requests between items. Completion shows any exception and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelbeVan
{
    internal partial class ThreadProgressForm : Form
    {
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Per-item progress runs from 5 to 95. For example, with 3 items the step is (95 - 5) / 3
        /// = 30, so the bar reports 35, 65 and 95.
        /// </summary>
        private const int INITIAL_PERCENTAGE = 5;
        private const int FINAL_PERCENTAGE   = 95;

        private object       _threadArgument;
        private ThreadType   _threadType;
        private String       _originalRemoteRoot;
        private String       _shapeReferencePath;

        /// <summary>
        /// Used for the split-database search, with the parent path as the worker argument. The two
        /// extra paths are stored after the chained constructor runs, but the worker reads them
        /// only after Load, so they are already set by then.
        /// </summary>
        public ThreadProgressForm(string parentDatabasePath, string originalRemoteRoot, string shapeReferencePath, ThreadType threadType) : this(parentDatabasePath, threadType)
        {
            _originalRemoteRoot = originalRemoteRoot;
            _shapeReferencePath = shapeReferencePath;
        }

        public ThreadProgressForm(object threadArgument, ThreadType threadType)
        {
            InitializeComponent();

            _threadArgument = threadArgument;
            _threadType     = threadType;

            // The 0 to 100 range matches the clamp in the ProgressChanged handler.
            _progressBar.Minimum = 0;
            _progressBar.Maximum = 100;
            _progressBar.Value   = 0;

            _backgroundWorker = new BackgroundWorker();

            _backgroundWorker.WorkerReportsProgress    = true;
            _backgroundWorker.WorkerSupportsCancellation = true;

            _backgroundWorker.ProgressChanged         += new ProgressChangedEventHandler  (_backgroundWorker_ProgressChanged);
            _backgroundWorker.RunWorkerCompleted      += new RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
            
            // A ThreadType not listed here leaves DoWork with no handler. The worker then
            // completes at once and the form closes with nothing done.
            switch (_threadType)
            {
                case ThreadType.FindSplitDatabasesAndPopulateTheirDateRanges:
                    // The chained assignment puts the same text in both the status label and the
                    // window title.
                    _statusLabel.Text = Text = " Loading Database Date Ranges...";
                    _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork_FindSplitDatabasesAndPopulateTheirDateRanges);
                    break;
                case ThreadType.LoadDatabaseEvents:
                    _statusLabel.Text = Text = " Loading Database Events...";
                    _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork_LoadDatabaseEvents);
                    break;
                case ThreadType.RemoveDatabases:
                    _statusLabel.Text = Text = " Removing Databases...";
                    _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork_RemoveDatabases);
                    break;
                case ThreadType.CalculateDataToPlot:
                    _statusLabel.Text = Text = " Updating Chart...";
                    _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork_CalculateDataToPlot);
                    break;
            }
        }

        private void ThreadProgressForm_Load(object sender, EventArgs e)
        {
            // The worker is started from the UI thread, so its ProgressChanged and
            // RunWorkerCompleted events come back on that thread and can touch the controls.
            _backgroundWorker.RunWorkerAsync(_threadArgument);
        }

        private void _backgroundWorker_DoWork_FindSplitDatabasesAndPopulateTheirDateRanges(object sender, DoWorkEventArgs e)
        {
            // If the argument is not the expected type, the cast throws InvalidCastException. It
            // then arrives in RunWorkerCompleted as e.Error and is shown to the user.
            string parentDatabasePath = (string)e.Argument;
            FindSplitDatabasesAndPopulateTheirDateRanges(parentDatabasePath);
        }

        private void _backgroundWorker_DoWork_LoadDatabaseEvents(object sender, DoWorkEventArgs e)
        {
            List<Database> databasesToLoadEventsFor = (List<Database>)e.Argument;

            LoadDatabaseEvents(databasesToLoadEventsFor);
        }

        private void _backgroundWorker_DoWork_RemoveDatabases(object sender, DoWorkEventArgs e)
        {
            List<int> databaseIdsToRemove = (List<int>)e.Argument;

            RemoveDatabases(databaseIdsToRemove);
        }

        private void _backgroundWorker_DoWork_CalculateDataToPlot(object sender, DoWorkEventArgs e)
        {
            // This variant ignores the worker argument and passes the worker itself to the chart
            // manager.
            CalculateDataToPlot();
        }

        private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {            
            _statusLabel.Text = (string)e.UserState;

            int percentage = e.ProgressPercentage;

            // ProgressBar.Value throws if given a value outside Minimum..Maximum, so out-of-range
            // reports are clamped first.
            if (percentage > 100)
            {
                percentage = 100;
            }
            else if (percentage < 0)
            {
                percentage = 0;
            }

            _progressBar.Value = percentage;
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This is the only place the form closes. It runs after every path out of DoWork:
            // finish, error-prompt cancel, button cancel or an exception, which is shown first.
            if (e.Error != null)
            {
                MessageBox.Show(String.Format("Error:\n{0}", e.Error.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Close();
        }
        
        private void FindSplitDatabasesAndPopulateTheirDateRanges(string parentDatabasePath)
        {
            List<string> newDatabasesToAdd = FindSplitDatabases(parentDatabasePath);

            PopulateDatabaseDateRanges(newDatabasesToAdd);
        }

        private List<string> FindSplitDatabases(string parentDatabase)
        {
            _backgroundWorker.ReportProgress(INITIAL_PERCENTAGE, "Searching for split databases...");

            return DatabaseFinder.FindSplitDatabases(parentDatabase, _originalRemoteRoot, _shapeReferencePath);
        }

        private void PopulateDatabaseDateRanges(List<string> databasesToPopulateDateRangeFor)
        {
            // Arguments are evaluated left to right, so the percentage reads currentDatabase
            // before the format call post-increments it. The first item therefore reports "1 of N"
            // at 5 plus one step.
            int currentDatabase = 1;
            int totalDatabases = databasesToPopulateDateRangeFor.Count;

            // The first path in the list is added as the initial database with parent id -1. Its
            // Id then becomes the parent id for every later path.
            bool isInitialDatabase          = true;
            int  parentDatabaseId           = -1;

            foreach (string databasePathToPopulateDateRangeFor in databasesToPopulateDateRangeFor)
            {
                if (_backgroundWorker.CancellationPending)
                {
                    return;
                }

                // Integer division can stop short of 95. For example, with 7 items the step is 90
                // / 7 = 12, so the last report is 5 + 84 = 89. An empty list never enters the
                // loop, so there is no division by zero.
                _backgroundWorker.ReportProgress(INITIAL_PERCENTAGE + ((FINAL_PERCENTAGE - INITIAL_PERCENTAGE) / totalDatabases * currentDatabase),
                    String.Format("Reading date range for {0}database {1} of {2}...", (totalDatabases > 1) ? "split " : "", currentDatabase++, totalDatabases));

                // The database is added to the global list before its date range is read. If the
                // read fails, it stays in the list.
                Database database = Globals.GlobalDatabaseData.AddDatabaseToList(databasePathToPopulateDateRangeFor, parentDatabaseId, isInitialDatabase);

                if (isInitialDatabase)
                {
                    parentDatabaseId = database.Id;
                }

                string errorMessage;
                if (!Globals.GlobalDatabaseData.PopulateDatabaseDateRange(database, out errorMessage))
                {
                    // The prompt blocks the worker until answered. OK goes on to the next path.
                    // Cancel returns normally, which ends DoWork and lets RunWorkerCompleted close
                    // the form.
                    DialogResult result = MessageBox.Show(String.Format("Error populating date range for database:\n{0}\n({1})", databasePathToPopulateDateRangeFor, errorMessage), "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);

                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }

                // This is cleared even when populating failed, so the parent id stays the first
                // database's Id.
                isInitialDatabase                = false;
            }
        }

        private void LoadDatabaseEvents(List<Database> databasesToLoadEventsFor)
        {
            int currentDatabase = 1;
            int totalDatabases = databasesToLoadEventsFor.Count;

            foreach (Database databaseToLoadEventsFor in databasesToLoadEventsFor)
            {
                if (_backgroundWorker.CancellationPending)
                {
                    // Returning leaves the remaining databases unloaded. RunWorkerCompleted still
                    // runs and closes the form.
                    return;
                }

                _backgroundWorker.ReportProgress(INITIAL_PERCENTAGE + ((FINAL_PERCENTAGE - INITIAL_PERCENTAGE) / totalDatabases * currentDatabase),
                    String.Format("Loading events for {0}database {1} of {2}...", (totalDatabases > 1) ? "split " : "", currentDatabase++, totalDatabases));

                string errorMessage;
                if (!Globals.GlobalDatabaseData.LoadDatabaseEvents(databaseToLoadEventsFor, out errorMessage))
                {
                    // OK skips this database and continues. Cancel stops the remaining loads.
                    DialogResult result = MessageBox.Show(String.Format("Error loading events for database:\n{0}\n({1})", databaseToLoadEventsFor.Path, errorMessage), "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);

                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }
        }

        private void RemoveDatabases(List<int> databaseIdsToRemove)
        {
            int currentDatabase = 1;
            int totalDatabases = databaseIdsToRemove.Count;

            foreach (int databaseIdToRemove in databaseIdsToRemove)
            {
                if (_backgroundWorker.CancellationPending)
                {
                    return;
                }

                _backgroundWorker.ReportProgress(INITIAL_PERCENTAGE + ((FINAL_PERCENTAGE - INITIAL_PERCENTAGE) / totalDatabases * currentDatabase),
                    String.Format("Removing {0}database {1} of {2}...", (totalDatabases > 1) ? "split " : "", currentDatabase++, totalDatabases));

                // No per-item error handling is done here. An exception ends the loop and is
                // reported through e.Error in RunWorkerCompleted.
                Globals.GlobalDatabaseData.RemoveDatabase(databaseIdToRemove);
            }
        }

        private void CalculateDataToPlot()
        {
            Globals.ChartManager.CalculateDataToPlot(_backgroundWorker);
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            // A progress report that arrives before the loop next checks CancellationPending can
            // overwrite this text.
            _statusLabel.Text = "Cancelling operation...";

            // Note that we don't actually close the form here.
            // Instead we rely on the RunWorkerCompleted event to both complete the cleanup and close the form.
            if (_backgroundWorker.IsBusy)
            {
                // CancelAsync only sets CancellationPending. The item in progress finishes first,
                // and the loop returns at its next check.
                _backgroundWorker.CancelAsync();
            }
        }
    }
}
