namespace Renvivik.Application.GARRALIA
{
    partial class ProductAttributeEditForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductAttributeEditForm));
            this.FormSaveButton = new System.Windows.Forms.Button();
            this.FormCancelButton = new System.Windows.Forms.Button();
            this.MainFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // FormSaveButton
            // 
            this.FormSaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FormSaveButton.BackColor = System.Drawing.Color.Green;
            this.FormSaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormSaveButton.Location = new System.Drawing.Point(404, 420);
            this.FormSaveButton.Name = "FormSaveButton";
            this.FormSaveButton.Size = new System.Drawing.Size(75, 28);
            this.FormSaveButton.TabIndex = 25;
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
            this.FormCancelButton.Location = new System.Drawing.Point(102, 420);
            this.FormCancelButton.Name = "FormCancelButton";
            this.FormCancelButton.Size = new System.Drawing.Size(75, 28);
            this.FormCancelButton.TabIndex = 26;
            this.FormCancelButton.Text = "C&ancel";
            this.FormCancelButton.UseVisualStyleBackColor = false;
            this.FormCancelButton.Click += new System.EventHandler(this.FormCancelButton_Click);
            // 
            // MainFlowPanel
            // 
            this.MainFlowPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainFlowPanel.AutoScroll = true;
            this.MainFlowPanel.AutoSize = true;
            this.MainFlowPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.MainFlowPanel.Location = new System.Drawing.Point(23, 63);
            this.MainFlowPanel.Name = "MainFlowPanel";
            this.MainFlowPanel.Size = new System.Drawing.Size(534, 339);
            this.MainFlowPanel.TabIndex = 27;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ProductAttributeEditForm
            // 
            this.AcceptButton = this.FormSaveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            this.CancelButton = this.FormCancelButton;
            this.ClientSize = new System.Drawing.Size(580, 479);
            this.Controls.Add(this.MainFlowPanel);
            this.Controls.Add(this.FormSaveButton);
            this.Controls.Add(this.FormCancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProductAttributeEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit attribute";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProductAttributeEditForm_FormClosing);
            this.Load += new System.EventHandler(this.ProductAttributeEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button FormSaveButton;
        private System.Windows.Forms.Button FormCancelButton;
        private System.Windows.Forms.FlowLayoutPanel MainFlowPanel;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
