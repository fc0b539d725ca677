namespace WelbeVan
{
    partial class ThreadProgressForm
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

        private void InitializeComponent()
        {
            this._cancelButton = new System.Windows.Forms.Button();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._statusLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _statusTitleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _statusTitleLabel
            // 
            _statusTitleLabel.AutoSize = true;
            _statusTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _statusTitleLabel.Location = new System.Drawing.Point(12, 50);
            _statusTitleLabel.Name = "_statusTitleLabel";
            _statusTitleLabel.Size = new System.Drawing.Size(59, 16);
            _statusTitleLabel.TabIndex = 2;
            _statusTitleLabel.Text = "Status: ";
            // 
            // _cancelButton
            // 
            this._cancelButton.Location = new System.Drawing.Point(602, 47);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 0;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _progressBar
            // 
            this._progressBar.Location = new System.Drawing.Point(13, 13);
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(664, 23);
            this._progressBar.TabIndex = 1;
            // 
            // _statusLabel
            // 
            this._statusLabel.AutoSize = true;
            this._statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._statusLabel.Location = new System.Drawing.Point(77, 50);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(127, 16);
            this._statusLabel.TabIndex = 3;
            this._statusLabel.Text = "Loading database...";
            // 
            // ThreadProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(689, 82);
            this.ControlBox = false;
            this.Controls.Add(this._statusLabel);
            this.Controls.Add(_statusTitleLabel);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ThreadProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Loading Database - Please Wait...";
            this.Load += new System.EventHandler(this.ThreadProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.ProgressBar _progressBar;
        private System.Windows.Forms.Label _statusLabel;
    }
}
