/*
 * Lists each table of a DataSet by name in a drop-down and binds a read-only grid to whichever
 * table is picked; only a change of selection changes the grid.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace WelbeVan
{
    /// <summary>
    /// Shows the tables of a DataSet in a DataGridView, one table at a time, chosen by name.
    /// </summary>
    internal class DatabaseViewerForm : Form
    {
        private readonly DataSet _dataSet;
        private ComboBox _tableComboBox;
        private DataGridView _tableDataGridView;

        public DatabaseViewerForm(DataSet dataSet)
        {
            InitializeComponent();
            _dataSet = dataSet;

            foreach (DataTable table in _dataSet.Tables)
            {
                _tableComboBox.Items.Add(table.TableName);
            }

            // Selecting index 0 raises SelectedIndexChanged, which reads _dataSet, so the first
            // table shows at once; an empty DataSet leaves the grid unbound.
            if (_tableComboBox.Items.Count > 0)
            {
                _tableComboBox.SelectedIndex = 0;
            }
        }

        private void _tableComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _tableDataGridView.DataSource = _dataSet.Tables[(string)_tableComboBox.SelectedItem];
        }

        private void InitializeComponent()
        {
            this._tableComboBox = new System.Windows.Forms.ComboBox();
            this._tableDataGridView = new System.Windows.Forms.DataGridView();
            this.SuspendLayout();
            // 
            // _tableComboBox
            // 
            this._tableComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._tableComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._tableComboBox.Name = "_tableComboBox";
            this._tableComboBox.SelectedIndexChanged += new System.EventHandler(this._tableComboBox_SelectedIndexChanged);
            // 
            // _tableDataGridView
            // 
            this._tableDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableDataGridView.Name = "_tableDataGridView";
            this._tableDataGridView.ReadOnly = true;
            // 
            // DatabaseViewerForm
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this._tableDataGridView);
            this.Controls.Add(this._tableComboBox);
            this.Name = "DatabaseViewerForm";
            this.Text = "Database Tables";
            this.ResumeLayout(false);
        }
    }
}
