/*
 * Edits an organisation's backup and working paths. The caller must set _organisation before the
 * form loads; Load copies its two paths into the text boxes and marks the DirtyTracker clean, so
 * only user edits count as changes. Saving, from the Save button or from answering Yes on the
 * close prompt, sends an update through OrganisationManager, logs the old and new organisation,
 * stores the returned one, marks the tracker clean and closes. Closing with unsaved edits asks
 * whether to save, discard or stay, and the Validating handlers flag blank paths through the error
 * provider.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Threading.Tasks;
using Renvivik.Utilities.WinformsDirtyTracking.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Manager.GARRALIA;
using Renvivik.Utilities.GARRALIA;

namespace Renvivik.Application.GARRALIA
{
    using Exception = System.Exception;

    public partial class OrganisationEditForm : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Created in Load, not in the constructor; the closing and Save handlers both read it, so
        /// they rely on Load having run.
        /// </summary>
        private DirtyTracker _dirtyTracker;
        private readonly SystemManager _systemManager;
        private readonly APIManager _apiManager;
        /// <summary>
        /// Load dereferences this, so it must be assigned before the form is shown; after a
        /// successful save it holds the organisation returned by the update call.
        /// </summary>
        public OrganisationModel _organisation;

        public OrganisationEditForm(SystemManager systemManager)
        {
            InitializeComponent();
            _systemManager = systemManager;
            _apiManager = systemManager.APIManager;
        }

        private void OrganisationEditForm_Load(object sender, EventArgs e)
        {
            // MarkAsClean comes after filling the boxes so the loaded values are not treated as
            // user changes.
            _dirtyTracker = new DirtyTracker(this);
            BackupPathTextbox.Text = _organisation.BackupPath;
            WorkingPathTextbox.Text = _organisation.WorkingPath;
            _dirtyTracker.MarkAsClean();
        }

        private async void OrganisationEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_dirtyTracker.IsDirty)
            {
                DialogResult result = MessageBox.Show("Data has been changed. Do you want to save changes?", "Data changed", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                // the close goes ahead or stops on e.Cancel as it stands at the first await
                e.Cancel = result != DialogResult.No;
                await CreateLogRecord("Dirty organisation form closing", level: LogLevel.Warning);
                switch (result)
                {
                    // e.Cancel stays true here, so this close is stopped; SaveData calls Close
                    // again after marking the tracker clean, and that second pass takes the
                    // not-dirty branch and closes.
                    case DialogResult.Yes:
                        await CreateLogRecord("Dirty organisation form closing - save result", level: LogLevel.Warning);
                        await SaveData();
                        break;
                    case DialogResult.No:
                        await CreateLogRecord("Dirty organisation form closing - abandon changes", level: LogLevel.Warning);
                        e.Cancel = false;
                        break;
                    case DialogResult.Cancel:
                        await CreateLogRecord("Dirty organisation form closing - cancel closing", level: LogLevel.Warning);
                        e.Cancel = true;
                        break;
                }
            }
            else
            {
                e.Cancel = false;
                await CreateLogRecord("Organisation form closing");
            }
        }

        /// <summary>
        /// Generic error handler for the form
        /// </summary>
        /// <param name="source">The origin location of the error as a string</param>
        /// <param name="err">The exception object that caused the error</param>
        /// <returns></returns>
        private async Task HandleError(string source, Exception err)
        {
            // Only the exception message goes into the log, as JSON such as {"errorMsg":"..."}
            // passed in the old-value slot.
            var errorMessage = JsonConvert.SerializeObject(new
            {
                errorMsg = err.Message
            });
            await CreateLogRecord($"Error in {source}", errorMessage, environmentId: null, level: LogLevel.Error, writeToDatabase: true);
            MessageBox.Show(err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private async Task CreateLogRecord(string message, object oldValue = null, object newValue = null, string environmentId = null, LogLevel level = LogLevel.Information, LookupEventModel lookupEvent = null, bool writeToDatabase = false)
        {
            // Every record from this form carries the same source name; by default it is
            // Information level and is not written to the database.
            await _systemManager.CreateLogRecord("Organisation Edit Form", message, oldValue, newValue, environmentId, level, lookupEvent, writeToDatabase: writeToDatabase);
        }

        private void BackupPathTextbox_Validating(object sender, CancelEventArgs e)
        {
            bool cancel = false;

            // Validate backup path textbox
            if (BackupPathTextbox.Text.IIsNullOrEmpty(trimWhitespace: true))
            {
                cancel = true;
                errorProvider.SetError(BackupPathTextbox, "You must provide a backup path");
            }
            else
            {
                // An empty message clears any earlier error icon on this box.
                errorProvider.SetError(BackupPathTextbox, "");
            }

            e.Cancel = cancel;
        }

        private void WorkingPathTextbox_Validating(object sender, CancelEventArgs e)
        {
            bool cancel = false;

            // Validate working path textbox
            if (WorkingPathTextbox.Text.IIsNullOrEmpty(trimWhitespace: true))
            {
                cancel = true;
                errorProvider.SetError(WorkingPathTextbox, "You must provide a working path");
            }
            else
            {
                // An empty message clears any earlier error icon on this box.
                errorProvider.SetError(WorkingPathTextbox, "");
            }

            e.Cancel = cancel;
        }

        private async Task SaveData()
        {
            // The box text is sent as typed, without trimming.
            OrganisationUpdateModel editOrganisationObject = new OrganisationUpdateModel(_organisation.Id, BackupPathTextbox.Text, WorkingPathTextbox.Text);

            // save organisation details
            try
            {
                OrganisationManager organisationManager = new OrganisationManager(_apiManager);
                OrganisationModel updatedOrganisation = await organisationManager.EditOrganisation(editOrganisationObject);
                LookupEventModel updateEvent = _systemManager.FindEvent("Update");
                // The previous _organisation is logged as the old value before it is replaced on
                // the next line.
                await CreateLogRecord("Edit organisation", _organisation, updatedOrganisation, level: LogLevel.Information, lookupEvent: updateEvent, writeToDatabase: true);
                _organisation = updatedOrganisation;
                _dirtyTracker.MarkAsClean();
                // This re-enters FormClosing; the tracker is clean now, so the form closes without
                // a prompt.
                Close();
            }
            catch (Exception ex)
            {
                // On failure the tracker stays dirty and the form stays open, so the user can
                // retry or discard.
                await HandleError("Save data", ex);
            }
        }

        private void FormCancelButton_Click(object sender, EventArgs e)
        {
            // Goes through FormClosing, so unsaved edits still trigger the save prompt.
            Close();
        }

        private async void FormSaveButton_Click(object sender, EventArgs e)
        {
            // With no changes, Save does nothing and the form stays open.
            if (_dirtyTracker.IsDirty)
            {
                await SaveData();
            }
        }
    }
}
