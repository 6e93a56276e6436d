namespace Renvivik.Application.GARRALIA
{
    using System.Windows.Forms;

    partial class LogViewerForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogViewerForm));
            this.logSplitContainer = new System.Windows.Forms.SplitContainer();
            this.DatabaseLogsDataGridView = new System.Windows.Forms.DataGridView();
            this.DatabaseLogGridId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseLogGridDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseLogGridEventType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseLogGridEvent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseLogGridDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseLogGridOldValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseLogGridNewValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseGridUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DatabaseLogsStartDateErrorLabel = new MetroFramework.Controls.MetroLabel();
            this.DatabaseLogsEventTypeLabel = new MetroFramework.Controls.MetroLabel();
            this.DatabaseLogsEndDateLabel = new MetroFramework.Controls.MetroLabel();
            this.DatabaseLogsStartDateLabel = new MetroFramework.Controls.MetroLabel();
            this.DatabaseLogsEndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.DatabaseLogsStartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.DatabaseLogsEventTypeFilter = new MetroFramework.Controls.MetroComboBox();
            this.DatabaseLogsSearchButton = new MetroFramework.Controls.MetroButton();
            this.DatabaseLogsDescriptionAndOldNewValuesFilter = new MetroFramework.Controls.MetroTextBox();
            this.DatabaseLogsLabel = new MetroFramework.Controls.MetroLabel();
            this.LocalLogsStartDateErrorLabel = new MetroFramework.Controls.MetroLabel();
            this.LocalLogsEventTypeLabel = new MetroFramework.Controls.MetroLabel();
            this.LocalLogsEndDateLabel = new MetroFramework.Controls.MetroLabel();
            this.LocalLogsStartDateLabel = new MetroFramework.Controls.MetroLabel();
            this.LocalLogsEndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.LocalLogsStartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.LocalLogsEventTypeFilter = new MetroFramework.Controls.MetroComboBox();
            this.LocalLogsSearchButton = new MetroFramework.Controls.MetroButton();
            this.LocalLogsDescriptionAndOldNewValuesFilter = new MetroFramework.Controls.MetroTextBox();
            this.LocalLogsDataGridView = new System.Windows.Forms.DataGridView();
            this.LocalLogViewId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogViewDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogViewLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogViewSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogViewDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogViewOldValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogViewNewValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogViewUsername = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalLogsLabel = new MetroFramework.Controls.MetroLabel();
            this.FormCloseButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.logSplitContainer)).BeginInit();
            this.logSplitContainer.Panel1.SuspendLayout();
            this.logSplitContainer.Panel2.SuspendLayout();
            this.logSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DatabaseLogsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LocalLogsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // logSplitContainer
            // 
            this.logSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logSplitContainer.Location = new System.Drawing.Point(23, 63);
            this.logSplitContainer.Name = "logSplitContainer";
            this.logSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // logSplitContainer.Panel1
            // 
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsDataGridView);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsStartDateErrorLabel);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsEventTypeLabel);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsEndDateLabel);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsStartDateLabel);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsEndDatePicker);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsStartDatePicker);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsEventTypeFilter);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsSearchButton);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsDescriptionAndOldNewValuesFilter);
            this.logSplitContainer.Panel1.Controls.Add(this.DatabaseLogsLabel);
            // 
            // logSplitContainer.Panel2
            // 
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsStartDateErrorLabel);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsEventTypeLabel);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsEndDateLabel);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsStartDateLabel);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsEndDatePicker);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsStartDatePicker);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsEventTypeFilter);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsSearchButton);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsDescriptionAndOldNewValuesFilter);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsDataGridView);
            this.logSplitContainer.Panel2.Controls.Add(this.LocalLogsLabel);
            this.logSplitContainer.Size = new System.Drawing.Size(978, 656);
            this.logSplitContainer.SplitterDistance = 318;
            this.logSplitContainer.TabIndex = 0;
            // 
            // DatabaseLogsDataGridView
            // 
            this.DatabaseLogsDataGridView.AllowUserToAddRows = false;
            this.DatabaseLogsDataGridView.AllowUserToDeleteRows = false;
            this.DatabaseLogsDataGridView.AllowUserToOrderColumns = true;
            this.DatabaseLogsDataGridView.AllowUserToResizeRows = false;
            this.DatabaseLogsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DatabaseLogsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DatabaseLogsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DatabaseLogsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DatabaseLogGridId,
            this.DatabaseLogGridDate,
            this.DatabaseLogGridEventType,
            this.DatabaseLogGridEvent,
            this.DatabaseLogGridDescription,
            this.DatabaseLogGridOldValue,
            this.DatabaseLogGridNewValue,
            this.DatabaseGridUser});
            this.DatabaseLogsDataGridView.Location = new System.Drawing.Point(5, 92);
            this.DatabaseLogsDataGridView.MultiSelect = false;
            this.DatabaseLogsDataGridView.Name = "DatabaseLogsDataGridView";
            this.DatabaseLogsDataGridView.ReadOnly = true;
            this.DatabaseLogsDataGridView.RowHeadersVisible = false;
            this.DatabaseLogsDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.DatabaseLogsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DatabaseLogsDataGridView.ShowEditingIcon = false;
            this.DatabaseLogsDataGridView.Size = new System.Drawing.Size(970, 218);
            this.DatabaseLogsDataGridView.TabIndex = 14;
            this.DatabaseLogsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DatabaseLogsDataGridView_CellClick);
            // 
            // DatabaseLogGridId
            // 
            this.DatabaseLogGridId.DataPropertyName = "id";
            this.DatabaseLogGridId.HeaderText = "id";
            this.DatabaseLogGridId.Name = "DatabaseLogGridId";
            this.DatabaseLogGridId.ReadOnly = true;
            this.DatabaseLogGridId.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.DatabaseLogGridId.Visible = false;
            // 
            // DatabaseLogGridDate
            // 
            this.DatabaseLogGridDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.DatabaseLogGridDate.DataPropertyName = "date";
            dataGridViewCellStyle1.Format = "g";
            dataGridViewCellStyle1.NullValue = null;
            this.DatabaseLogGridDate.DefaultCellStyle = dataGridViewCellStyle1;
            this.DatabaseLogGridDate.FillWeight = 135.0571F;
            this.DatabaseLogGridDate.HeaderText = "Date";
            this.DatabaseLogGridDate.Name = "DatabaseLogGridDate";
            this.DatabaseLogGridDate.ReadOnly = true;
            this.DatabaseLogGridDate.Width = 55;
            // 
            // DatabaseLogGridEventType
            // 
            this.DatabaseLogGridEventType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.DatabaseLogGridEventType.DataPropertyName = "eventTypeDescription";
            this.DatabaseLogGridEventType.FillWeight = 146.0982F;
            this.DatabaseLogGridEventType.HeaderText = "Event type";
            this.DatabaseLogGridEventType.Name = "DatabaseLogGridEventType";
            this.DatabaseLogGridEventType.ReadOnly = true;
            this.DatabaseLogGridEventType.Width = 83;
            // 
            // DatabaseLogGridEvent
            // 
            this.DatabaseLogGridEvent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.DatabaseLogGridEvent.DataPropertyName = "eventDescription";
            this.DatabaseLogGridEvent.FillWeight = 123.1337F;
            this.DatabaseLogGridEvent.HeaderText = "Event";
            this.DatabaseLogGridEvent.Name = "DatabaseLogGridEvent";
            this.DatabaseLogGridEvent.ReadOnly = true;
            this.DatabaseLogGridEvent.Width = 60;
            // 
            // DatabaseLogGridDescription
            // 
            this.DatabaseLogGridDescription.DataPropertyName = "description";
            this.DatabaseLogGridDescription.HeaderText = "Description";
            this.DatabaseLogGridDescription.Name = "DatabaseLogGridDescription";
            this.DatabaseLogGridDescription.ReadOnly = true;
            // 
            // DatabaseLogGridOldValue
            // 
            this.DatabaseLogGridOldValue.DataPropertyName = "oldValue";
            this.DatabaseLogGridOldValue.HeaderText = "Old value";
            this.DatabaseLogGridOldValue.Name = "DatabaseLogGridOldValue";
            this.DatabaseLogGridOldValue.ReadOnly = true;
            // 
            // DatabaseLogGridNewValue
            // 
            this.DatabaseLogGridNewValue.DataPropertyName = "newValue";
            this.DatabaseLogGridNewValue.HeaderText = "New value";
            this.DatabaseLogGridNewValue.Name = "DatabaseLogGridNewValue";
            this.DatabaseLogGridNewValue.ReadOnly = true;
            // 
            // DatabaseGridUser
            // 
            this.DatabaseGridUser.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.DatabaseGridUser.DataPropertyName = "username";
            this.DatabaseGridUser.HeaderText = "User";
            this.DatabaseGridUser.Name = "DatabaseGridUser";
            this.DatabaseGridUser.ReadOnly = true;
            this.DatabaseGridUser.Width = 54;
            // 
            // DatabaseLogsStartDateErrorLabel
            // 
            this.DatabaseLogsStartDateErrorLabel.AutoSize = true;
            this.DatabaseLogsStartDateErrorLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DatabaseLogsStartDateErrorLabel.Location = new System.Drawing.Point(5, 62);
            this.DatabaseLogsStartDateErrorLabel.Name = "DatabaseLogsStartDateErrorLabel";
            this.DatabaseLogsStartDateErrorLabel.Size = new System.Drawing.Size(0, 0);
            this.DatabaseLogsStartDateErrorLabel.TabIndex = 21;
            this.DatabaseLogsStartDateErrorLabel.Visible = false;
            // 
            // DatabaseLogsEventTypeLabel
            // 
            this.DatabaseLogsEventTypeLabel.AutoSize = true;
            this.DatabaseLogsEventTypeLabel.Location = new System.Drawing.Point(382, 36);
            this.DatabaseLogsEventTypeLabel.Name = "DatabaseLogsEventTypeLabel";
            this.DatabaseLogsEventTypeLabel.Size = new System.Drawing.Size(69, 19);
            this.DatabaseLogsEventTypeLabel.TabIndex = 20;
            this.DatabaseLogsEventTypeLabel.Text = "Event type";
            // 
            // DatabaseLogsEndDateLabel
            // 
            this.DatabaseLogsEndDateLabel.AutoSize = true;
            this.DatabaseLogsEndDateLabel.Location = new System.Drawing.Point(199, 36);
            this.DatabaseLogsEndDateLabel.Name = "DatabaseLogsEndDateLabel";
            this.DatabaseLogsEndDateLabel.Size = new System.Drawing.Size(69, 19);
            this.DatabaseLogsEndDateLabel.TabIndex = 19;
            this.DatabaseLogsEndDateLabel.Text = "End Date :";
            // 
            // DatabaseLogsStartDateLabel
            // 
            this.DatabaseLogsStartDateLabel.AutoSize = true;
            this.DatabaseLogsStartDateLabel.Location = new System.Drawing.Point(5, 36);
            this.DatabaseLogsStartDateLabel.Name = "DatabaseLogsStartDateLabel";
            this.DatabaseLogsStartDateLabel.Size = new System.Drawing.Size(75, 19);
            this.DatabaseLogsStartDateLabel.TabIndex = 18;
            this.DatabaseLogsStartDateLabel.Text = "Start Date :";
            // 
            // DatabaseLogsEndDatePicker
            // 
            this.DatabaseLogsEndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DatabaseLogsEndDatePicker.Location = new System.Drawing.Point(268, 33);
            this.DatabaseLogsEndDatePicker.MinimumSize = new System.Drawing.Size(4, 29);
            this.DatabaseLogsEndDatePicker.Name = "DatabaseLogsEndDatePicker";
            this.DatabaseLogsEndDatePicker.Size = new System.Drawing.Size(88, 29);
            this.DatabaseLogsEndDatePicker.TabIndex = 17;
            // 
            // DatabaseLogsStartDatePicker
            // 
            this.DatabaseLogsStartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DatabaseLogsStartDatePicker.Location = new System.Drawing.Point(84, 33);
            this.DatabaseLogsStartDatePicker.MinimumSize = new System.Drawing.Size(4, 29);
            this.DatabaseLogsStartDatePicker.Name = "DatabaseLogsStartDatePicker";
            this.DatabaseLogsStartDatePicker.Size = new System.Drawing.Size(88, 29);
            this.DatabaseLogsStartDatePicker.TabIndex = 16;
            // 
            // DatabaseLogsEventTypeFilter
            // 
            this.DatabaseLogsEventTypeFilter.FormattingEnabled = true;
            this.DatabaseLogsEventTypeFilter.ItemHeight = 23;
            this.DatabaseLogsEventTypeFilter.Items.AddRange(new object[] {
            "",
            "Information",
            "Error",
            "Warning"});
            this.DatabaseLogsEventTypeFilter.Location = new System.Drawing.Point(453, 33);
            this.DatabaseLogsEventTypeFilter.Name = "DatabaseLogsEventTypeFilter";
            this.DatabaseLogsEventTypeFilter.Size = new System.Drawing.Size(121, 29);
            this.DatabaseLogsEventTypeFilter.TabIndex = 15;
            // 
            // DatabaseLogsSearchButton
            // 
            this.DatabaseLogsSearchButton.Location = new System.Drawing.Point(880, 33);
            this.DatabaseLogsSearchButton.MinimumSize = new System.Drawing.Size(0, 29);
            this.DatabaseLogsSearchButton.Name = "DatabaseLogsSearchButton";
            this.DatabaseLogsSearchButton.Size = new System.Drawing.Size(75, 29);
            this.DatabaseLogsSearchButton.TabIndex = 8;
            this.DatabaseLogsSearchButton.Text = "Search";
            this.DatabaseLogsSearchButton.Click += new System.EventHandler(this.DatabaseLogsSearchButton_Click);
            // 
            // DatabaseLogsDescriptionAndOldNewValuesFilter
            // 
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.FontSize = MetroFramework.MetroTextBoxSize.Medium;
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.Location = new System.Drawing.Point(611, 33);
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.MinimumSize = new System.Drawing.Size(0, 29);
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.Name = "DatabaseLogsDescriptionAndOldNewValuesFilter";
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.PromptText = "Enter event / description / old value / new value";
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.Size = new System.Drawing.Size(241, 29);
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.Style = MetroFramework.MetroColorStyle.White;
            this.DatabaseLogsDescriptionAndOldNewValuesFilter.TabIndex = 7;
            // 
            // DatabaseLogsLabel
            // 
            this.DatabaseLogsLabel.AutoSize = true;
            this.DatabaseLogsLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.DatabaseLogsLabel.Location = new System.Drawing.Point(5, 2);
            this.DatabaseLogsLabel.Name = "DatabaseLogsLabel";
            this.DatabaseLogsLabel.Size = new System.Drawing.Size(107, 19);
            this.DatabaseLogsLabel.TabIndex = 13;
            this.DatabaseLogsLabel.Text = "Database logs:";
            // 
            // LocalLogsStartDateErrorLabel
            // 
            this.LocalLogsStartDateErrorLabel.AutoSize = true;
            this.LocalLogsStartDateErrorLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LocalLogsStartDateErrorLabel.Location = new System.Drawing.Point(5, 55);
            this.LocalLogsStartDateErrorLabel.Name = "LocalLogsStartDateErrorLabel";
            this.LocalLogsStartDateErrorLabel.Size = new System.Drawing.Size(0, 0);
            this.LocalLogsStartDateErrorLabel.TabIndex = 37;
            this.LocalLogsStartDateErrorLabel.Visible = false;
            // 
            // LocalLogsEventTypeLabel
            // 
            this.LocalLogsEventTypeLabel.AutoSize = true;
            this.LocalLogsEventTypeLabel.Location = new System.Drawing.Point(382, 29);
            this.LocalLogsEventTypeLabel.Name = "LocalLogsEventTypeLabel";
            this.LocalLogsEventTypeLabel.Size = new System.Drawing.Size(69, 19);
            this.LocalLogsEventTypeLabel.TabIndex = 36;
            this.LocalLogsEventTypeLabel.Text = "Event type";
            // 
            // LocalLogsEndDateLabel
            // 
            this.LocalLogsEndDateLabel.AutoSize = true;
            this.LocalLogsEndDateLabel.Location = new System.Drawing.Point(199, 29);
            this.LocalLogsEndDateLabel.Name = "LocalLogsEndDateLabel";
            this.LocalLogsEndDateLabel.Size = new System.Drawing.Size(69, 19);
            this.LocalLogsEndDateLabel.TabIndex = 35;
            this.LocalLogsEndDateLabel.Text = "End Date :";
            // 
            // LocalLogsStartDateLabel
            // 
            this.LocalLogsStartDateLabel.AutoSize = true;
            this.LocalLogsStartDateLabel.Location = new System.Drawing.Point(5, 29);
            this.LocalLogsStartDateLabel.Name = "LocalLogsStartDateLabel";
            this.LocalLogsStartDateLabel.Size = new System.Drawing.Size(75, 19);
            this.LocalLogsStartDateLabel.TabIndex = 34;
            this.LocalLogsStartDateLabel.Text = "Start Date :";
            // 
            // LocalLogsEndDatePicker
            // 
            this.LocalLogsEndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.LocalLogsEndDatePicker.Location = new System.Drawing.Point(268, 26);
            this.LocalLogsEndDatePicker.MinimumSize = new System.Drawing.Size(4, 29);
            this.LocalLogsEndDatePicker.Name = "LocalLogsEndDatePicker";
            this.LocalLogsEndDatePicker.Size = new System.Drawing.Size(88, 29);
            this.LocalLogsEndDatePicker.TabIndex = 33;
            // 
            // LocalLogsStartDatePicker
            // 
            this.LocalLogsStartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.LocalLogsStartDatePicker.Location = new System.Drawing.Point(84, 26);
            this.LocalLogsStartDatePicker.MinimumSize = new System.Drawing.Size(4, 29);
            this.LocalLogsStartDatePicker.Name = "LocalLogsStartDatePicker";
            this.LocalLogsStartDatePicker.Size = new System.Drawing.Size(88, 29);
            this.LocalLogsStartDatePicker.TabIndex = 32;
            // 
            // LocalLogsEventTypeFilter
            // 
            this.LocalLogsEventTypeFilter.FormattingEnabled = true;
            this.LocalLogsEventTypeFilter.ItemHeight = 23;
            this.LocalLogsEventTypeFilter.Items.AddRange(new object[] {
            "",
            "Information",
            "Error",
            "Warning"});
            this.LocalLogsEventTypeFilter.Location = new System.Drawing.Point(453, 26);
            this.LocalLogsEventTypeFilter.Name = "LocalLogsEventTypeFilter";
            this.LocalLogsEventTypeFilter.Size = new System.Drawing.Size(121, 29);
            this.LocalLogsEventTypeFilter.TabIndex = 31;
            // 
            // LocalLogsSearchButton
            // 
            this.LocalLogsSearchButton.Location = new System.Drawing.Point(880, 26);
            this.LocalLogsSearchButton.MinimumSize = new System.Drawing.Size(0, 29);
            this.LocalLogsSearchButton.Name = "LocalLogsSearchButton";
            this.LocalLogsSearchButton.Size = new System.Drawing.Size(75, 29);
            this.LocalLogsSearchButton.TabIndex = 30;
            this.LocalLogsSearchButton.Text = "Search";
            this.LocalLogsSearchButton.Click += new System.EventHandler(this.LocalLogsSearchButton_Click);
            // 
            // LocalLogsDescriptionAndOldNewValuesFilter
            // 
            this.LocalLogsDescriptionAndOldNewValuesFilter.FontSize = MetroFramework.MetroTextBoxSize.Medium;
            this.LocalLogsDescriptionAndOldNewValuesFilter.Location = new System.Drawing.Point(611, 26);
            this.LocalLogsDescriptionAndOldNewValuesFilter.MinimumSize = new System.Drawing.Size(0, 29);
            this.LocalLogsDescriptionAndOldNewValuesFilter.Name = "LocalLogsDescriptionAndOldNewValuesFilter";
            this.LocalLogsDescriptionAndOldNewValuesFilter.PromptText = "Enter event / description / old value / new value";
            this.LocalLogsDescriptionAndOldNewValuesFilter.Size = new System.Drawing.Size(241, 29);
            this.LocalLogsDescriptionAndOldNewValuesFilter.Style = MetroFramework.MetroColorStyle.White;
            this.LocalLogsDescriptionAndOldNewValuesFilter.TabIndex = 29;
            // 
            // LocalLogsDataGridView
            // 
            this.LocalLogsDataGridView.AllowUserToAddRows = false;
            this.LocalLogsDataGridView.AllowUserToDeleteRows = false;
            this.LocalLogsDataGridView.AllowUserToOrderColumns = true;
            this.LocalLogsDataGridView.AllowUserToResizeRows = false;
            this.LocalLogsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LocalLogsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.LocalLogsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LocalLogsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LocalLogViewId,
            this.LocalLogViewDate,
            this.LocalLogViewLevel,
            this.LocalLogViewSource,
            this.LocalLogViewDescription,
            this.LocalLogViewOldValue,
            this.LocalLogViewNewValue,
            this.LocalLogViewUsername});
            this.LocalLogsDataGridView.Location = new System.Drawing.Point(4, 83);
            this.LocalLogsDataGridView.MultiSelect = false;
            this.LocalLogsDataGridView.Name = "LocalLogsDataGridView";
            this.LocalLogsDataGridView.ReadOnly = true;
            this.LocalLogsDataGridView.RowHeadersVisible = false;
            this.LocalLogsDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.LocalLogsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.LocalLogsDataGridView.ShowEditingIcon = false;
            this.LocalLogsDataGridView.Size = new System.Drawing.Size(970, 240);
            this.LocalLogsDataGridView.TabIndex = 15;
            this.LocalLogsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.LocalLogsDataGridView_CellContentClick);
            // 
            // LocalLogViewId
            // 
            this.LocalLogViewId.DataPropertyName = "id";
            this.LocalLogViewId.HeaderText = "Id";
            this.LocalLogViewId.Name = "LocalLogViewId";
            this.LocalLogViewId.ReadOnly = true;
            this.LocalLogViewId.Visible = false;
            // 
            // LocalLogViewDate
            // 
            this.LocalLogViewDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.LocalLogViewDate.DataPropertyName = "date";
            dataGridViewCellStyle2.Format = "g";
            dataGridViewCellStyle2.NullValue = null;
            this.LocalLogViewDate.DefaultCellStyle = dataGridViewCellStyle2;
            this.LocalLogViewDate.FillWeight = 204.289F;
            this.LocalLogViewDate.HeaderText = "Date";
            this.LocalLogViewDate.Name = "LocalLogViewDate";
            this.LocalLogViewDate.ReadOnly = true;
            this.LocalLogViewDate.Width = 55;
            // 
            // LocalLogViewLevel
            // 
            this.LocalLogViewLevel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.LocalLogViewLevel.DataPropertyName = "level";
            this.LocalLogViewLevel.HeaderText = "Level";
            this.LocalLogViewLevel.Name = "LocalLogViewLevel";
            this.LocalLogViewLevel.ReadOnly = true;
            this.LocalLogViewLevel.Width = 58;
            // 
            // LocalLogViewSource
            // 
            this.LocalLogViewSource.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.LocalLogViewSource.DataPropertyName = "source";
            this.LocalLogViewSource.HeaderText = "Source";
            this.LocalLogViewSource.Name = "LocalLogViewSource";
            this.LocalLogViewSource.ReadOnly = true;
            this.LocalLogViewSource.Width = 66;
            // 
            // LocalLogViewDescription
            // 
            this.LocalLogViewDescription.DataPropertyName = "description";
            this.LocalLogViewDescription.HeaderText = "Description";
            this.LocalLogViewDescription.Name = "LocalLogViewDescription";
            this.LocalLogViewDescription.ReadOnly = true;
            // 
            // LocalLogViewOldValue
            // 
            this.LocalLogViewOldValue.DataPropertyName = "oldValue";
            this.LocalLogViewOldValue.HeaderText = "Old value";
            this.LocalLogViewOldValue.Name = "LocalLogViewOldValue";
            this.LocalLogViewOldValue.ReadOnly = true;
            // 
            // LocalLogViewNewValue
            // 
            this.LocalLogViewNewValue.DataPropertyName = "newValue";
            this.LocalLogViewNewValue.HeaderText = "New value";
            this.LocalLogViewNewValue.Name = "LocalLogViewNewValue";
            this.LocalLogViewNewValue.ReadOnly = true;
            // 
            // LocalLogViewUsername
            // 
            this.LocalLogViewUsername.DataPropertyName = "username";
            this.LocalLogViewUsername.HeaderText = "Username";
            this.LocalLogViewUsername.Name = "LocalLogViewUsername";
            this.LocalLogViewUsername.ReadOnly = true;
            // 
            // LocalLogsLabel
            // 
            this.LocalLogsLabel.AutoSize = true;
            this.LocalLogsLabel.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.LocalLogsLabel.Location = new System.Drawing.Point(3, 4);
            this.LocalLogsLabel.Name = "LocalLogsLabel";
            this.LocalLogsLabel.Size = new System.Drawing.Size(80, 19);
            this.LocalLogsLabel.TabIndex = 14;
            this.LocalLogsLabel.Text = "Local logs:";
            // 
            // FormCloseButton
            // 
            this.FormCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FormCloseButton.BackColor = System.Drawing.Color.Green;
            this.FormCloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FormCloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormCloseButton.Location = new System.Drawing.Point(926, 725);
            this.FormCloseButton.Name = "FormCloseButton";
            this.FormCloseButton.Size = new System.Drawing.Size(75, 28);
            this.FormCloseButton.TabIndex = 5;
            this.FormCloseButton.Text = "&Close";
            this.FormCloseButton.UseVisualStyleBackColor = false;
            this.FormCloseButton.Click += new System.EventHandler(this.FormCloseButton_Click);
            // 
            // LogViewerForm
            // 
            this.AcceptButton = this.FormCloseButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            this.CancelButton = this.FormCloseButton;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.FormCloseButton);
            this.Controls.Add(this.logSplitContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LogViewerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Log viewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogViewerForm_FormClosing);
            this.Load += new System.EventHandler(this.LogViewerForm_Load);
            this.logSplitContainer.Panel1.ResumeLayout(false);
            this.logSplitContainer.Panel1.PerformLayout();
            this.logSplitContainer.Panel2.ResumeLayout(false);
            this.logSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logSplitContainer)).EndInit();
            this.logSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DatabaseLogsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LocalLogsDataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        
        #endregion

        private System.Windows.Forms.SplitContainer logSplitContainer;
        private MetroFramework.Controls.MetroLabel DatabaseLogsLabel;
        private MetroFramework.Controls.MetroLabel LocalLogsLabel;
        private System.Windows.Forms.DataGridView DatabaseLogsDataGridView;
        private System.Windows.Forms.DataGridView LocalLogsDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseLogGridId;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseLogGridDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseLogGridEventType;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseLogGridEvent;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseLogGridDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseLogGridOldValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseLogGridNewValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseGridUser;
        private System.Windows.Forms.Button FormCloseButton;
        private MetroFramework.Controls.MetroTextBox DatabaseLogsDescriptionAndOldNewValuesFilter;
        private MetroFramework.Controls.MetroButton DatabaseLogsSearchButton;
        private MetroFramework.Controls.MetroComboBox DatabaseLogsEventTypeFilter;
        private MetroFramework.Controls.MetroLabel DatabaseLogsStartDateLabel;
        private System.Windows.Forms.DateTimePicker DatabaseLogsEndDatePicker;
        private System.Windows.Forms.DateTimePicker DatabaseLogsStartDatePicker;
        private MetroFramework.Controls.MetroLabel DatabaseLogsEndDateLabel;
        private MetroFramework.Controls.MetroLabel DatabaseLogsEventTypeLabel;
        private MetroFramework.Controls.MetroLabel DatabaseLogsStartDateErrorLabel;
        private MetroFramework.Controls.MetroLabel LocalLogsEventTypeLabel;
        private MetroFramework.Controls.MetroLabel LocalLogsEndDateLabel;
        private MetroFramework.Controls.MetroLabel LocalLogsStartDateLabel;
        private System.Windows.Forms.DateTimePicker LocalLogsEndDatePicker;
        private System.Windows.Forms.DateTimePicker LocalLogsStartDatePicker;
        private MetroFramework.Controls.MetroComboBox LocalLogsEventTypeFilter;
        private MetroFramework.Controls.MetroButton LocalLogsSearchButton;
        private MetroFramework.Controls.MetroTextBox LocalLogsDescriptionAndOldNewValuesFilter;
        private MetroFramework.Controls.MetroLabel LocalLogsStartDateErrorLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewId;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewOldValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewNewValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocalLogViewUsername;
    }
}
