namespace Renvivik.Application.GARRALIA
{
    partial class ProductAddEditForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductAddEditForm));
            this.WarningText = new MetroFramework.Controls.MetroTextBox();
            this.ProductNamesComboBox = new MetroFramework.Controls.MetroComboBox();
            this.NameRequiredLabel = new MetroFramework.Controls.MetroLabel();
            this.NameLabel = new MetroFramework.Controls.MetroLabel();
            this.FormSaveButton = new System.Windows.Forms.Button();
            this.FormCancelButton = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.BackupCheckBox = new MetroFramework.Controls.MetroCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // WarningText
            // 
            this.WarningText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WarningText.BackColor = System.Drawing.Color.White;
            this.WarningText.CausesValidation = false;
            this.WarningText.CustomBackground = true;
            this.WarningText.CustomForeColor = true;
            this.WarningText.ForeColor = System.Drawing.Color.Red;
            this.WarningText.Location = new System.Drawing.Point(137, 135);
            this.WarningText.Multiline = true;
            this.WarningText.Name = "WarningText";
            this.WarningText.ReadOnly = true;
            this.WarningText.Size = new System.Drawing.Size(237, 54);
            this.WarningText.TabIndex = 28;
            this.WarningText.TabStop = false;
            this.WarningText.Text = "Changing a product will delete all product parameters";
            // 
            // ProductNamesComboBox
            // 
            this.ProductNamesComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.ProductNamesComboBox.FormattingEnabled = true;
            this.ProductNamesComboBox.ItemHeight = 23;
            this.ProductNamesComboBox.Location = new System.Drawing.Point(137, 60);
            this.ProductNamesComboBox.Name = "ProductNamesComboBox";
            this.ProductNamesComboBox.Size = new System.Drawing.Size(237, 29);
            this.ProductNamesComboBox.TabIndex = 20;
            // 
            // NameRequiredLabel
            // 
            this.NameRequiredLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.NameRequiredLabel.AutoSize = true;
            this.NameRequiredLabel.CustomForeColor = true;
            this.NameRequiredLabel.ForeColor = System.Drawing.Color.Red;
            this.NameRequiredLabel.Location = new System.Drawing.Point(380, 65);
            this.NameRequiredLabel.Name = "NameRequiredLabel";
            this.NameRequiredLabel.Size = new System.Drawing.Size(15, 19);
            this.NameRequiredLabel.TabIndex = 26;
            this.NameRequiredLabel.Text = "*";
            this.NameRequiredLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.NameLabel.Location = new System.Drawing.Point(22, 65);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(53, 19);
            this.NameLabel.TabIndex = 25;
            this.NameLabel.Text = "Name:";
            // 
            // FormSaveButton
            // 
            this.FormSaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FormSaveButton.BackColor = System.Drawing.Color.Green;
            this.FormSaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormSaveButton.Location = new System.Drawing.Point(299, 217);
            this.FormSaveButton.Name = "FormSaveButton";
            this.FormSaveButton.Size = new System.Drawing.Size(75, 28);
            this.FormSaveButton.TabIndex = 23;
            this.FormSaveButton.Text = "&Save";
            this.FormSaveButton.UseVisualStyleBackColor = false; 
            this.FormSaveButton.Click += new System.EventHandler(this.FormSaveButton_Click);
            // 
            // FormCancelButton
            // 
            this.FormCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FormCancelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.FormCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FormCancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormCancelButton.Location = new System.Drawing.Point(137, 217);
            this.FormCancelButton.Name = "FormCancelButton";
            this.FormCancelButton.Size = new System.Drawing.Size(75, 28);
            this.FormCancelButton.TabIndex = 24;
            this.FormCancelButton.Text = "C&ancel";
            this.FormCancelButton.UseVisualStyleBackColor = false;
            this.FormCancelButton.Click += new System.EventHandler(this.FormCancelButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // BackupCheckBox
            // 
            this.BackupCheckBox.AutoSize = true;
            this.BackupCheckBox.Location = new System.Drawing.Point(137, 96);
            this.BackupCheckBox.Name = "BackupCheckBox";
            this.BackupCheckBox.Size = new System.Drawing.Size(62, 15);
            this.BackupCheckBox.TabIndex = 29;
            this.BackupCheckBox.Text = "Backup";
            this.BackupCheckBox.UseVisualStyleBackColor = true; 
            // 
            // ProductAddEditForm
            // 
            this.AcceptButton = this.FormSaveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            this.CancelButton = this.FormCancelButton;
            this.ClientSize = new System.Drawing.Size(440, 280);
            this.Controls.Add(this.BackupCheckBox);
            this.Controls.Add(this.WarningText);
            this.Controls.Add(this.ProductNamesComboBox);
            this.Controls.Add(this.NameRequiredLabel);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.FormSaveButton);
            this.Controls.Add(this.FormCancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProductAddEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit product";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProductAddEditForm_FormClosing);
            this.Load += new System.EventHandler(this.ProductAddEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion    
        private MetroFramework.Controls.MetroTextBox WarningText;
        private MetroFramework.Controls.MetroComboBox ProductNamesComboBox;
        private MetroFramework.Controls.MetroLabel NameRequiredLabel;
        private MetroFramework.Controls.MetroLabel NameLabel;
        private System.Windows.Forms.Button FormSaveButton;
        private System.Windows.Forms.Button FormCancelButton;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private MetroFramework.Controls.MetroCheckBox BackupCheckBox;
    }
}
