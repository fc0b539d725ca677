namespace WelbeVan
{
    partial class FormQueryForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormQueryForm));
            this._formListBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._fieldListBox = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this._operatorListBox = new System.Windows.Forms.ListBox();
            this.label4 = new System.Windows.Forms.Label();
            this._valueListBox = new System.Windows.Forms.ListBox();
            this._queryTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._insertFieldButton = new System.Windows.Forms.Button();
            this._insertOperatorButton = new System.Windows.Forms.Button();
            this._insertValueButton = new System.Windows.Forms.Button();
            this._insertQueryButton = new System.Windows.Forms.Button();
            this._queryToolStrip = new System.Windows.Forms.ToolStrip();
            this._loadQueryToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._saveQueryToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._clearQueryToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._undoQueryToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._andButton = new System.Windows.Forms.Button();
            this._orButton = new System.Windows.Forms.Button();
            this._leftParenthesisButton = new System.Windows.Forms.Button();
            this._rightParenthesisButton = new System.Windows.Forms.Button();
            this._queryToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _formListBox
            // 
            this._formListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this._formListBox.FormattingEnabled = true;
            this._formListBox.HorizontalScrollbar = true;
            this._formListBox.Location = new System.Drawing.Point(12, 68);
            this._formListBox.Name = "_formListBox";
            this._formListBox.Size = new System.Drawing.Size(158, 316);
            this._formListBox.Sorted = true;
            this._formListBox.TabIndex = 0;
            this._formListBox.SelectedIndexChanged += new System.EventHandler(this._formListBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Form:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(173, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Field:";
            // 
            // _fieldListBox
            // 
            this._fieldListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this._fieldListBox.FormattingEnabled = true;
            this._fieldListBox.HorizontalScrollbar = true;
            this._fieldListBox.Location = new System.Drawing.Point(176, 68);
            this._fieldListBox.Name = "_fieldListBox";
            this._fieldListBox.Size = new System.Drawing.Size(158, 316);
            this._fieldListBox.Sorted = true;
            this._fieldListBox.TabIndex = 2;
            this._fieldListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._fieldListBox_MouseDoubleClick);
            this._fieldListBox.SelectedIndexChanged += new System.EventHandler(this._fieldListBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(337, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Operator:";
            // 
            // _operatorListBox
            // 
            this._operatorListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this._operatorListBox.FormattingEnabled = true;
            this._operatorListBox.HorizontalScrollbar = true;
            this._operatorListBox.Location = new System.Drawing.Point(340, 68);
            this._operatorListBox.Name = "_operatorListBox";
            this._operatorListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this._operatorListBox.Size = new System.Drawing.Size(80, 316);
            this._operatorListBox.TabIndex = 4;
            this._operatorListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._operatorListBox_MouseDoubleClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(423, 46);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(37, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Value:";
            // 
            // _valueListBox
            // 
            this._valueListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this._valueListBox.FormattingEnabled = true;
            this._valueListBox.HorizontalScrollbar = true;
            this._valueListBox.Location = new System.Drawing.Point(426, 68);
            this._valueListBox.Name = "_valueListBox";
            this._valueListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this._valueListBox.Size = new System.Drawing.Size(158, 316);
            this._valueListBox.Sorted = true;
            this._valueListBox.TabIndex = 6;
            this._valueListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._valueListBox_MouseDoubleClick);
            // 
            // _queryTextBox
            // 
            this._queryTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._queryTextBox.Location = new System.Drawing.Point(636, 68);
            this._queryTextBox.Multiline = true;
            this._queryTextBox.Name = "_queryTextBox";
            this._queryTextBox.Size = new System.Drawing.Size(340, 316);
            this._queryTextBox.TabIndex = 8;
            this._queryTextBox.TextChanged += new System.EventHandler(this._queryTextBox_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(622, 46);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Query:";
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(820, 390);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 10;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.Location = new System.Drawing.Point(901, 390);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 11;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _insertFieldButton
            // 
            this._insertFieldButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._insertFieldButton.AutoSize = true;
            this._insertFieldButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._insertFieldButton.Location = new System.Drawing.Point(244, 390);
            this._insertFieldButton.Name = "_insertFieldButton";
            this._insertFieldButton.Size = new System.Drawing.Size(23, 23);
            this._insertFieldButton.TabIndex = 15;
            this._insertFieldButton.Text = ">";
            this._toolTip.SetToolTip(this._insertFieldButton, "Insert Selected Field Into Query");
            this._insertFieldButton.UseVisualStyleBackColor = true;
            this._insertFieldButton.Click += new System.EventHandler(this._insertFieldButton_Click);
            // 
            // _insertOperatorButton
            // 
            this._insertOperatorButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._insertOperatorButton.AutoSize = true;
            this._insertOperatorButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._insertOperatorButton.Location = new System.Drawing.Point(369, 390);
            this._insertOperatorButton.Name = "_insertOperatorButton";
            this._insertOperatorButton.Size = new System.Drawing.Size(23, 23);
            this._insertOperatorButton.TabIndex = 16;
            this._insertOperatorButton.Text = ">";
            this._toolTip.SetToolTip(this._insertOperatorButton, "Insert Selected Operator Into Query");
            this._insertOperatorButton.UseVisualStyleBackColor = true;
            this._insertOperatorButton.Click += new System.EventHandler(this._insertOperatorButton_Click);
            // 
            // _insertValueButton
            // 
            this._insertValueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._insertValueButton.AutoSize = true;
            this._insertValueButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._insertValueButton.Location = new System.Drawing.Point(494, 390);
            this._insertValueButton.Name = "_insertValueButton";
            this._insertValueButton.Size = new System.Drawing.Size(23, 23);
            this._insertValueButton.TabIndex = 17;
            this._insertValueButton.Text = ">";
            this._toolTip.SetToolTip(this._insertValueButton, "Insert Selected Value(s) Into Query");
            this._insertValueButton.UseVisualStyleBackColor = true;
            this._insertValueButton.Click += new System.EventHandler(this._insertValueButton_Click);
            // 
            // _insertQueryButton
            // 
            this._insertQueryButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._insertQueryButton.Location = new System.Drawing.Point(590, 158);
            this._insertQueryButton.Name = "_insertQueryButton";
            this._insertQueryButton.Size = new System.Drawing.Size(40, 23);
            this._insertQueryButton.TabIndex = 18;
            this._insertQueryButton.Text = ">>";
            this._toolTip.SetToolTip(this._insertQueryButton, "Generate Query Based On Selected Items");
            this._insertQueryButton.UseVisualStyleBackColor = true;
            this._insertQueryButton.Click += new System.EventHandler(this._insertQueryButton_Click);
            // 
            // _queryToolStrip
            // 
            this._queryToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._loadQueryToolStripButton,
            this._saveQueryToolStripButton,
            this.toolStripSeparator1,
            this._clearQueryToolStripButton,
            this.toolStripSeparator2,
            this._undoQueryToolStripButton});
            this._queryToolStrip.Location = new System.Drawing.Point(0, 0);
            this._queryToolStrip.Name = "_queryToolStrip";
            this._queryToolStrip.Size = new System.Drawing.Size(988, 39);
            this._queryToolStrip.TabIndex = 20;
            this._queryToolStrip.Text = "toolStrip1";
            // 
            // _loadQueryToolStripButton
            // 
            this._loadQueryToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._loadQueryToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("_loadQueryToolStripButton.Image")));
            this._loadQueryToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._loadQueryToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._loadQueryToolStripButton.Name = "_loadQueryToolStripButton";
            this._loadQueryToolStripButton.Size = new System.Drawing.Size(36, 36);
            this._loadQueryToolStripButton.Text = "Load Query";
            this._loadQueryToolStripButton.Click += new System.EventHandler(this._loadQueryToolStripButton_Click);
            // 
            // _saveQueryToolStripButton
            // 
            this._saveQueryToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._saveQueryToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("_saveQueryToolStripButton.Image")));
            this._saveQueryToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._saveQueryToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._saveQueryToolStripButton.Name = "_saveQueryToolStripButton";
            this._saveQueryToolStripButton.Size = new System.Drawing.Size(36, 36);
            this._saveQueryToolStripButton.Text = "Save Query";
            this._saveQueryToolStripButton.Click += new System.EventHandler(this._saveQueryToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
            // 
            // _clearQueryToolStripButton
            // 
            this._clearQueryToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._clearQueryToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("_clearQueryToolStripButton.Image")));
            this._clearQueryToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._clearQueryToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._clearQueryToolStripButton.Name = "_clearQueryToolStripButton";
            this._clearQueryToolStripButton.Size = new System.Drawing.Size(36, 36);
            this._clearQueryToolStripButton.Text = "Clear Query";
            this._clearQueryToolStripButton.Click += new System.EventHandler(this._clearQueryToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
            // 
            // _undoQueryToolStripButton
            // 
            this._undoQueryToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._undoQueryToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("_undoQueryToolStripButton.Image")));
            this._undoQueryToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._undoQueryToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._undoQueryToolStripButton.Name = "_undoQueryToolStripButton";
            this._undoQueryToolStripButton.Size = new System.Drawing.Size(36, 36);
            this._undoQueryToolStripButton.Text = "Undo Query";
            this._undoQueryToolStripButton.Click += new System.EventHandler(this._undoQueryToolStripButton_Click);
            // 
            // _andButton
            // 
            this._andButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._andButton.Location = new System.Drawing.Point(590, 187);
            this._andButton.Name = "_andButton";
            this._andButton.Size = new System.Drawing.Size(40, 23);
            this._andButton.TabIndex = 21;
            this._andButton.Text = "AND";
            this._toolTip.SetToolTip(this._andButton, "Generate Query Based On Selected Items");
            this._andButton.UseVisualStyleBackColor = true;
            this._andButton.Click += new System.EventHandler(this._andButton_Click);
            // 
            // _orButton
            // 
            this._orButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._orButton.Location = new System.Drawing.Point(590, 216);
            this._orButton.Name = "_orButton";
            this._orButton.Size = new System.Drawing.Size(40, 23);
            this._orButton.TabIndex = 22;
            this._orButton.Text = "OR";
            this._toolTip.SetToolTip(this._orButton, "Generate Query Based On Selected Items");
            this._orButton.UseVisualStyleBackColor = true;
            this._orButton.Click += new System.EventHandler(this._orButton_Click);
            // 
            // _leftParenthesisButton
            // 
            this._leftParenthesisButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._leftParenthesisButton.Location = new System.Drawing.Point(590, 245);
            this._leftParenthesisButton.Name = "_leftParenthesisButton";
            this._leftParenthesisButton.Size = new System.Drawing.Size(40, 23);
            this._leftParenthesisButton.TabIndex = 23;
            this._leftParenthesisButton.Text = "(";
            this._toolTip.SetToolTip(this._leftParenthesisButton, "Generate Query Based On Selected Items");
            this._leftParenthesisButton.UseVisualStyleBackColor = true;
            this._leftParenthesisButton.Click += new System.EventHandler(this._leftParenthesisButton_Click);
            // 
            // _rightParenthesisButton
            // 
            this._rightParenthesisButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._rightParenthesisButton.Location = new System.Drawing.Point(590, 274);
            this._rightParenthesisButton.Name = "_rightParenthesisButton";
            this._rightParenthesisButton.Size = new System.Drawing.Size(40, 23);
            this._rightParenthesisButton.TabIndex = 24;
            this._rightParenthesisButton.Text = ")";
            this._toolTip.SetToolTip(this._rightParenthesisButton, "Generate Query Based On Selected Items");
            this._rightParenthesisButton.UseVisualStyleBackColor = true;
            this._rightParenthesisButton.Click += new System.EventHandler(this._rightParenthesisButton_Click);
            // 
            // FormQueryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(988, 425);
            this.Controls.Add(this._rightParenthesisButton);
            this.Controls.Add(this._leftParenthesisButton);
            this.Controls.Add(this._orButton);
            this.Controls.Add(this._andButton);
            this.Controls.Add(this._queryToolStrip);
            this.Controls.Add(this._insertQueryButton);
            this.Controls.Add(this._insertValueButton);
            this.Controls.Add(this._insertOperatorButton);
            this.Controls.Add(this._insertFieldButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._queryTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._valueListBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._operatorListBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._fieldListBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._formListBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormQueryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form Query";
            this._queryToolStrip.ResumeLayout(false);
            this._queryToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListBox _formListBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox _fieldListBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox _operatorListBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox _valueListBox;
        private System.Windows.Forms.TextBox _queryTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _insertFieldButton;
        private System.Windows.Forms.Button _insertOperatorButton;
        private System.Windows.Forms.Button _insertValueButton;
        private System.Windows.Forms.Button _insertQueryButton;
        private System.Windows.Forms.ToolStrip _queryToolStrip;
        private System.Windows.Forms.ToolStripButton _loadQueryToolStripButton;
        private System.Windows.Forms.ToolStripButton _saveQueryToolStripButton;
        private System.Windows.Forms.ToolStripButton _undoQueryToolStripButton;
        private System.Windows.Forms.ToolStripButton _clearQueryToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.SaveFileDialog _saveFileDialog;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Button _andButton;
        private System.Windows.Forms.Button _orButton;
        private System.Windows.Forms.Button _leftParenthesisButton;
        private System.Windows.Forms.Button _rightParenthesisButton;
    }
}
