/*
 * Shows two read-only grids of log entries for one environment: database logs fetched through the
 * logging manager, and local logs read from it directly. On load, each list is cached in a field
 * and copied into a DataTable that is bound to its grid. Each grid's Search button validates the
 * date range and wraps that table in a new BindingSource whose Filter is assembled from the date,
 * event-type and free-text inputs. Clicking a row looks the entry up in the cached list, writes a
 * log record, and opens a modal detail form. Form load, form closing, detail views and load errors
 * are each recorded through CreateLogRecord.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using MetroFramework.Forms;
using Newtonsoft.Json;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Application.GARRALIA
{
    using Exception = System.Exception;

    public partial class LogViewerForm : MetroForm
    {
        private readonly SystemManager _systemManager;
        private readonly LoggingManager _loggingManager;
        private readonly string _environmentId;
        /// <summary>
        /// True while Load is binding the grids, so the cell-click handlers ignore clicks during
        /// that time.
        /// </summary>
        private bool _fillingForm;

        /// <summary>
        /// The cached lists keep the full entries, so a clicked row can be turned back into its
        /// source object for the detail form.
        /// </summary>
        private List<LogModel> _databaseLogs;
        private List<LogEntryModel> _localLogs;

        public LogViewerForm(SystemManager systemManager, string environmentId)
        {
            InitializeComponent();

            _systemManager = systemManager;
            // The logging manager is taken from the system manager once here; loading goes through
            // it, and record writing goes through the system manager.
            _loggingManager = systemManager.LoggingManager;
            _environmentId = environmentId;
        }

        private async void LogViewerForm_Load(object sender, EventArgs e)
        {
            // Columns are defined in the designer and matched to DataTable columns by
            // DataPropertyName, so automatic column generation is turned off to stop extra columns
            // being added.
            DatabaseLogsDataGridView.AutoGenerateColumns = false;
            LocalLogsDataGridView.AutoGenerateColumns = false;

            try
            {
                _fillingForm = true;

                // Database logs are awaited before local logs are read, so the database grid is
                // filled first and any failure in either step goes to HandleError.
                _databaseLogs = await _loggingManager.GetEnvironmentDatabaseLogs(_environmentId);
                FillDatabaseLogGrid();

                _localLogs = _loggingManager.GetEnvironmentLocalLogs(_environmentId);
                FillLocalLogGrid();

                _fillingForm = false;
            }
            catch (Exception exception)
            {
                await HandleError("Log viewer form load", exception);
            }
        }

        private async void LogViewerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This async void handler returns at its first await, so the form keeps closing
            // without waiting for the record to be written.
            await CreateLogRecord("Log viewer form closing", environmentId: _environmentId);
        }

        private async Task HandleError(string source, Exception err)
        {
            // The exception message is wrapped in a JSON object, for example
            // {"message":"Timeout"}, and passed to the log record as its old value.
            string errorMessage = JsonConvert.SerializeObject(new { message = err.Message });

            await CreateLogRecord(message: "Error in " + source, oldValue: errorMessage, level: LogLevel.Error,
                environmentId: _environmentId, writeToDatabase: true);

            MessageBox.Show(err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Every record from this form uses the fixed source "Log Viewer Form"; writeToDatabase
        /// defaults to false and only HandleError passes true.
        /// </summary>
        private async Task CreateLogRecord(string message, object oldValue = null, object newValue = null,
            string environmentId = null, LogLevel level = LogLevel.Information, LookupEventModel lookupEvent = null,
            bool writeToDatabase = false)
        {
            await _systemManager.CreateLogRecord("Log Viewer Form", message, oldValue, newValue, environmentId,
                level, lookupEvent, writeToDatabase: writeToDatabase);
        }

        private void FillDatabaseLogGrid()
        {
            // Rows.Add fills cells by position, so its argument order has to follow the column
            // order declared here (newValue comes before oldValue), while the grid binds by name
            // and shows its own column order.
            DataTable logDataTable = new DataTable();
            logDataTable.Columns.Add("id", typeof(Guid));
            logDataTable.Columns.Add("date", typeof(DateTime));
            logDataTable.Columns.Add("eventTypeDescription", typeof(string));
            logDataTable.Columns.Add("eventDescription", typeof(string));
            logDataTable.Columns.Add("description", typeof(string));
            logDataTable.Columns.Add("newValue", typeof(string));
            logDataTable.Columns.Add("oldValue", typeof(string));
            logDataTable.Columns.Add("username", typeof(string));

            foreach (LogModel log in _databaseLogs)
            {
                logDataTable.Rows.Add(log.Id, log.Date, log.EventTypeDescription, log.EventDescription,
                    log.Description, log.NewValue, log.OldValue, log.Username);
            }

            DatabaseLogsDataGridView.DataSource = logDataTable;
            // Newest entries come first; the sort column is found by its designer Name, and a
            // missing column throws instead of sorting nothing.
            DatabaseLogsDataGridView.Sort(DatabaseLogsDataGridView.Columns["DatabaseLogGridDate"] ??
                throw new InvalidOperationException(), ListSortDirection.Descending);
        }

        private void FillLocalLogGrid()
        {
            DataTable logDataTable = new DataTable();
            // The local id is the entry's index in _localLogs rather than a stored identifier, so
            // a row still maps back to its entry after sorting or filtering: the row showing
            // _localLogs[3] carries id 3.
            logDataTable.Columns.Add("id", typeof(int));
            logDataTable.Columns.Add("date", typeof(DateTime));
            logDataTable.Columns.Add("level", typeof(string));
            logDataTable.Columns.Add("source", typeof(string));
            logDataTable.Columns.Add("description", typeof(string));
            logDataTable.Columns.Add("newValue", typeof(string));
            logDataTable.Columns.Add("oldValue", typeof(string));
            logDataTable.Columns.Add("username", typeof(string));

            for (int i = 0;i < _localLogs.Count;i++)
            {
                LogEntryModel log = _localLogs[i];

                logDataTable.Rows.Add(i, log.Date, log.Level, log.Source, log.Description, log.NewValue,
                    log.OldValue, log.Username);
            }

            LocalLogsDataGridView.DataSource = logDataTable;
        }

        // Buttons --------------------------------------------------------------------------------------
        private void FormCloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private async void DatabaseLogsDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_fillingForm)
            {
                return;
            }
            
            // A row index of -1 means the click landed on a column header, not on a log row.
            if (e.RowIndex == -1)
            {
                return;
            }
            
            int selectedRowCount = DatabaseLogsDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);

            if (selectedRowCount > 0)
            {
                DataGridViewRow selected = DatabaseLogsDataGridView.SelectedRows[0];
                // The hidden id column carries the log's Id, and it is compared as text against
                // each cached database log.
                string logId = selected.Cells["DatabaseLogGridId"].Value.ToString();
                LogModel selectedLog = _databaseLogs.First(l => l.Id.Equals(logId));

                await CreateLogRecord("View log detail", environmentId: _environmentId);

                using LogDetailViewForm logDetailViewForm = new LogDetailViewForm(selectedLog.Date, selectedLog.Description,
                    selectedLog.Username, selectedLog.OldValue, selectedLog.NewValue);
                logDetailViewForm.ShowDialog();
            }
        }

        private async void LocalLogsDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_fillingForm)
            {
                return;
            }

            if (e.RowIndex == -1)
            {
                return;
            }

            int selectedRowCount = LocalLogsDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);

            if (selectedRowCount > 0)
            {
                DataGridViewRow selected = LocalLogsDataGridView.SelectedRows[0];
                // The hidden id holds the list index assigned in FillLocalLogGrid, so it indexes
                // _localLogs directly.
                int logIndex = Convert.ToInt32(selected.Cells["LocalLogViewId"].Value);
                LogEntryModel selectedLog = _localLogs[logIndex];

                await CreateLogRecord("View log detail", environmentId: _environmentId);

                using LogDetailViewForm logDetailViewForm = new LogDetailViewForm(DateTime.Parse(selectedLog.Date), selectedLog.Description,
                    selectedLog.Username, selectedLog.OldValue, selectedLog.NewValue, isServerLocalLog: true);
                logDetailViewForm.ShowDialog();
            }
        }

        private void DatabaseLogsSearchButton_Click(object sender, EventArgs e)
        {
            if (!IsValidStartDateAndEndDate(DatabaseLogsStartDatePicker.Value, DatabaseLogsEndDatePicker.Value,
                DatabaseLogsStartDateErrorLabel))
            {
                return;
            }
            
            DateTime startDate = DatabaseLogsStartDatePicker.Value.Date;
            // The end bound moves to midnight after the chosen day, so that whole day is included:
            // an end of 5 March at 14:30 becomes 6 March 00:00.
            DateTime endDate = DatabaseLogsEndDatePicker.Value.AddDays(1).Date;

            string descriptionAndOldNewValuesFilterValue = DatabaseLogsDescriptionAndOldNewValuesFilter.Text;
            // The first combo item is an empty string, which counts as "no event type" and adds no
            // condition.
            string levelFilterValue = DatabaseLogsEventTypeFilter?.SelectedItem?.ToString();

            BindingSource filteredDataBindingSource = new BindingSource();
            // the logs table that FillDatabaseLogGrid bound, not the previous search's binding source
            filteredDataBindingSource.DataSource = (DatabaseLogsDataGridView.DataSource as BindingSource)?.DataSource ??
                DatabaseLogsDataGridView.DataSource;

            StringBuilder filterStringBuilder = new StringBuilder();
            filterStringBuilder.Append(GetDatabaseLogsStartAndEndDatesFilterPattern(startDate, endDate));

            if (!string.IsNullOrEmpty(levelFilterValue))
            {
                filterStringBuilder.Append(" AND " + GetDatabaseLogsEventTypeFilterPattern(levelFilterValue));
            }

            if (descriptionAndOldNewValuesFilterValue != "")
            {
                // The text condition is a chain of ORs, so it is put in parentheses; because AND
                // binds tighter than OR, leaving them out would let rows outside the date range
                // match.
                filterStringBuilder.Append(" AND (" +
                    GetDatabaseLogsDescriptionAndOldNewValuesFilterPattern(descriptionAndOldNewValuesFilterValue) + ")");
            }

            // Filter is a DataView row-filter expression, for example "date >= '…' AND date <= '…'
            // AND eventTypeDescription LIKE '%Error%'".
            filteredDataBindingSource.Filter = filterStringBuilder.ToString();
            DatabaseLogsDataGridView.DataSource = filteredDataBindingSource;
        }

        private string GetDatabaseLogsStartAndEndDatesFilterPattern(DateTime startDate, DateTime endDate)
        {
            // Field names come from the grid columns' DataPropertyName, so they match the
            // DataTable column names only while the designer and FillDatabaseLogGrid agree.
            var dataPropertyName = DatabaseLogsDataGridView.Columns["DatabaseLogGridDate"]?.DataPropertyName;
            
            return $"{dataPropertyName} >= '{startDate}' AND {dataPropertyName} <= '{endDate}'";
        }

        private string GetDatabaseLogsEventTypeFilterPattern(string eventTypeFilterValue)
        {
            eventTypeFilterValue = EscapeFilterValue(eventTypeFilterValue);

            // The match is a substring LIKE, so the value "Error" also matches any event type
            // description that contains that word.
            return $"{DatabaseLogsDataGridView.Columns["DatabaseLogGridEventType"]?.DataPropertyName} " +
                $"LIKE '%{eventTypeFilterValue}%'";
        }

        private string GetDatabaseLogsDescriptionAndOldNewValuesFilterPattern(string descriptionAndOldNewValuesFilterValue)
        {
            descriptionAndOldNewValuesFilterValue = EscapeFilterValue(descriptionAndOldNewValuesFilterValue);

            // A single search term is matched against the event, description, old value and new
            // value fields, and a row matches if any one of them contains it.
            return $"{DatabaseLogsDataGridView.Columns["DatabaseLogGridEvent"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%' " +
                $"OR {DatabaseLogsDataGridView.Columns["DatabaseLogGridDescription"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%' " +
                $"OR {DatabaseLogsDataGridView.Columns["DatabaseLogGridOldValue"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%' " +
                $"OR {DatabaseLogsDataGridView.Columns["DatabaseLogGridNewValue"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%'";
        }

        private void LocalLogsSearchButton_Click(object sender, EventArgs e)
        {
            if (!IsValidStartDateAndEndDate(LocalLogsStartDatePicker.Value, LocalLogsEndDatePicker.Value,
                LocalLogsStartDateErrorLabel))
            {
                return;
            }

            DateTime startDate = LocalLogsStartDatePicker.Value.Date;
            // The local search uses the same day rounding as the database search: the start is cut
            // to midnight, and the end becomes midnight of the following day.
            DateTime endDate = LocalLogsEndDatePicker.Value.AddDays(1).Date;

            string descriptionAndOldNewValuesFilterValue = LocalLogsDescriptionAndOldNewValuesFilter.Text;
            // As in the database search, an empty or missing selection leaves out the level
            // condition.
            string levelFilterValue = LocalLogsEventTypeFilter?.SelectedItem?.ToString();

            BindingSource filteredDataBindingSource = new BindingSource();
            // the logs table that FillLocalLogGrid bound, not the previous search's binding source
            filteredDataBindingSource.DataSource = (LocalLogsDataGridView.DataSource as BindingSource)?.DataSource ??
                LocalLogsDataGridView.DataSource;

            StringBuilder filterStringBuilder = new StringBuilder();
            filterStringBuilder.Append(GetLocalLogsStartAndEndDatesFilterPattern(startDate, endDate));

            if (!string.IsNullOrEmpty(levelFilterValue))
            {
                filterStringBuilder.Append(" AND " + GetLocalLogsLevelFilterPattern(levelFilterValue));
            }

            if (descriptionAndOldNewValuesFilterValue != "")
            {
                filterStringBuilder.Append(" AND (" +
                    GetLocalLogsDescriptionAndOldNewValuesFilterPattern(descriptionAndOldNewValuesFilterValue) + ")");
            }

            filteredDataBindingSource.Filter = filterStringBuilder.ToString();
            LocalLogsDataGridView.DataSource = filteredDataBindingSource;
        }

        private bool IsValidStartDateAndEndDate(DateTime startDate, DateTime endDate, Label startDateErrorLabel)
        {
            // Only the date parts are compared, so a start equal to the end, or to today, is
            // accepted; a start later than today or later than the end date is rejected.
            if (startDate.Date > DateTime.Now.Date || startDate.Date > endDate.Date)
            {
                // The error label is shown and given its text here, and both are cleared again on
                // the next valid search.
                startDateErrorLabel.Visible = true;
                startDateErrorLabel.Text = "Invalid start date";

                return false;
            }

            startDateErrorLabel.Visible = false;
            startDateErrorLabel.Text = "";

            return true;
        }

        private string GetLocalLogsStartAndEndDatesFilterPattern(DateTime startDate, DateTime endDate)
        {
            // The date field name is read from the local grid's date column, so this expression
            // filters the same DataTable that FillLocalLogGrid bound.
            var dataPropertyName = LocalLogsDataGridView.Columns["LocalLogViewDate"]?.DataPropertyName;
            
            return $"{dataPropertyName} >= '{startDate}' AND {dataPropertyName} <= '{endDate}'";
        }

        private string GetLocalLogsLevelFilterPattern(string levelFilterValue)
        {
            levelFilterValue = EscapeFilterValue(levelFilterValue);

            // Levels are matched as substrings, in the same way as the database event-type filter.
            return $"{LocalLogsDataGridView.Columns["LocalLogViewLevel"]?.DataPropertyName} " +
                $"LIKE '%{levelFilterValue}%'";
        }

        private string GetLocalLogsDescriptionAndOldNewValuesFilterPattern(string descriptionAndOldNewValuesFilterValue)
        {
            descriptionAndOldNewValuesFilterValue = EscapeFilterValue(descriptionAndOldNewValuesFilterValue);

            // In the local grid the free text is checked against source instead of event, and also
            // against description, old value and new value.
            return $"{LocalLogsDataGridView.Columns["LocalLogViewSource"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%' " +
                $"OR {LocalLogsDataGridView.Columns["LocalLogViewDescription"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%' " +
                $"OR {LocalLogsDataGridView.Columns["LocalLogViewOldValue"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%' " +
                $"OR {LocalLogsDataGridView.Columns["LocalLogViewNewValue"]?.DataPropertyName} " +
                $"LIKE '%{descriptionAndOldNewValuesFilterValue}%'";
        }

        /// <summary>
        /// Makes user text literal inside a quoted LIKE pattern: the wildcard and bracket
        /// characters *, %, [ and ] are each wrapped in brackets, and a single quote is doubled so
        /// it cannot end the string. For example, 50% becomes 50[%] and O'Hara becomes O''Hara.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            StringBuilder escapedValue = new StringBuilder();

            // A null value is treated as empty, so the method returns an empty string.
            foreach (char character in value ?? "")
            {
                if (character == '*' || character == '%' || character == '[' || character == ']')
                {
                    escapedValue.Append('[').Append(character).Append(']');
                }
                else if (character == '\'')
                {
                    escapedValue.Append("''");
                }
                else
                {
                    escapedValue.Append(character);
                }
            }

            return escapedValue.ToString();
        }
    }
}
