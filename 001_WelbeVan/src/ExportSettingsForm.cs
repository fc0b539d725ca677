using System;
using System.Windows.Forms;

namespace WelbeVan
{
    public partial class ExportSettingsForm : Form
    {
        public string _csvPath = "";//CSV export file path
        public bool _exportChartData;//If true, export chart data.  If false, export event data.

        public ExportSettingsForm()
        {
            InitializeComponent();
            // Chart data is the preselected choice, so event data is exported only when the user
            // picks it.
            _exportChartDataRadioButton.Checked = true;
        }

        //Browse button was clicked, allow user to select csv export settings file path
        private void _browseButton_Click(object sender, EventArgs e)
        {
            _saveFileDialog.Filter = @"CSV (Comma Separated Value) File (*.csv)|*.csv";

            if (_saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                _pathTextBox.Text = _saveFileDialog.FileName;
            }
        }

        //Ok button clicked
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Only an empty box is rejected. Any other path problem shows up later, when the file
            // is written.
            if (_pathTextBox.Text == "")
            {
                MessageBox.Show("Select csv file path.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The public fields are set only on OK. After Cancel they keep their initial values.
            _csvPath = _pathTextBox.Text;
            _exportChartData = _exportChartDataRadioButton.Checked;

            DialogResult = DialogResult.OK;
            Close();
        }

        //Cancel button clicked
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
