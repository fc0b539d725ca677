namespace WelbeVan
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._menuStrip = new System.Windows.Forms.MenuStrip();
            this._fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._openDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._removeSelectedDatabasesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._removeAllDatabasesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._exportCsvToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._printChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._copyChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._formsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._formQueriesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._viewAllFormsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._viewFormsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._openDatabaseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._removeAllDatabasesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._formQueriesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this._leftSplitContainer = new System.Windows.Forms.SplitContainer();
            this._rightSplitContainer = new System.Windows.Forms.SplitContainer();
            this._databaseTreeView = new System.Windows.Forms.TreeView();
            this._eventTreeView = new SIL.FieldWorks.Common.Controls.TriStateTreeView();
            this._eventButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._selectAllButton = new System.Windows.Forms.Button();
            this._deselectAllButton = new System.Windows.Forms.Button();
            this._selectFormsOnlyButton = new System.Windows.Forms.Button();
            this._removeSelectedDatabasesButton = new System.Windows.Forms.Button();
            this._seriesColorButton = new System.Windows.Forms.Button();
            this._chartPanel = new System.Windows.Forms.Panel();
            this._chartSettingsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._displayComboBox = new System.Windows.Forms.ComboBox();
            this._breakdownComboBox = new System.Windows.Forms.ComboBox();
            this._chartTypeComboBox = new System.Windows.Forms.ComboBox();
            this._startDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this._endDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this._titleTextBox = new System.Windows.Forms.TextBox();
            this._enable3dCheckBox = new System.Windows.Forms.CheckBox();
            this._showLabelsCheckBox = new System.Windows.Forms.CheckBox();
            this._chartContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._colorDialog = new System.Windows.Forms.ColorDialog();
            System.Windows.Forms.Label displayLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label breakdownLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label startLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label endLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label titleLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label chartTypeLabel = new System.Windows.Forms.Label();
            this._menuStrip.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this._mainSplitContainer.SuspendLayout();
            this._leftSplitContainer.SuspendLayout();
            this._rightSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _menuStrip
            // 
            this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._fileToolStripMenuItem, this._formsToolStripMenuItem });
            this._menuStrip.Name = "_menuStrip";
            // 
            // _fileToolStripMenuItem
            // 
            this._fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this._openDatabaseToolStripMenuItem, this._removeSelectedDatabasesToolStripMenuItem, this._removeAllDatabasesToolStripMenuItem, new System.Windows.Forms.ToolStripSeparator(), this._exportCsvToolStripMenuItem, this._printChartToolStripMenuItem, this._copyChartToolStripMenuItem, new System.Windows.Forms.ToolStripSeparator(), this._exitToolStripMenuItem });
            // 
            // _formsToolStripMenuItem
            // 
            this._formsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this._formQueriesToolStripMenuItem, this._viewAllFormsToolStripMenuItem });
            this._fileToolStripMenuItem.Name = "_fileToolStripMenuItem";
            this._fileToolStripMenuItem.Text = "&File";
            // 
            // _openDatabaseToolStripMenuItem
            // 
            this._openDatabaseToolStripMenuItem.Name = "_openDatabaseToolStripMenuItem";
            this._openDatabaseToolStripMenuItem.Text = "&Open Database...";
            this._openDatabaseToolStripMenuItem.Click += new System.EventHandler(this._openDatabase_Click);
            // 
            // _removeSelectedDatabasesToolStripMenuItem
            // 
            this._removeSelectedDatabasesToolStripMenuItem.Name = "_removeSelectedDatabasesToolStripMenuItem";
            this._removeSelectedDatabasesToolStripMenuItem.Text = "&Remove Selected Databases";
            this._removeSelectedDatabasesToolStripMenuItem.Click += new System.EventHandler(this._removeSelectedDatabases_Click);
            // 
            // _removeAllDatabasesToolStripMenuItem
            // 
            this._removeAllDatabasesToolStripMenuItem.Name = "_removeAllDatabasesToolStripMenuItem";
            this._removeAllDatabasesToolStripMenuItem.Text = "Remove &All Databases";
            this._removeAllDatabasesToolStripMenuItem.Click += new System.EventHandler(this._removeAllDatabases_Click);
            // 
            // _exportCsvToolStripMenuItem
            // 
            this._exportCsvToolStripMenuItem.Name = "_exportCsvToolStripMenuItem";
            this._exportCsvToolStripMenuItem.Text = "&Export CSV...";
            this._exportCsvToolStripMenuItem.Click += new System.EventHandler(this._exportCsv_Click);
            // 
            // _printChartToolStripMenuItem
            // 
            this._printChartToolStripMenuItem.Name = "_printChartToolStripMenuItem";
            this._printChartToolStripMenuItem.Text = "&Print Chart...";
            this._printChartToolStripMenuItem.Click += new System.EventHandler(this._printChart_Click);
            // 
            // _copyChartToolStripMenuItem
            // 
            this._copyChartToolStripMenuItem.Name = "_copyChartToolStripMenuItem";
            this._copyChartToolStripMenuItem.Text = "&Copy Chart";
            this._copyChartToolStripMenuItem.Click += new System.EventHandler(this._copyChart_Click);
            // 
            // _exitToolStripMenuItem
            // 
            this._exitToolStripMenuItem.Name = "_exitToolStripMenuItem";
            this._exitToolStripMenuItem.Text = "E&xit";
            this._exitToolStripMenuItem.Click += new System.EventHandler(this._exit_Click);
            this._formsToolStripMenuItem.Name = "_formsToolStripMenuItem";
            this._formsToolStripMenuItem.Text = "F&orms";
            // 
            // _formQueriesToolStripMenuItem
            // 
            this._formQueriesToolStripMenuItem.Name = "_formQueriesToolStripMenuItem";
            this._formQueriesToolStripMenuItem.Text = "Form &Queries...";
            this._formQueriesToolStripMenuItem.Click += new System.EventHandler(this._formQueries_Click);
            // 
            // _viewAllFormsToolStripMenuItem
            // 
            this._viewAllFormsToolStripMenuItem.Name = "_viewAllFormsToolStripMenuItem";
            this._viewAllFormsToolStripMenuItem.Text = "&View All Forms...";
            this._viewAllFormsToolStripMenuItem.Click += new System.EventHandler(this._viewAllForms_Click);
            // 
            // _viewFormsToolStripMenuItem
            // 
            this._viewFormsToolStripMenuItem.Name = "_viewFormsToolStripMenuItem";
            this._viewFormsToolStripMenuItem.Text = "View Forms...";
            this._viewFormsToolStripMenuItem.Click += new System.EventHandler(this._viewFormsToolStripMenuItem_Click);
            // 
            // _toolStrip
            // 
            this._toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._openDatabaseToolStripButton, this._removeAllDatabasesToolStripButton, this._formQueriesToolStripButton });
            this._toolStrip.Name = "_toolStrip";
            // 
            // _openDatabaseToolStripButton
            // 
            this._openDatabaseToolStripButton.Name = "_openDatabaseToolStripButton";
            this._openDatabaseToolStripButton.Text = "Open Database";
            this._openDatabaseToolStripButton.ToolTipText = "Open Database";
            this._openDatabaseToolStripButton.Click += new System.EventHandler(this._openDatabase_Click);
            // 
            // _removeAllDatabasesToolStripButton
            // 
            this._removeAllDatabasesToolStripButton.Name = "_removeAllDatabasesToolStripButton";
            this._removeAllDatabasesToolStripButton.Text = "Remove All Databases";
            this._removeAllDatabasesToolStripButton.ToolTipText = "Remove All Databases";
            this._removeAllDatabasesToolStripButton.Click += new System.EventHandler(this._removeAllDatabases_Click);
            // 
            // _formQueriesToolStripButton
            // 
            this._formQueriesToolStripButton.Name = "_formQueriesToolStripButton";
            this._formQueriesToolStripButton.Text = "Form Queries";
            this._formQueriesToolStripButton.ToolTipText = "Form Queries";
            this._formQueriesToolStripButton.Click += new System.EventHandler(this._formQueries_Click);
            // 
            // _mainSplitContainer
            // 
            this._mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainSplitContainer.Panel1.Controls.Add(this._leftSplitContainer);
            this._mainSplitContainer.Panel2.Controls.Add(this._rightSplitContainer);
            this._mainSplitContainer.Name = "_mainSplitContainer";
            this._mainSplitContainer.Size = new System.Drawing.Size(1226, 630);
            this._mainSplitContainer.SplitterDistance = 267;
            // 
            // _leftSplitContainer
            // 
            this._leftSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._leftSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this._leftSplitContainer.Panel1.Controls.Add(this._databaseTreeView);
            this._leftSplitContainer.Panel1.Controls.Add(this._removeSelectedDatabasesButton);
            this._leftSplitContainer.Panel2.Controls.Add(this._eventTreeView);
            this._leftSplitContainer.Panel2.Controls.Add(this._eventButtonsPanel);
            this._leftSplitContainer.Name = "_leftSplitContainer";
            this._leftSplitContainer.Size = new System.Drawing.Size(267, 630);
            this._leftSplitContainer.SplitterDistance = 149;
            // 
            // _databaseTreeView
            // 
            this._databaseTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._databaseTreeView.HideSelection = false;
            this._databaseTreeView.Name = "_databaseTreeView";
            // 
            // _removeSelectedDatabasesButton
            // 
            this._removeSelectedDatabasesButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._removeSelectedDatabasesButton.Name = "_removeSelectedDatabasesButton";
            this._removeSelectedDatabasesButton.Text = "Remove Selected Databases";
            this._removeSelectedDatabasesButton.Click += new System.EventHandler(this._removeSelectedDatabases_Click);
            // 
            // _eventTreeView
            // 
            this._eventTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._eventTreeView.Name = "_eventTreeView";
            // 
            // _eventButtonsPanel
            // 
            this._eventButtonsPanel.AutoSize = true;
            this._eventButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._eventButtonsPanel.Controls.AddRange(new System.Windows.Forms.Control[] { this._selectAllButton, this._deselectAllButton, this._selectFormsOnlyButton });
            this._eventButtonsPanel.Name = "_eventButtonsPanel";
            // 
            // _selectAllButton
            // 
            this._selectAllButton.AutoSize = true;
            this._selectAllButton.Name = "_selectAllButton";
            this._selectAllButton.Text = "Select All";
            this._selectAllButton.Click += new System.EventHandler(this._selectAllButton_Click);
            // 
            // _deselectAllButton
            // 
            this._deselectAllButton.AutoSize = true;
            this._deselectAllButton.Name = "_deselectAllButton";
            this._deselectAllButton.Text = "Deselect All";
            this._deselectAllButton.Click += new System.EventHandler(this._deselectAllButton_Click);
            // 
            // _selectFormsOnlyButton
            // 
            this._selectFormsOnlyButton.AutoSize = true;
            this._selectFormsOnlyButton.Name = "_selectFormsOnlyButton";
            this._selectFormsOnlyButton.Text = "Select Forms Only";
            this._selectFormsOnlyButton.Click += new System.EventHandler(this._selectFormsOnlyButton_Click);
            // 
            // _rightSplitContainer
            // 
            this._rightSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rightSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this._rightSplitContainer.Panel1.Controls.Add(this._chartPanel);
            this._rightSplitContainer.Panel2.Controls.Add(this._chartSettingsPanel);
            this._rightSplitContainer.Name = "_rightSplitContainer";
            this._rightSplitContainer.Size = new System.Drawing.Size(955, 630);
            this._rightSplitContainer.SplitterDistance = 424;
            // 
            // _chartPanel
            // 
            this._chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._chartPanel.Name = "_chartPanel";
            // 
            // _chartSettingsPanel
            // 
            this._chartSettingsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._chartSettingsPanel.Controls.AddRange(new System.Windows.Forms.Control[] { displayLabel, this._displayComboBox, breakdownLabel, this._breakdownComboBox, startLabel, this._startDateTimePicker, endLabel, this._endDateTimePicker, titleLabel, this._titleTextBox, chartTypeLabel, this._chartTypeComboBox, this._seriesColorButton, this._enable3dCheckBox, this._showLabelsCheckBox });
            this._chartSettingsPanel.Name = "_chartSettingsPanel";
            this._chartSettingsPanel.Padding = new System.Windows.Forms.Padding(6);
            // 
            // displayLabel
            // 
            displayLabel.AutoSize = true;
            displayLabel.Margin = new System.Windows.Forms.Padding(3, 7, 0, 3);
            displayLabel.Name = "displayLabel";
            displayLabel.Text = "Display:";
            // 
            // breakdownLabel
            // 
            breakdownLabel.AutoSize = true;
            breakdownLabel.Margin = new System.Windows.Forms.Padding(3, 7, 0, 3);
            breakdownLabel.Name = "breakdownLabel";
            breakdownLabel.Text = "Breakdown By:";
            // 
            // startLabel
            // 
            startLabel.AutoSize = true;
            startLabel.Margin = new System.Windows.Forms.Padding(3, 7, 0, 3);
            startLabel.Name = "startLabel";
            startLabel.Text = "Start:";
            // 
            // endLabel
            // 
            endLabel.AutoSize = true;
            endLabel.Margin = new System.Windows.Forms.Padding(3, 7, 0, 3);
            endLabel.Name = "endLabel";
            endLabel.Text = "End:";
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Margin = new System.Windows.Forms.Padding(3, 7, 0, 3);
            titleLabel.Name = "titleLabel";
            titleLabel.Text = "Title:";
            // 
            // chartTypeLabel
            // 
            chartTypeLabel.AutoSize = true;
            chartTypeLabel.Margin = new System.Windows.Forms.Padding(3, 7, 0, 3);
            chartTypeLabel.Name = "chartTypeLabel";
            chartTypeLabel.Text = "Chart Type:";
            // 
            // _displayComboBox
            // 
            this._displayComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._displayComboBox.Name = "_displayComboBox";
            this._displayComboBox.Size = new System.Drawing.Size(160, 21);
            this._displayComboBox.SelectedIndexChanged += new System.EventHandler(this._displayComboBox_SelectedIndexChanged);
            // 
            // _breakdownComboBox
            // 
            this._breakdownComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._breakdownComboBox.Name = "_breakdownComboBox";
            this._breakdownComboBox.Size = new System.Drawing.Size(160, 21);
            this._breakdownComboBox.SelectedIndexChanged += new System.EventHandler(this._breakdownComboBox_SelectedIndexChanged);
            // 
            // _chartTypeComboBox
            // 
            this._chartTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._chartTypeComboBox.Name = "_chartTypeComboBox";
            this._chartTypeComboBox.Size = new System.Drawing.Size(160, 21);
            this._chartTypeComboBox.SelectedIndexChanged += new System.EventHandler(this._chartTypeComboBox_SelectedIndexChanged);
            // 
            // _startDateTimePicker
            // 
            this._startDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this._startDateTimePicker.Name = "_startDateTimePicker";
            this._startDateTimePicker.Size = new System.Drawing.Size(110, 20);
            this._startDateTimePicker.ValueChanged += new System.EventHandler(this._dateTimePicker_ValueChanged);
            // 
            // _endDateTimePicker
            // 
            this._endDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this._endDateTimePicker.Name = "_endDateTimePicker";
            this._endDateTimePicker.Size = new System.Drawing.Size(110, 20);
            this._endDateTimePicker.ValueChanged += new System.EventHandler(this._dateTimePicker_ValueChanged);
            // 
            // _titleTextBox
            // 
            this._titleTextBox.Name = "_titleTextBox";
            this._titleTextBox.Size = new System.Drawing.Size(220, 20);
            this._titleTextBox.TextChanged += new System.EventHandler(this._titleTextBox_TextChanged);
            // 
            // _seriesColorButton
            // 
            this._seriesColorButton.Name = "_seriesColorButton";
            this._seriesColorButton.Text = "Color...";
            this._seriesColorButton.Click += new System.EventHandler(this._seriesColorButton_Click);
            // 
            // _enable3dCheckBox
            // 
            this._enable3dCheckBox.AutoSize = true;
            this._enable3dCheckBox.Name = "_enable3dCheckBox";
            this._enable3dCheckBox.Text = "3D";
            this._enable3dCheckBox.CheckedChanged += new System.EventHandler(this._enable3dCheckBox_CheckedChanged);
            // 
            // _showLabelsCheckBox
            // 
            this._showLabelsCheckBox.AutoSize = true;
            this._showLabelsCheckBox.Name = "_showLabelsCheckBox";
            this._showLabelsCheckBox.Text = "Show Values";
            this._showLabelsCheckBox.CheckedChanged += new System.EventHandler(this._showLabelsCheckBox_CheckedChanged);
            // 
            // _chartContextMenuStrip
            // 
            this._chartContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._viewFormsToolStripMenuItem });
            this._chartContextMenuStrip.Name = "_chartContextMenuStrip";
            // 
            // _openFileDialog
            // 
            this._openFileDialog.Filter = "Firebird Database (*.gdb)|*.gdb|All Files (*.*)|*.*";
            this._openFileDialog.Title = "Open Database";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1226, 684);
            this.Controls.Add(this._mainSplitContainer);
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._menuStrip);
            this.MainMenuStrip = this._menuStrip;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Statistics";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this._menuStrip.ResumeLayout(false);
            this._menuStrip.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._mainSplitContainer.ResumeLayout(false);
            this._leftSplitContainer.ResumeLayout(false);
            this._rightSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip _menuStrip;
        private System.Windows.Forms.ToolStripMenuItem _fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _removeSelectedDatabasesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _removeAllDatabasesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _exportCsvToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _printChartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _copyChartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _formsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _formQueriesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _viewAllFormsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _viewFormsToolStripMenuItem;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _openDatabaseToolStripButton;
        private System.Windows.Forms.ToolStripButton _removeAllDatabasesToolStripButton;
        private System.Windows.Forms.ToolStripButton _formQueriesToolStripButton;
        private System.Windows.Forms.SplitContainer _mainSplitContainer;
        private System.Windows.Forms.SplitContainer _leftSplitContainer;
        private System.Windows.Forms.SplitContainer _rightSplitContainer;
        private System.Windows.Forms.TreeView _databaseTreeView;
        private SIL.FieldWorks.Common.Controls.TriStateTreeView _eventTreeView;
        private System.Windows.Forms.FlowLayoutPanel _eventButtonsPanel;
        private System.Windows.Forms.Button _selectAllButton;
        private System.Windows.Forms.Button _deselectAllButton;
        private System.Windows.Forms.Button _selectFormsOnlyButton;
        private System.Windows.Forms.Button _removeSelectedDatabasesButton;
        private System.Windows.Forms.Button _seriesColorButton;
        private System.Windows.Forms.Panel _chartPanel;
        private System.Windows.Forms.FlowLayoutPanel _chartSettingsPanel;
        private System.Windows.Forms.ComboBox _displayComboBox;
        private System.Windows.Forms.ComboBox _breakdownComboBox;
        private System.Windows.Forms.ComboBox _chartTypeComboBox;
        private System.Windows.Forms.DateTimePicker _startDateTimePicker;
        private System.Windows.Forms.DateTimePicker _endDateTimePicker;
        private System.Windows.Forms.TextBox _titleTextBox;
        private System.Windows.Forms.CheckBox _enable3dCheckBox;
        private System.Windows.Forms.CheckBox _showLabelsCheckBox;
        private System.Windows.Forms.ContextMenuStrip _chartContextMenuStrip;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.ColorDialog _colorDialog;
    }
}
