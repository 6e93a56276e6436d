namespace Renvivik.Application.GARRALIA
{
    partial class EnvironmentAddEditForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvironmentAddEditForm));
            this.FormSaveButton = new System.Windows.Forms.Button();
            this.FormCancelButton = new System.Windows.Forms.Button();
            this.NameTextbox = new MetroFramework.Controls.MetroTextBox();
            this.NameLabel = new MetroFramework.Controls.MetroLabel();
            this.NameRequiredLabel = new MetroFramework.Controls.MetroLabel();
            this.ReleaseGroupComboBox = new MetroFramework.Controls.MetroComboBox();
            this.ReleaseGroupLabel = new MetroFramework.Controls.MetroLabel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.AutoCheckCheckbox = new MetroFramework.Controls.MetroCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // FormSaveButton
            // 
            this.FormSaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FormSaveButton.BackColor = System.Drawing.Color.Green;
            this.FormSaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormSaveButton.Location = new System.Drawing.Point(299, 217);
            this.FormSaveButton.Name = "FormSaveButton";
            this.FormSaveButton.Size = new System.Drawing.Size(75, 28);
            this.FormSaveButton.TabIndex = 4;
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
            this.FormCancelButton.TabIndex = 5;
            this.FormCancelButton.Text = "C&ancel";
            this.FormCancelButton.UseVisualStyleBackColor = false;
            this.FormCancelButton.Click += new System.EventHandler(this.FormCancelButton_Click);
            // 
            // NameTextbox
            // 
            this.NameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.NameTextbox.Location = new System.Drawing.Point(137, 63);
            this.NameTextbox.Name = "NameTextbox";
            this.NameTextbox.Size = new System.Drawing.Size(237, 23);
            this.NameTextbox.TabIndex = 0;
            this.NameTextbox.Validating += new System.ComponentModel.CancelEventHandler(this.NameTextbox_Validating);
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.NameLabel.Location = new System.Drawing.Point(22, 65);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(53, 19);
            this.NameLabel.TabIndex = 12;
            this.NameLabel.Text = "Name:";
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
            this.NameRequiredLabel.TabIndex = 13;
            this.NameRequiredLabel.Text = "*";
            this.NameRequiredLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ReleaseGroupComboBox
            // 
            this.ReleaseGroupComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ReleaseGroupComboBox.FormattingEnabled = true;
            this.ReleaseGroupComboBox.ItemHeight = 23;
            this.ReleaseGroupComboBox.Location = new System.Drawing.Point(137, 92);
            this.ReleaseGroupComboBox.Name = "ReleaseGroupComboBox";
            this.ReleaseGroupComboBox.Size = new System.Drawing.Size(237, 29);
            this.ReleaseGroupComboBox.TabIndex = 1;
            // 
            // ReleaseGroupLabel
            // 
            this.ReleaseGroupLabel.AutoSize = true;
            this.ReleaseGroupLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.ReleaseGroupLabel.Location = new System.Drawing.Point(22, 92);
            this.ReleaseGroupLabel.Name = "ReleaseGroupLabel";
            this.ReleaseGroupLabel.Size = new System.Drawing.Size(109, 19);
            this.ReleaseGroupLabel.TabIndex = 14;
            this.ReleaseGroupLabel.Text = "Release group:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // AutoCheckCheckbox
            // 
            this.AutoCheckCheckbox.AutoSize = true;
            this.AutoCheckCheckbox.Location = new System.Drawing.Point(23, 135);
            this.AutoCheckCheckbox.Name = "AutoCheckCheckbox";
            this.AutoCheckCheckbox.Size = new System.Drawing.Size(83, 15);
            this.AutoCheckCheckbox.TabIndex = 3;
            this.AutoCheckCheckbox.Text = "Auto check";
            this.AutoCheckCheckbox.UseVisualStyleBackColor = true;
            // 
            // EnvironmentAddEditForm
            // 
            this.AcceptButton = this.FormSaveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            this.CancelButton = this.FormCancelButton;
            this.ClientSize = new System.Drawing.Size(440, 280);
            this.Controls.Add(this.AutoCheckCheckbox);
            this.Controls.Add(this.ReleaseGroupComboBox);
            this.Controls.Add(this.ReleaseGroupLabel);
            this.Controls.Add(this.NameRequiredLabel);
            this.Controls.Add(this.NameTextbox);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.FormSaveButton);
            this.Controls.Add(this.FormCancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EnvironmentAddEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit environment";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EnvironmentAddEditForm_FormClosing);
            this.Load += new System.EventHandler(this.EnvironmentAddEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button FormSaveButton;
        private System.Windows.Forms.Button FormCancelButton;
        private MetroFramework.Controls.MetroTextBox NameTextbox;
        private MetroFramework.Controls.MetroLabel NameLabel;
        private MetroFramework.Controls.MetroLabel NameRequiredLabel;
        private MetroFramework.Controls.MetroComboBox ReleaseGroupComboBox;
        private MetroFramework.Controls.MetroLabel ReleaseGroupLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private MetroFramework.Controls.MetroCheckBox AutoCheckCheckbox;
    }
}
