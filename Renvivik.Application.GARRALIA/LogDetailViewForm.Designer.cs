namespace Renvivik.Application.GARRALIA
{
    partial class LogDetailViewForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogDetailViewForm));
            this.DateLabel = new MetroFramework.Controls.MetroLabel();
            this.DateTextbox = new MetroFramework.Controls.MetroTextBox();
            this.DescriptionLabel = new MetroFramework.Controls.MetroLabel();
            this.DescriptionTextbox = new MetroFramework.Controls.MetroTextBox();
            this.UsernameLabel = new MetroFramework.Controls.MetroLabel();
            this.UsernameTextbox = new MetroFramework.Controls.MetroTextBox();
            this.OldValueLabel = new MetroFramework.Controls.MetroLabel();
            this.OldValueTextbox = new MetroFramework.Controls.MetroTextBox();
            this.NewValueLabel = new MetroFramework.Controls.MetroLabel();
            this.NewValueTextbox = new MetroFramework.Controls.MetroTextBox();
            this.FormCloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // DateLabel
            // 
            this.DateLabel.AutoSize = true;
            this.DateLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.DateLabel.Location = new System.Drawing.Point(23, 63);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(90, 19);
            this.DateLabel.TabIndex = 0;
            this.DateLabel.Text = "Date:";
            // 
            // DateTextbox
            // 
            this.DateTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DateTextbox.Location = new System.Drawing.Point(120, 63);
            this.DateTextbox.Name = "DateTextbox";
            this.DateTextbox.ReadOnly = true;
            this.DateTextbox.Size = new System.Drawing.Size(460, 23);
            this.DateTextbox.TabIndex = 1;
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.DescriptionLabel.Location = new System.Drawing.Point(23, 93);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(90, 19);
            this.DescriptionLabel.TabIndex = 2;
            this.DescriptionLabel.Text = "Description:";
            // 
            // DescriptionTextbox
            // 
            this.DescriptionTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DescriptionTextbox.Location = new System.Drawing.Point(120, 93);
            this.DescriptionTextbox.Name = "DescriptionTextbox";
            this.DescriptionTextbox.ReadOnly = true;
            this.DescriptionTextbox.Size = new System.Drawing.Size(460, 23);
            this.DescriptionTextbox.TabIndex = 3;
            // 
            // UsernameLabel
            // 
            this.UsernameLabel.AutoSize = true;
            this.UsernameLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.UsernameLabel.Location = new System.Drawing.Point(23, 123);
            this.UsernameLabel.Name = "UsernameLabel";
            this.UsernameLabel.Size = new System.Drawing.Size(90, 19);
            this.UsernameLabel.TabIndex = 4;
            this.UsernameLabel.Text = "User:";
            // 
            // UsernameTextbox
            // 
            this.UsernameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UsernameTextbox.Location = new System.Drawing.Point(120, 123);
            this.UsernameTextbox.Name = "UsernameTextbox";
            this.UsernameTextbox.ReadOnly = true;
            this.UsernameTextbox.Size = new System.Drawing.Size(460, 23);
            this.UsernameTextbox.TabIndex = 5;
            // 
            // OldValueLabel
            // 
            this.OldValueLabel.AutoSize = true;
            this.OldValueLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.OldValueLabel.Location = new System.Drawing.Point(23, 153);
            this.OldValueLabel.Name = "OldValueLabel";
            this.OldValueLabel.Size = new System.Drawing.Size(90, 19);
            this.OldValueLabel.TabIndex = 6;
            this.OldValueLabel.Text = "Old value:";
            // 
            // OldValueTextbox
            // 
            this.OldValueTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OldValueTextbox.Location = new System.Drawing.Point(120, 153);
            this.OldValueTextbox.Multiline = true;
            this.OldValueTextbox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.OldValueTextbox.Name = "OldValueTextbox";
            this.OldValueTextbox.ReadOnly = true;
            this.OldValueTextbox.Size = new System.Drawing.Size(460, 90);
            this.OldValueTextbox.TabIndex = 7;
            // 
            // NewValueLabel
            // 
            this.NewValueLabel.AutoSize = true;
            this.NewValueLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.NewValueLabel.Location = new System.Drawing.Point(23, 253);
            this.NewValueLabel.Name = "NewValueLabel";
            this.NewValueLabel.Size = new System.Drawing.Size(90, 19);
            this.NewValueLabel.TabIndex = 8;
            this.NewValueLabel.Text = "New value:";
            // 
            // NewValueTextbox
            // 
            this.NewValueTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NewValueTextbox.Location = new System.Drawing.Point(120, 253);
            this.NewValueTextbox.Multiline = true;
            this.NewValueTextbox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.NewValueTextbox.Name = "NewValueTextbox";
            this.NewValueTextbox.ReadOnly = true;
            this.NewValueTextbox.Size = new System.Drawing.Size(460, 90);
            this.NewValueTextbox.TabIndex = 9;
            // 
            // FormCloseButton
            // 
            this.FormCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FormCloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FormCloseButton.Location = new System.Drawing.Point(505, 360);
            this.FormCloseButton.Name = "FormCloseButton";
            this.FormCloseButton.Size = new System.Drawing.Size(75, 23);
            this.FormCloseButton.TabIndex = 10;
            this.FormCloseButton.Text = "Close";
            this.FormCloseButton.UseVisualStyleBackColor = true;
            this.FormCloseButton.Click += new System.EventHandler(this.FormCloseButton_Click);
            // 
            // LogDetailViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            this.CancelButton = this.FormCloseButton;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.FormCloseButton);
            this.Controls.Add(this.NewValueTextbox);
            this.Controls.Add(this.NewValueLabel);
            this.Controls.Add(this.OldValueTextbox);
            this.Controls.Add(this.OldValueLabel);
            this.Controls.Add(this.UsernameTextbox);
            this.Controls.Add(this.UsernameLabel);
            this.Controls.Add(this.DescriptionTextbox);
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.DateTextbox);
            this.Controls.Add(this.DateLabel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LogDetailViewForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Log detail";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MetroFramework.Controls.MetroLabel DateLabel;
        private MetroFramework.Controls.MetroTextBox DateTextbox;
        private MetroFramework.Controls.MetroLabel DescriptionLabel;
        private MetroFramework.Controls.MetroTextBox DescriptionTextbox;
        private MetroFramework.Controls.MetroLabel UsernameLabel;
        private MetroFramework.Controls.MetroTextBox UsernameTextbox;
        private MetroFramework.Controls.MetroLabel OldValueLabel;
        private MetroFramework.Controls.MetroTextBox OldValueTextbox;
        private MetroFramework.Controls.MetroLabel NewValueLabel;
        private MetroFramework.Controls.MetroTextBox NewValueTextbox;
        private System.Windows.Forms.Button FormCloseButton;
    }
}
