namespace WelbeVan
{
    partial class ExportSettingsForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox _pathTextBox;
        private System.Windows.Forms.Button _browseButton;
        private System.Windows.Forms.RadioButton _exportChartDataRadioButton;
        private System.Windows.Forms.RadioButton _exportEventDataRadioButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.SaveFileDialog _saveFileDialog;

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
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportSettingsForm));
            this._pathTextBox = new System.Windows.Forms.TextBox();
            this._browseButton = new System.Windows.Forms.Button();
            this._exportChartDataRadioButton = new System.Windows.Forms.RadioButton();
            this._exportEventDataRadioButton = new System.Windows.Forms.RadioButton();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(13, 17);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(32, 13);
            label1.TabIndex = 1;
            label1.Text = "Path:";
            // 
            // _pathTextBox
            // 
            this._pathTextBox.Location = new System.Drawing.Point(51, 14);
            this._pathTextBox.Name = "_pathTextBox";
            this._pathTextBox.Size = new System.Drawing.Size(340, 20);
            this._pathTextBox.TabIndex = 0;
            // 
            // _browseButton
            // 
            this._browseButton.Location = new System.Drawing.Point(397, 12);
            this._browseButton.Name = "_browseButton";
            this._browseButton.Size = new System.Drawing.Size(75, 23);
            this._browseButton.TabIndex = 2;
            this._browseButton.Text = "Browse...";
            this._browseButton.UseVisualStyleBackColor = true;
            this._browseButton.Click += new System.EventHandler(this._browseButton_Click);
            // 
            // _exportChartDataRadioButton
            // 
            this._exportChartDataRadioButton.AutoSize = true;
            this._exportChartDataRadioButton.Location = new System.Drawing.Point(16, 40);
            this._exportChartDataRadioButton.Name = "_exportChartDataRadioButton";
            this._exportChartDataRadioButton.Size = new System.Drawing.Size(128, 17);
            this._exportChartDataRadioButton.TabIndex = 3;
            this._exportChartDataRadioButton.TabStop = true;
            this._exportChartDataRadioButton.Text = "Export only chart data";
            this._exportChartDataRadioButton.UseVisualStyleBackColor = true;
            // 
            // _exportEventDataRadioButton
            // 
            this._exportEventDataRadioButton.AutoSize = true;
            this._exportEventDataRadioButton.Location = new System.Drawing.Point(16, 63);
            this._exportEventDataRadioButton.Name = "_exportEventDataRadioButton";
            this._exportEventDataRadioButton.Size = new System.Drawing.Size(149, 17);
            this._exportEventDataRadioButton.TabIndex = 4;
            this._exportEventDataRadioButton.TabStop = true;
            this._exportEventDataRadioButton.Text = "Export detailed event data";
            this._exportEventDataRadioButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.Location = new System.Drawing.Point(148, 95);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 5;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Location = new System.Drawing.Point(262, 95);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 6;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // ExportSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(484, 130);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._exportEventDataRadioButton);
            this.Controls.Add(this._exportChartDataRadioButton);
            this.Controls.Add(this._browseButton);
            this.Controls.Add(label1);
            this.Controls.Add(this._pathTextBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExportSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
