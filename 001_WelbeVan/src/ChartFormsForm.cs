/*
 * Shows the forms of one or more form groups in a grouped, sortable list, and lets the user open
 * the selected forms in an external viewer or export them as CSV files. On load the title, columns
 * and rows are built from the groups passed to the constructor, each row keeping its event id in
 * its Tag. Opening and exporting both start from the list's current selection; exporting looks
 * each event up again by that Tag, sorts by start time and writes one CSV file per form name.
 * Clicking a column header sorts with a comparer that flips the sort order held in the static
 * column list.
 */
using WelbeVan.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WelbeVan
{

    public class ChartFormsForm : Form
    {

        #region Member Variables

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly List<FormGroup> _formGroups;
        /// <summary>
        /// Static, so every instance of the form shares these entries and the sort order stored in
        /// them; the comparer's constructor flips that order on each header click. Each Index is
        /// used as a sub-item position in ListViewItemComparer.Compare, and Type picks how that
        /// text is parsed.
        /// </summary>
        private static List<ColumnInfo> _columnInfos = new List<ColumnInfo> { new ColumnInfo((int)ColumnIndex.Number, ColumnType.Number), new ColumnInfo((int)ColumnIndex.Name, ColumnType.Text), new ColumnInfo((int)ColumnIndex.TimeCreated, ColumnType.Date), new ColumnInfo((int)ColumnIndex.Id, ColumnType.Number) };

        /// <summary>
        /// When this many or more rows are selected (6 or more), opening asks for confirmation
        /// first.
        /// </summary>
        private const int WARNING_FORM_COUNT = 6;

        private IContainer components;
        private ListView _formListView;
        private Button _openSelectedFormsButton;
        private Button _selectAllButton;
        private Button _deselectAllButton;
        private Button _exportSelectedFormsAsCsvButton;

        #endregion Member Variables

        #region Construction

        /// <summary>
        /// Keeps the caller's list itself, not a copy; it is read when the Load event fires, so
        /// changes made before then are shown.
        /// </summary>
        public ChartFormsForm(List<FormGroup> formGroups)
        {
            InitializeComponent();
            _formGroups = formGroups;
        }

        /// <summary>
        /// The title, then the columns, then the rows, so the columns exist before items with
        /// sub-items are added.
        /// </summary>
        private void ChartFormsForm_Load(object sender, EventArgs e)
        {
            SetFormTitle();

            SetupColumns();

            AddFormGroupForms();
        }

        #endregion Construction

        #region Setup

        /// <summary>
        /// Two or more groups give the generic title even if some entries are null; an empty list,
        /// or one null entry, gives the not-found title.
        /// </summary>
        private void SetFormTitle()
        {
            if (_formGroups.Count > 1)
            {
                Text = "Showing All Forms";
            }
            else if (_formGroups.Count == 1 && _formGroups[0] != null)
            {
                Text = "Showing " + _formGroups[0].GroupName;
            }
            else
            {
                Text = "No Selected Forms Found";
            }
        }

        private void SetupColumns()
        {
            _formListView.View = View.Details;
            _formListView.FullRowSelect = true;
            _formListView.Columns.Add("#", 50, HorizontalAlignment.Left);
            _formListView.Columns.Add("Form Name", 200, HorizontalAlignment.Left);
            _formListView.Columns.Add("Created Time", 200, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Null groups are skipped here as well as in the title, so neither a header nor any rows
        /// appear for them.
        /// </summary>
        private void AddFormGroupForms()
        {
            foreach (FormGroup formGroup in _formGroups)
            {
                if (formGroup != null)
                {
                    AddForms(formGroup);
                }
            }
        }

        /// <summary>
        /// The list group header is added before the id check, so a group with no ids still shows
        /// as an empty header.
        /// </summary>
        private void AddForms(FormGroup formGroup)
        {
            var listGroup = new ListViewGroup(formGroup.GroupName, HorizontalAlignment.Left);
            _formListView.Groups.Add(listGroup);

            if (String.IsNullOrEmpty(formGroup.CommaSeparatedFormIds))
            {
                return;
            }

            // Empty pieces are dropped and the rest parsed as integers, then sorted: "12,3,,7"
            // gives 3, 7, 12. int.Parse throws on any piece that is not a whole number, such as "
            // 4" with other text.
            var formIds = formGroup.CommaSeparatedFormIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse)
            .OrderBy(formId => formId).ToList();

            // Row numbers restart at 1 for each group and only advance for ids that resolve to an
            // event, so with ids 3, 7, 12 and 7 missing the rows are numbered 1 and 2.
            var count = 0;
            foreach (var formId in formIds)
            {
                var formEvent = Globals.GlobalDatabaseData.GetEventByFormId(formId);
                if (formEvent == null)
                {
                    continue;
                }

                var item = new ListViewItem(String.Format("{0}", ++count));
                item.SubItems.Add(formEvent.Name ?? "");
                item.SubItems.Add(String.Format("{0}", formEvent.StartTime));
                // Fourth sub-item, which sorting reads as a number even though no header is added
                // for it.
                item.SubItems.Add(String.Format("{0}", formEvent.Id));
                // The boxed int in Tag is what opening and exporting read back, so the cast to int
                // there depends on this.
                item.Tag = formEvent.Id;
                item.Group = listGroup;
                _formListView.Items.Add(item);
            }
        }

        #endregion Setup

        #region Open Form Events

        private void _formListView_DoubleClick(object sender, EventArgs e)
        {
            OpenSelectedForms();
        }

        private void OpenSelectedForms()
        {
            var count = _formListView.SelectedItems.Count;

            if (count <= 0)
            {
                MessageBox.Show("No forms selected!", "Open Forms", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // With 6 selected the user is asked; answering No stops before any viewer starts.
            if (count >= WARNING_FORM_COUNT)
            {
                var result = MessageBox.Show($"You are about to open {count} forms. " +
                    "This may slow down your computer while the forms are opening.  Are you sure you want to continue?", "Open Forms", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == DialogResult.No)
                {
                    return;
                }
            }

            foreach (ListViewItem item in _formListView.SelectedItems)
            {
                // Each selected row starts its own viewer process, one after another.
                OpenForm(((int)item.Tag).ToString());
            }
        }

        private void OpenForm(string formId)
        {
            try
            {
                // UseShellExecute is false, so the executable path is started directly and the
                // arguments are passed to it as one string.
                var psi = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    FileName = GetProgramFilesDirectory() + @"\Contoso\Forms\Viewer\FormViewer.exe",
                    Arguments = $"action=open form_id={formId} edit_mode=locked"
                };

                // The server address is appended only when the setting is not empty, so without it
                // the viewer gets just the three fixed arguments.
                if (!String.IsNullOrEmpty(Properties.Settings.Default.MySqlServerIp))
                {
                    psi.Arguments += $" mysql_ip={Properties.Settings.Default.MySqlServerIp}";
                }

                Process.Start(psi);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message and the loop in
                // OpenSelectedForms goes on with the next form.
                _logger.Error(ex, $"Error opening form with id: {formId}!");
            }
        }

        private static string GetProgramFilesDirectory()
        {
            // The 32-bit Program Files folder is tried first, with the plain Program Files folder
            // used only when it comes back empty.
            var directory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            if (String.IsNullOrEmpty(directory))
            {
                directory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            return directory;
        }

        private void _openSelectedFormsButton_Click(object sender, EventArgs e)
        {
            OpenSelectedForms();
            // Focus goes back to the list after each button, so keyboard use continues there and
            // the selection stays visible.
            _formListView.Focus();
        }

        #endregion Open Form Events

        #region Selection Events

        private void _selectAllButton_Click(object sender, EventArgs e)
        {
            SelectAllItems(true);
            _formListView.Focus();
        }

        private void _deselectAllButton_Click(object sender, EventArgs e)
        {
            // Unlike the other buttons, this leaves focus on the button.
            SelectAllItems(false);
        }

        private void SelectAllItems(bool select)
        {
            foreach (ListViewItem item in _formListView.Items)
            {
                item.Selected = select;
            }
        }

        #endregion Selection Events

        #region CSV Export Events

        private void _exportSelectedFormsAsCsvButton_Click(object sender, EventArgs e)
        {
            ExportSelectedFormsAsCsv();
            _formListView.Focus();
        }

        private void ExportSelectedFormsAsCsv()
        {
            if (_formListView.SelectedItems.Count <= 0)
            {
                MessageBox.Show("No forms selected!", "CSV Form Export", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A cancelled folder dialog returns null, which ends the export without a message.
            var folderPath = GetTargetDirectory();
            if (String.IsNullOrEmpty(folderPath))
            {
                return;
            }

            var selectedFormEvents = GetSelectedFormEvents();

            // GroupBy keeps the order of its source, so sorting here makes the rows in each CSV
            // file run from the earliest start time to the latest.
            selectedFormEvents = selectedFormEvents.OrderBy(f => f.StartTime).ToList();

            if (ExportFormsAsCsv(selectedFormEvents, folderPath))
            {
                MessageBox.Show("Finished exporting CSV forms.", "CSV Form Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private List<FormEvent> GetSelectedFormEvents()
        {
            var selectedFormEvents = new List<FormEvent>();
            foreach (ListViewItem item in _formListView.SelectedItems)
            {
                // The Tag value set in AddForms is used again as the lookup key, and rows whose
                // event can no longer be found are dropped.
                var formId = (int)item.Tag;

                var formEvent = Globals.GlobalDatabaseData.GetEventByFormId(formId);
                if (formEvent != null)
                {
                    selectedFormEvents.Add(formEvent);
                }
            }

            return selectedFormEvents;
        }

        private bool ExportFormsAsCsv(List<FormEvent> selectedFormEvents, string targetDirectory)
        {
            // One CSV file per distinct Name, so two selected forms with the same name share a
            // file.
            var formEventGroups = selectedFormEvents.GroupBy(f => f.Name);
            var success = false;
            foreach (var group in formEventGroups)
            {
                // |= does not short-circuit, so every group is written even after one fails; the
                // result is true if at least one file was written.
                success |= ExportFormGroupAsCsv(targetDirectory, group);
            }

            return success;
        }

        private bool ExportFormGroupAsCsv(string targetDirectory, IGrouping<string, FormEvent> group)
        {
            // The timestamp only goes down to the second, so exporting the same form name into the
            // same folder twice within a second gives the same file name.
            var csvFileName = GetFormGroupCsvFileName(group);

            var csvText = new StringBuilder();

            var fieldNames = GetFieldNames(group);

            AppendCsvHeader(csvText, fieldNames);

            foreach (var formEvent in group)
            {
                // Every row begins with the start time, quoted and formatted to the second, to
                // fill the "Last Updated Time" column of the header; the field values follow.
                csvText.Append($"\"{formEvent.StartTime:yyyy-MM-dd HH:mm:ss}\",");
                AppendCsvRow(csvText, fieldNames, formEvent.Fields);
            }

            if (!WriteToFile(targetDirectory, csvFileName, csvText))
            {
                return false;
            }

            return true;
        }

        private string GetFormGroupCsvFileName(IGrouping<string, FormEvent> group)
        {
            return $"{group.Key}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.csv";
        }

        /// <summary>
        /// Returns the union of field keys across the group, with no duplicates.
        /// </summary>
        private List<string> GetFieldNames(IGrouping<string, FormEvent> group)
        {
            // We do this in case new Form fields are added later, so all fields will at least be represented in the CSV
            var fieldNames = new List<string>();

            // Events are walked from highest Id down, so the column order follows the newest
            // event's fields, and keys only seen in older events are added after them.
            foreach (var formEvent in group.OrderByDescending(g => g.Id))
            {
                foreach (var field in formEvent.Fields)
                {
                    if (!fieldNames.Contains(field.Key))
                    {
                        fieldNames.Add(field.Key);
                    }
                }
            }

            return fieldNames;
        }

        /// <summary>
        /// Writes the fixed time column, then each field name quoted, with commas between and CRLF
        /// after the last.
        /// </summary>
        private void AppendCsvHeader(StringBuilder csvText, List<string> columnNames)
        {
            var count = columnNames.Count;

            csvText.Append("\"Last Updated Time\",");

            foreach (var columnName in columnNames)
            {
                // In case the column name had a double quote in it, escape the quote.
                var formattedName = columnName.Replace("\"", "\"\"");
                csvText.Append("\"" + formattedName + "\"");

                if (--count == 0)
                {
                    csvText.Append("\r\n");
                }
                else
                {
                    csvText.Append(",");
                }
            }
        }

        /// <summary>
        /// Uses the same column list as the header, so every row has the same number of cells; a
        /// field an event lacks becomes an empty quoted cell.
        /// </summary>
        private void AppendCsvRow(StringBuilder csvText, List<string> columnNames, Dictionary<string, string> fields)
        {
            var count = columnNames.Count;

            foreach (var columnName in columnNames)
            {
                var fieldValue = "";
                if (fields.ContainsKey(columnName))
                {
                    fieldValue = fields[columnName];
                }

                // In case the field value had a double quote in it, escape the quote.
                fieldValue = fieldValue.Replace("\"", "\"\"");

                csvText.Append("\"" + fieldValue + "\"");

                if (--count == 0)
                {
                    csvText.Append("\r\n");
                }
                else
                {
                    csvText.Append(",");
                }
            }
        }

        private bool WriteToFile(string folderPath, string fileName, StringBuilder csvText)
        {
            try
            {
                var csvPath = Path.Combine(folderPath, fileName);

                // WriteAllText replaces any file with the same path and writes UTF-8 by default.
                File.WriteAllText(csvPath, csvText.ToString());
            }
            catch (Exception ex)
            {
                // The error is shown here and false is returned, so ExportFormsAsCsv can still
                // write the remaining groups.
                MessageBox.Show(ex.Message, "CSV Form Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Folder picker; returns the chosen folder path, or null when the dialog is not confirmed.
        /// </summary>
        private string GetTargetDirectory()
        {
            var dialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true
            };

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                return dialog.FileName;
            }

            return null;
        }

        #endregion CSV Export Events

        private void _formListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            SortList(e.Column);
        }

        private void SortList(int columnIndex)
        {
            // A column that has no entry in the static list gives null, and the click then does
            // nothing.
            var columnInfo = _columnInfos.FirstOrDefault(ci => ci.Index == columnIndex);
            SortList(columnInfo);
        }

        private void SortList(ColumnInfo columnInfo)
        {
            if (columnInfo != null)
            {
                // The ColumnInfo will be used to:
                // 1)	Determine what kind of data it is you are sorting by. Types include Integer, String, Date etc.
                // 2)	Determine whether to sort in ascending or descending order.
                // 3)	Determine which ListView - Column to sort by.

                _formListView.ListViewItemSorter = new ListViewItemComparer(columnInfo);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the list stretches with the window, the buttons stay fixed to the
        /// bottom edges, and the event handlers are wired up here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChartFormsForm));
            this._formListView = new System.Windows.Forms.ListView();
            this._openSelectedFormsButton = new System.Windows.Forms.Button();
            this._selectAllButton = new System.Windows.Forms.Button();
            this._deselectAllButton = new System.Windows.Forms.Button();
            this._exportSelectedFormsAsCsvButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _formListView
            // 
            this._formListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this._formListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._formListView.FullRowSelect = true;
            this._formListView.GridLines = true;
            this._formListView.HideSelection = false;
            this._formListView.Location = new System.Drawing.Point(12, 12);
            this._formListView.Name = "_formListView";
            this._formListView.Size = new System.Drawing.Size(560, 302);
            this._formListView.TabIndex = 0;
            this._formListView.UseCompatibleStateImageBehavior = false;
            this._formListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._formListView_ColumnClick);
            this._formListView.DoubleClick += new System.EventHandler(this._formListView_DoubleClick);
            // 
            // _openSelectedFormsButton
            // 
            this._openSelectedFormsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._openSelectedFormsButton.AutoSize = true;
            this._openSelectedFormsButton.Location = new System.Drawing.Point(453, 326);
            this._openSelectedFormsButton.Name = "_openSelectedFormsButton";
            this._openSelectedFormsButton.Size = new System.Drawing.Size(119, 23);
            this._openSelectedFormsButton.TabIndex = 1;
            this._openSelectedFormsButton.Text = "Open Selected Forms";
            this._openSelectedFormsButton.UseVisualStyleBackColor = true;
            this._openSelectedFormsButton.Click += new System.EventHandler(this._openSelectedFormsButton_Click);
            // 
            // _selectAllButton
            // 
            this._selectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._selectAllButton.Location = new System.Drawing.Point(12, 326);
            this._selectAllButton.Name = "_selectAllButton";
            this._selectAllButton.Size = new System.Drawing.Size(75, 23);
            this._selectAllButton.TabIndex = 2;
            this._selectAllButton.Text = "Select All";
            this._selectAllButton.UseVisualStyleBackColor = true;
            this._selectAllButton.Click += new System.EventHandler(this._selectAllButton_Click);
            // 
            // _deselectAllButton
            // 
            this._deselectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._deselectAllButton.Location = new System.Drawing.Point(93, 326);
            this._deselectAllButton.Name = "_deselectAllButton";
            this._deselectAllButton.Size = new System.Drawing.Size(75, 23);
            this._deselectAllButton.TabIndex = 3;
            this._deselectAllButton.Text = "Deselect All";
            this._deselectAllButton.UseVisualStyleBackColor = true;
            this._deselectAllButton.Click += new System.EventHandler(this._deselectAllButton_Click);
            // 
            // _exportSelectedFormsAsCsvButton
            // 
            this._exportSelectedFormsAsCsvButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._exportSelectedFormsAsCsvButton.AutoSize = true;
            this._exportSelectedFormsAsCsvButton.Location = new System.Drawing.Point(276, 326);
            this._exportSelectedFormsAsCsvButton.Name = "_exportSelectedFormsAsCsvButton";
            this._exportSelectedFormsAsCsvButton.Size = new System.Drawing.Size(171, 23);
            this._exportSelectedFormsAsCsvButton.TabIndex = 4;
            this._exportSelectedFormsAsCsvButton.Text = "Export Selected Forms As CSV...";
            this._exportSelectedFormsAsCsvButton.UseVisualStyleBackColor = true;
            this._exportSelectedFormsAsCsvButton.Click += new System.EventHandler(this._exportSelectedFormsAsCsvButton_Click);
            // 
            // ChartFormsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this._exportSelectedFormsAsCsvButton);
            this.Controls.Add(this._deselectAllButton);
            this.Controls.Add(this._selectAllButton);
            this.Controls.Add(this._openSelectedFormsButton);
            this.Controls.Add(this._formListView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ChartFormsForm";
            this.Text = "View Forms";
            this.Load += new System.EventHandler(this.ChartFormsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    /// <summary>
    /// Sort state for one list column: the sub-item position, how its text is compared, and the
    /// order used last.
    /// </summary>
    internal class ColumnInfo
    {
        public int Index { get; }

        public SortOrder SortOrder { get; set; }

        public ColumnType Type { get; }

        public ColumnInfo(int index, ColumnType type)
        {
            Index = index;
            Type = type;
        }
    }

    internal class ListViewItemComparer : IComparer
    {
        private readonly ColumnInfo _columnInfo;

        /// <summary>
        /// Toggles the shared column's order: None or Descending becomes Ascending, and Ascending
        /// becomes Descending. Clicking one header three times gives ascending, descending,
        /// ascending, and each column keeps its own state.
        /// </summary>
        public ListViewItemComparer(ColumnInfo columnInfo)
        {
            _columnInfo = columnInfo;
            if (_columnInfo.SortOrder == SortOrder.None)
            {
                _columnInfo.SortOrder = SortOrder.Ascending;
            }
            else if (_columnInfo.SortOrder == SortOrder.Ascending)
            {
                _columnInfo.SortOrder = SortOrder.Descending;
            }
            else
            {
                _columnInfo.SortOrder = SortOrder.Ascending;
            }
        }

        /// <summary>
        /// Compares the sub-item text at the column's index, parsed according to the column type,
        /// and flips the sign for descending order.
        /// </summary>
        public int Compare(object item1, object item2)
        {
            var text1 = ((ListViewItem)item1).SubItems[_columnInfo.Index].Text;
            var text2 = ((ListViewItem)item2).SubItems[_columnInfo.Index].Text;
            var compareResult = 0;

            if (_columnInfo.Type == ColumnType.Text)
            {
                compareResult = String.Compare(text1, text2);
            }
            else if (_columnInfo.Type == ColumnType.Number)
            {
                // The "#" and id columns are stored as text, so they are parsed to compare 2
                // before 10; plain text order would put "10" before "2".
                compareResult = Int32.Parse(text1) - Int32.Parse(text2);
            }
            else if (_columnInfo.Type == ColumnType.Date)
            {
                // The date text was written with the current culture's default format, and it is
                // parsed back here with that same culture.
                compareResult = DateTime.Compare(DateTime.Parse(text1), DateTime.Parse(text2));
            }
            return compareResult * (_columnInfo.SortOrder == SortOrder.Descending ? -1 : 1);
        }
    }
}
