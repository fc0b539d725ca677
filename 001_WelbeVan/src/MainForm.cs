using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using WelbeVan.Extensions;
using WelbeVan.Forms;

namespace WelbeVan
{
    /// <summary>
    /// The statistics window: creates the database tree, the event check tree and the chart, joins
    /// them to the global managers, and turns the user's choices into chart properties.
    /// </summary>
    internal partial class MainForm : Form
    {
        #region Members

        private readonly string[] _commandLineArguments;
        private readonly DatabasePanel _databasePanel;
        private readonly EventPanel _eventPanel;
        private readonly ChartPlot _chartPlot;

        /// <summary>
        /// Set while the program itself moves the date pickers, so that only the user's changes
        /// count as a chosen range.
        /// </summary>
        private bool _isUpdatingDateRange;
        private bool _isPlotEventsChangePending;
        #endregion

        #region Properties

        public bool UserModifiedDisplayedDateRange { get; set; }
        #endregion

        #region Construction

        public MainForm(string[] commandLineArguments)
        {
            InitializeComponent();
            _commandLineArguments = commandLineArguments;

            _databasePanel = new DatabasePanel(_databaseTreeView);
            // The panel checks its starting nodes itself, so the tree reports checks only after.
            _eventPanel = new EventPanel(_eventTreeView);
            _eventTreeView.AfterCheck += _eventTreeView_AfterCheck;
            _chartPlot = new ChartPlot(_chartContextMenuStrip);
            _chartPanel.Controls.Add(_chartPlot.Chart);

            Globals.DatabaseManager.MainForm = this;
            Globals.ChartManager.MainForm = this;
            Globals.ChartManager.DatabasePanel = _databasePanel;
            Globals.ChartManager.EventPanel = _eventPanel;
            Globals.ChartManager.ChartPlot = _chartPlot;

            _openDatabaseToolStripButton.Image = Properties.Resources.loaded_databases;
            _removeAllDatabasesToolStripButton.Image = Properties.Resources.clear_32x32;
            _formQueriesToolStripButton.Image = Properties.Resources.form_32x32;

            // The starting chart state goes through the property setters, which redraw the chart;
            // the points are calculated once a database is loaded.
            Globals.ChartManager.AllowChartPointsUpdate = false;
            _displayComboBox.Items.AddRange(new object[] { Constants.EVENT_COUNT, Constants.AVERAGE_CALL_DURATION });
            _breakdownComboBox.Items.AddRange(new object[] { Constants.HOUR, Constants.MONTH, Constants.DAY_OF_WEEK, Constants.DATE, Constants.COMM_RESOURCE });
            foreach (SeriesChartType chartType in Enum.GetValues(typeof(SeriesChartType)))
            {
                _chartTypeComboBox.Items.Add(chartType);
            }
            _titleTextBox.Text = Constants.DEFAULT_CHART_TITLE;
            _displayComboBox.SelectedItem = Constants.EVENT_COUNT;
            _breakdownComboBox.SelectedItem = Constants.HOUR;
            _chartTypeComboBox.SelectedItem = SeriesChartType.Column;
            SetSeriesColor(Color.SteelBlue);
            Globals.ChartManager.AllowChartPointsUpdate = true;

            UpdateAvailableDataDateRange();
            UpdateDisplayedDataDateRange();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.IsUpgradeRequired)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.IsUpgradeRequired = false;
                SaveSettings();
            }

            Location = Properties.Settings.Default.MainFormLocation;
            Size = Properties.Settings.Default.MainFormSize;
            WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), Properties.Settings.Default.MainFormWindowState);
            _mainSplitContainer.SplitterDistance = Properties.Settings.Default.HorizontalSplitterDistance;
            _leftSplitContainer.SplitterDistance = Properties.Settings.Default.LeftVerticalSplitterDistance;
            _rightSplitContainer.SplitterDistance = Properties.Settings.Default.RightVerticalSplitterDistance;
        }

        /// <summary>
        /// A database path given as the first argument is opened once the window is on screen.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (_commandLineArguments != null && _commandLineArguments.Length > 0)
            {
                OpenDatabase(_commandLineArguments[0]);
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Properties.Settings.Default.MainFormLocation = bounds.Location;
            Properties.Settings.Default.MainFormSize = bounds.Size;
            Properties.Settings.Default.MainFormWindowState =
                (WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState).ToString();
            Properties.Settings.Default.HorizontalSplitterDistance = _mainSplitContainer.SplitterDistance;
            Properties.Settings.Default.LeftVerticalSplitterDistance = _leftSplitContainer.SplitterDistance;
            Properties.Settings.Default.RightVerticalSplitterDistance = _rightSplitContainer.SplitterDistance;
            SaveSettings();
        }

        /// <summary>
        /// Mono's settings provider writes an empty value for every setting left unchanged, so each
        /// one is set to its own value before saving.
        /// </summary>
        private static void SaveSettings()
        {
            foreach (SettingsProperty property in Properties.Settings.Default.Properties)
            {
                Properties.Settings.Default[property.Name] = Properties.Settings.Default[property.Name];
            }
            Properties.Settings.Default.Save();
        }
        #endregion

        #region Databases

        private void _openDatabase_Click(object sender, EventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                OpenDatabase(_openFileDialog.FileName);
            }
        }

        /// <summary>
        /// A path on a mapped drive is turned into its UNC path; a UNC database is read from its
        /// local copy, with the remote folder searched for split databases; any other path is
        /// loaded as it is.
        /// </summary>
        public void OpenDatabase(string databasePath)
        {
            string uncPath = MappedDriveTools.TryResolveMappedPathToUnc(databasePath);
            if (uncPath != null)
            {
                databasePath = uncPath;
            }

            if (databasePath.StartsWith(@"\\"))
            {
                string localCopy = LocalCacheResolver.EnsureLocalCacheCopy(databasePath);
                if (localCopy != null)
                {
                    string originalRemoteRoot = databasePath.Substring(0, databasePath.LastIndexOf('\\'));
                    Globals.DatabaseManager.LoadDatabase(localCopy, originalRemoteRoot, databasePath);
                    return;
                }
            }

            Globals.DatabaseManager.LoadDatabase(databasePath);
        }

        private void _removeSelectedDatabases_Click(object sender, EventArgs e)
        {
            RemoveDatabases(_databasePanel.GetSelectedDatabaseIds());
        }

        private void _removeAllDatabases_Click(object sender, EventArgs e)
        {
            RemoveDatabases(_databasePanel.GetAllDatabaseIds());
        }

        private void RemoveDatabases(List<int> databaseIds)
        {
            if (databaseIds.Count > 0)
            {
                Globals.DatabaseManager.RemoveDatabases(databaseIds);
            }
        }
        #endregion

        #region Date Range

        /// <summary>
        /// Bounds both pickers by the range the loaded databases hold, in whole days.
        /// </summary>
        public void UpdateAvailableDataDateRange()
        {
            DateTime start = Globals.GlobalDatabaseData.AvailableDataStart < DateTimePicker.MinimumDateTime
                ? DateTimePicker.MinimumDateTime : Globals.GlobalDatabaseData.AvailableDataStart.Date;
            DateTime end = Globals.GlobalDatabaseData.AvailableDataEnd.Date.AddDays(1).AddTicks(-1);

            _isUpdatingDateRange = true;
            foreach (DateTimePicker dateTimePicker in new[] { _startDateTimePicker, _endDateTimePicker })
            {
                dateTimePicker.MinDate = DateTimePicker.MinimumDateTime;
                dateTimePicker.MaxDate = DateTimePicker.MaximumDateTime;
                dateTimePicker.Value = ClampToRange(dateTimePicker.Value, start, end);
                dateTimePicker.MinDate = start;
                dateTimePicker.MaxDate = end;
            }
            _isUpdatingDateRange = false;
        }

        public void UpdateDisplayedDataDateRange()
        {
            _isUpdatingDateRange = true;
            _startDateTimePicker.SetValue(ClampToRange(Globals.ChartProperties.DisplayedDataStart, _startDateTimePicker.MinDate, _startDateTimePicker.MaxDate));
            _endDateTimePicker.SetValue(ClampToRange(Globals.ChartProperties.DisplayedDataEnd, _endDateTimePicker.MinDate, _endDateTimePicker.MaxDate));
            _isUpdatingDateRange = false;
        }

        private static DateTime ClampToRange(DateTime value, DateTime minimum, DateTime maximum)
        {
            return value < minimum ? minimum : value > maximum ? maximum : value;
        }

        private void _dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (_isUpdatingDateRange)
            {
                return;
            }

            UserModifiedDisplayedDateRange = true;
            Globals.ChartProperties.SetDisplayedDataRange(_startDateTimePicker.Value, _endDateTimePicker.Value);
        }
        #endregion

        #region Plot Filters

        /// <summary>
        /// One check can change several nodes; the chart is re-plotted once after all of them,
        /// and not at all while the managers rebuild the tree themselves.
        /// </summary>
        private void _eventTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            _eventPanel._eventTreeView_AfterCheck(sender, e);

            if (Globals.ChartManager.AllowChartPointsUpdate && !_isPlotEventsChangePending)
            {
                _isPlotEventsChangePending = true;
                BeginInvoke(new Action(() =>
                {
                    _isPlotEventsChangePending = false;
                    Globals.ChartManager.OnChartPropertiesChanged(ChangeType.PlotEvents);
                }));
            }
        }

        private void _selectAllButton_Click(object sender, EventArgs e)
        {
            _eventPanel.SelectAll();
        }

        private void _deselectAllButton_Click(object sender, EventArgs e)
        {
            _eventPanel.DeselectAll();
        }

        private void _selectFormsOnlyButton_Click(object sender, EventArgs e)
        {
            _eventPanel.SelectFormsOnly();
        }
        #endregion

        #region Chart Settings

        private void _displayComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Globals.ChartProperties.YValues = (string)_displayComboBox.SelectedItem;
        }

        private void _breakdownComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Globals.ChartProperties.XValues = (string)_breakdownComboBox.SelectedItem;
        }

        private void _titleTextBox_TextChanged(object sender, EventArgs e)
        {
            Globals.ChartProperties.Title = _titleTextBox.Text;
        }

        private void _chartTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Globals.ChartProperties.Type = (SeriesChartType)_chartTypeComboBox.SelectedItem;
        }

        private void _seriesColorButton_Click(object sender, EventArgs e)
        {
            _colorDialog.Color = Globals.ChartProperties.SeriesColor;
            if (_colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                SetSeriesColor(_colorDialog.Color);
            }
        }

        private void SetSeriesColor(Color color)
        {
            _seriesColorButton.BackColor = color;
            Globals.ChartProperties.SeriesColor = color;
        }

        private void _enable3dCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Globals.ChartProperties.Enable3d = _enable3dCheckBox.Checked;
        }

        private void _showLabelsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Globals.ChartProperties.ShowLabels = _showLabelsCheckBox.Checked;
        }
        #endregion

        #region Forms

        private void _formQueries_Click(object sender, EventArgs e)
        {
            using (FormQueryForm formQueryForm = new FormQueryForm())
            {
                if (formQueryForm.ShowDialog(this) == DialogResult.OK)
                {
                    Globals.ChartManager.OnChartPropertiesChanged(ChangeType.PlotEvents);
                    _eventPanel.UpdateFormsTooltips();
                }
            }
        }

        private void _viewAllForms_Click(object sender, EventArgs e)
        {
            ShowChartForms(_chartPlot.GetAllFormGroups());
        }

        /// <summary>
        /// The right-clicked point's forms; with no point there the list holds null and the window
        /// says that no forms were found.
        /// </summary>
        private void _viewFormsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowChartForms(new List<FormGroup> { _chartPlot.GetSelectedFormGroup() });
        }

        private void ShowChartForms(List<FormGroup> formGroups)
        {
            using (ChartFormsForm chartFormsForm = new ChartFormsForm(formGroups))
            {
                chartFormsForm.ShowDialog(this);
            }
        }
        #endregion

        #region Export, Print and Copy

        private void _exportCsv_Click(object sender, EventArgs e)
        {
            using (ExportSettingsForm exportSettingsForm = new ExportSettingsForm())
            {
                if (exportSettingsForm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                CsvExporter csvExporter = new CsvExporter(exportSettingsForm._csvPath);
                if (exportSettingsForm._exportChartData)
                {
                    csvExporter.ExportChartData();
                }
                else
                {
                    csvExporter.ExportEventData();
                }
            }
        }

        private void _printChart_Click(object sender, EventArgs e)
        {
            Globals.ChartManager.PrintChart();
        }

        private void _copyChart_Click(object sender, EventArgs e)
        {
            Globals.ChartManager.CopyChartIntoClipboard();
        }

        private void _exit_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
    }
}
