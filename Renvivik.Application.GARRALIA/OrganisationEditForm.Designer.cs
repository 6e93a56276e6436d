namespace Renvivik.Application.GARRALIA
{
    partial class OrganisationEditForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrganisationEditForm));
            this.BackupPathRequiredLabel = new MetroFramework.Controls.MetroLabel();
            this.BackupPathTextbox = new MetroFramework.Controls.MetroTextBox();
            this.BackupPathLabel = new MetroFramework.Controls.MetroLabel();
            this.FormSaveButton = new System.Windows.Forms.Button();
            this.FormCancelButton = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.WorkingPathRequiredLabel = new MetroFramework.Controls.MetroLabel();
            this.WorkingPathTextbox = new MetroFramework.Controls.MetroTextBox();
            this.WorkingPathLabel = new MetroFramework.Controls.MetroLabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // BackupPathRequiredLabel
            // 
            this.BackupPathRequiredLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BackupPathRequiredLabel.AutoSize = true;
            this.BackupPathRequiredLabel.CustomForeColor = true;
            this.BackupPathRequiredLabel.ForeColor = System.Drawing.Color.Red;
            this.BackupPathRequiredLabel.Location = new System.Drawing.Point(380, 65);
            this.BackupPathRequiredLabel.Name = "BackupPathRequiredLabel";
            this.BackupPathRequiredLabel.Size = new System.Drawing.Size(15, 19);
            this.BackupPathRequiredLabel.TabIndex = 26;
            this.BackupPathRequiredLabel.Text = "*";
            this.BackupPathRequiredLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BackupPathTextbox
            // 
            this.BackupPathTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BackupPathTextbox.Location = new System.Drawing.Point(137, 63);
            this.BackupPathTextbox.Name = "BackupPathTextbox";
            this.BackupPathTextbox.Size = new System.Drawing.Size(237, 23);
            this.BackupPathTextbox.TabIndex = 19;
            this.BackupPathTextbox.Validating += new System.ComponentModel.CancelEventHandler(this.BackupPathTextbox_Validating);
            // 
            // BackupPathLabel
            // 
            this.BackupPathLabel.AutoSize = true;
            this.BackupPathLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.BackupPathLabel.Location = new System.Drawing.Point(22, 65);
            this.BackupPathLabel.Name = "BackupPathLabel";
            this.BackupPathLabel.Size = new System.Drawing.Size(96, 19);
            this.BackupPathLabel.TabIndex = 25;
            this.BackupPathLabel.Text = "Backup path:";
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
            // WorkingPathRequiredLabel
            // 
            this.WorkingPathRequiredLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.WorkingPathRequiredLabel.AutoSize = true;
            this.WorkingPathRequiredLabel.CustomForeColor = true;
            this.WorkingPathRequiredLabel.ForeColor = System.Drawing.Color.Red;
            this.WorkingPathRequiredLabel.Location = new System.Drawing.Point(380, 94);
            this.WorkingPathRequiredLabel.Name = "WorkingPathRequiredLabel";
            this.WorkingPathRequiredLabel.Size = new System.Drawing.Size(15, 19);
            this.WorkingPathRequiredLabel.TabIndex = 29;
            this.WorkingPathRequiredLabel.Text = "*";
            this.WorkingPathRequiredLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WorkingPathTextbox
            // 
            this.WorkingPathTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WorkingPathTextbox.Location = new System.Drawing.Point(137, 92);
            this.WorkingPathTextbox.Name = "WorkingPathTextbox";
            this.WorkingPathTextbox.Size = new System.Drawing.Size(237, 23);
            this.WorkingPathTextbox.TabIndex = 27;
            this.WorkingPathTextbox.Validating += new System.ComponentModel.CancelEventHandler(this.WorkingPathTextbox_Validating);
            // 
            // WorkingPathLabel
            // 
            this.WorkingPathLabel.AutoSize = true;
            this.WorkingPathLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.WorkingPathLabel.Location = new System.Drawing.Point(22, 94);
            this.WorkingPathLabel.Name = "WorkingPathLabel";
            this.WorkingPathLabel.Size = new System.Drawing.Size(105, 19);
            this.WorkingPathLabel.TabIndex = 28;
            this.WorkingPathLabel.Text = "Working path:";
            // 
            // OrganisationEditForm
            // 
            this.AcceptButton = this.FormSaveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            this.CancelButton = this.FormCancelButton;
            this.ClientSize = new System.Drawing.Size(440, 280);
            this.Controls.Add(this.WorkingPathRequiredLabel);
            this.Controls.Add(this.WorkingPathTextbox);
            this.Controls.Add(this.WorkingPathLabel);
            this.Controls.Add(this.BackupPathRequiredLabel);
            this.Controls.Add(this.BackupPathTextbox);
            this.Controls.Add(this.BackupPathLabel);
            this.Controls.Add(this.FormSaveButton);
            this.Controls.Add(this.FormCancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "OrganisationEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit organisation";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OrganisationEditForm_FormClosing);
            this.Load += new System.EventHandler(this.OrganisationEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MetroFramework.Controls.MetroLabel BackupPathRequiredLabel;
        private MetroFramework.Controls.MetroTextBox BackupPathTextbox;
        private MetroFramework.Controls.MetroLabel BackupPathLabel;
        private System.Windows.Forms.Button FormSaveButton;
        private System.Windows.Forms.Button FormCancelButton;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private MetroFramework.Controls.MetroLabel WorkingPathRequiredLabel;
        private MetroFramework.Controls.MetroTextBox WorkingPathTextbox;
        private MetroFramework.Controls.MetroLabel WorkingPathLabel;
    }
}
