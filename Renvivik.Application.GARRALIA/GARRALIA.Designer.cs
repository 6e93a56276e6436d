namespace Renvivik.Application.GARRALIA
{
    partial class GARRALIA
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GARRALIA));
            this.OrganisationsLabel = new MetroFramework.Controls.MetroLabel();
            this.OrganisationsListBox = new System.Windows.Forms.ListBox();
            this.EnvironmentsLabel = new MetroFramework.Controls.MetroLabel();
            this.EnvironmentsListBox = new System.Windows.Forms.ListBox();
            this.ProductsLabel = new MetroFramework.Controls.MetroLabel();
            this.ProductsListBox = new System.Windows.Forms.ListBox();
            this.EditOrganisationButton = new MetroFramework.Controls.MetroButton();
            this.AddEnvironmentButton = new MetroFramework.Controls.MetroButton();
            this.EditEnvironmentButton = new MetroFramework.Controls.MetroButton();
            this.ViewLogsButton = new MetroFramework.Controls.MetroButton();
            this.AddProductButton = new MetroFramework.Controls.MetroButton();
            this.EditProductButton = new MetroFramework.Controls.MetroButton();
            this.EditAttributesButton = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // OrganisationsLabel
            // 
            this.OrganisationsLabel.AutoSize = true;
            this.OrganisationsLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.OrganisationsLabel.Location = new System.Drawing.Point(23, 63);
            this.OrganisationsLabel.Name = "OrganisationsLabel";
            this.OrganisationsLabel.Size = new System.Drawing.Size(100, 19);
            this.OrganisationsLabel.TabIndex = 0;
            this.OrganisationsLabel.Text = "Organisations";
            // 
            // OrganisationsListBox
            // 
            this.OrganisationsListBox.DisplayMember = "Name";
            this.OrganisationsListBox.FormattingEnabled = true;
            this.OrganisationsListBox.Location = new System.Drawing.Point(23, 85);
            this.OrganisationsListBox.Name = "OrganisationsListBox";
            this.OrganisationsListBox.Size = new System.Drawing.Size(230, 251);
            this.OrganisationsListBox.TabIndex = 1;
            this.OrganisationsListBox.SelectedIndexChanged += new System.EventHandler(this.OrganisationsListBox_SelectedIndexChanged);
            // 
            // EnvironmentsLabel
            // 
            this.EnvironmentsLabel.AutoSize = true;
            this.EnvironmentsLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.EnvironmentsLabel.Location = new System.Drawing.Point(265, 63);
            this.EnvironmentsLabel.Name = "EnvironmentsLabel";
            this.EnvironmentsLabel.Size = new System.Drawing.Size(100, 19);
            this.EnvironmentsLabel.TabIndex = 2;
            this.EnvironmentsLabel.Text = "Environments";
            // 
            // EnvironmentsListBox
            // 
            this.EnvironmentsListBox.DisplayMember = "Name";
            this.EnvironmentsListBox.FormattingEnabled = true;
            this.EnvironmentsListBox.Location = new System.Drawing.Point(265, 85);
            this.EnvironmentsListBox.Name = "EnvironmentsListBox";
            this.EnvironmentsListBox.Size = new System.Drawing.Size(230, 251);
            this.EnvironmentsListBox.TabIndex = 3;
            this.EnvironmentsListBox.SelectedIndexChanged += new System.EventHandler(this.EnvironmentsListBox_SelectedIndexChanged);
            // 
            // ProductsLabel
            // 
            this.ProductsLabel.AutoSize = true;
            this.ProductsLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.ProductsLabel.Location = new System.Drawing.Point(507, 63);
            this.ProductsLabel.Name = "ProductsLabel";
            this.ProductsLabel.Size = new System.Drawing.Size(100, 19);
            this.ProductsLabel.TabIndex = 4;
            this.ProductsLabel.Text = "Products";
            // 
            // ProductsListBox
            // 
            this.ProductsListBox.DisplayMember = "ProductDescription";
            this.ProductsListBox.FormattingEnabled = true;
            this.ProductsListBox.Location = new System.Drawing.Point(507, 85);
            this.ProductsListBox.Name = "ProductsListBox";
            this.ProductsListBox.Size = new System.Drawing.Size(230, 251);
            this.ProductsListBox.TabIndex = 5;
            // 
            // EditOrganisationButton
            // 
            this.EditOrganisationButton.Location = new System.Drawing.Point(23, 345);
            this.EditOrganisationButton.Name = "EditOrganisationButton";
            this.EditOrganisationButton.Size = new System.Drawing.Size(230, 23);
            this.EditOrganisationButton.TabIndex = 6;
            this.EditOrganisationButton.Text = "Edit organisation";
            this.EditOrganisationButton.Click += new System.EventHandler(this.EditOrganisationButton_Click);
            // 
            // AddEnvironmentButton
            // 
            this.AddEnvironmentButton.Location = new System.Drawing.Point(265, 345);
            this.AddEnvironmentButton.Name = "AddEnvironmentButton";
            this.AddEnvironmentButton.Size = new System.Drawing.Size(110, 23);
            this.AddEnvironmentButton.TabIndex = 7;
            this.AddEnvironmentButton.Text = "Add environment";
            this.AddEnvironmentButton.Click += new System.EventHandler(this.AddEnvironmentButton_Click);
            // 
            // EditEnvironmentButton
            // 
            this.EditEnvironmentButton.Location = new System.Drawing.Point(385, 345);
            this.EditEnvironmentButton.Name = "EditEnvironmentButton";
            this.EditEnvironmentButton.Size = new System.Drawing.Size(110, 23);
            this.EditEnvironmentButton.TabIndex = 8;
            this.EditEnvironmentButton.Text = "Edit environment";
            this.EditEnvironmentButton.Click += new System.EventHandler(this.EditEnvironmentButton_Click);
            // 
            // ViewLogsButton
            // 
            this.ViewLogsButton.Location = new System.Drawing.Point(265, 375);
            this.ViewLogsButton.Name = "ViewLogsButton";
            this.ViewLogsButton.Size = new System.Drawing.Size(230, 23);
            this.ViewLogsButton.TabIndex = 9;
            this.ViewLogsButton.Text = "View logs";
            this.ViewLogsButton.Click += new System.EventHandler(this.ViewLogsButton_Click);
            // 
            // AddProductButton
            // 
            this.AddProductButton.Location = new System.Drawing.Point(507, 345);
            this.AddProductButton.Name = "AddProductButton";
            this.AddProductButton.Size = new System.Drawing.Size(110, 23);
            this.AddProductButton.TabIndex = 10;
            this.AddProductButton.Text = "Add product";
            this.AddProductButton.Click += new System.EventHandler(this.AddProductButton_Click);
            // 
            // EditProductButton
            // 
            this.EditProductButton.Location = new System.Drawing.Point(627, 345);
            this.EditProductButton.Name = "EditProductButton";
            this.EditProductButton.Size = new System.Drawing.Size(110, 23);
            this.EditProductButton.TabIndex = 11;
            this.EditProductButton.Text = "Edit product";
            this.EditProductButton.Click += new System.EventHandler(this.EditProductButton_Click);
            // 
            // EditAttributesButton
            // 
            this.EditAttributesButton.Location = new System.Drawing.Point(507, 375);
            this.EditAttributesButton.Name = "EditAttributesButton";
            this.EditAttributesButton.Size = new System.Drawing.Size(230, 23);
            this.EditAttributesButton.TabIndex = 12;
            this.EditAttributesButton.Text = "Edit attributes";
            this.EditAttributesButton.Click += new System.EventHandler(this.EditAttributesButton_Click);
            // 
            // GARRALIA
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            this.ClientSize = new System.Drawing.Size(760, 420);
            this.Controls.Add(this.EditAttributesButton);
            this.Controls.Add(this.EditProductButton);
            this.Controls.Add(this.AddProductButton);
            this.Controls.Add(this.ViewLogsButton);
            this.Controls.Add(this.EditEnvironmentButton);
            this.Controls.Add(this.AddEnvironmentButton);
            this.Controls.Add(this.EditOrganisationButton);
            this.Controls.Add(this.ProductsListBox);
            this.Controls.Add(this.ProductsLabel);
            this.Controls.Add(this.EnvironmentsListBox);
            this.Controls.Add(this.EnvironmentsLabel);
            this.Controls.Add(this.OrganisationsListBox);
            this.Controls.Add(this.OrganisationsLabel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "GARRALIA";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GARRALIA";
            this.Load += new System.EventHandler(this.GARRALIA_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MetroFramework.Controls.MetroLabel OrganisationsLabel;
        private System.Windows.Forms.ListBox OrganisationsListBox;
        private MetroFramework.Controls.MetroLabel EnvironmentsLabel;
        private System.Windows.Forms.ListBox EnvironmentsListBox;
        private MetroFramework.Controls.MetroLabel ProductsLabel;
        private System.Windows.Forms.ListBox ProductsListBox;
        private MetroFramework.Controls.MetroButton EditOrganisationButton;
        private MetroFramework.Controls.MetroButton AddEnvironmentButton;
        private MetroFramework.Controls.MetroButton EditEnvironmentButton;
        private MetroFramework.Controls.MetroButton ViewLogsButton;
        private MetroFramework.Controls.MetroButton AddProductButton;
        private MetroFramework.Controls.MetroButton EditProductButton;
        private MetroFramework.Controls.MetroButton EditAttributesButton;
    }
}
