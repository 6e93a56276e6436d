/*
 * A dialog that adds a new environment or edits an existing one, using a name, a release group
 * chosen from a looked-up list and an auto-check flag. On load it fetches the release groups,
 * fills the controls for the chosen mode and marks the dirty tracker clean. Save validates the
 * name, sends an insert or update through an EnvironmentManager, logs the result, marks the
 * tracker clean and closes. Closing while dirty asks whether to save, discard or stay. In Edit
 * mode the caller must set _environment before the form loads, and after a save it holds the
 * environment returned by the server.
 */
using MetroFramework.Forms;
using Newtonsoft.Json;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;
using Renvivik.Utilities.WinformsDirtyTracking.GARRALIA;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Renvivik.Application.GARRALIA
{
    using Exception = System.Exception;

    public partial class EnvironmentAddEditForm : MetroForm
    {
        /// <summary>
        /// Created in the load handler, not the constructor, so it exists only once the form has
        /// loaded. Both closing and saving read it.
        /// </summary>
        private DirtyTracker _dirtyTracker;

        private readonly SystemManager _systemManager;
        private readonly APIManager _apiManager;
        private readonly string _groupId;
        private readonly string _organisationId;
        private List<LookupReleaseGroupModel> _lookupReleaseGroups;
        /// <summary>
        /// Input in Edit mode and output of a save in both modes. A caller can read it after the
        /// dialog closes to get the stored environment.
        /// </summary>
        public EnvironmentModel _environment;

        public enum FormType
        {
            Add = 0,
            Edit = 1
        }
        private readonly FormType _formType;

        //default to edit environment, caller has to sent FormType.Add if required
        public EnvironmentAddEditForm(SystemManager systemManager, string groupId, string organisationId, FormType formType = FormType.Edit)
        {
            InitializeComponent();
            _systemManager = systemManager;
            _apiManager = systemManager.APIManager;
            _groupId = groupId;
            _organisationId = organisationId;
            _formType = formType;
        }

        /// <summary>
        /// Any exception from the lookup or from filling the controls is logged and shown, and the
        /// form stays open. MarkAsClean runs after the try/catch in every case, so values set in
        /// code are not treated as user edits.
        /// </summary>
        private async void EnvironmentAddEditForm_Load(object sender, EventArgs e)
        {
            _dirtyTracker = new DirtyTracker(this);

            var releaseGroupManager = new LookupReleaseGroupManager(_apiManager);
            try
            {
                //load release group combobox - required in add / edit
                await FillReleaseGroupsComboBox(releaseGroupManager);

                if (_formType == FormType.Add)
                {
                    FillAddControls();
                }
                else
                {
                    FillEditControls();
                }
                await CreateLogRecord($"Edit form loaded. {_lookupReleaseGroups.Count} release groups");
            }
            catch (Exception ex)
            {
                await HandleError("Environment form load", ex);
            }
            _dirtyTracker.MarkAsClean();
        }

        /// <summary>
        /// The list is kept in _lookupReleaseGroups so FillEditControls can find the index of the
        /// environment's group. SelectedValue is later read as the group id.
        /// </summary>
        private async Task FillReleaseGroupsComboBox(LookupReleaseGroupManager lookupReleaseGroupManager)
        {
            _lookupReleaseGroups = await lookupReleaseGroupManager.GetLookupReleaseGroups();

            BindingSource lookupReleaseGroupsDataSource = new BindingSource()
            {
                DataSource = _lookupReleaseGroups
            };

            ReleaseGroupComboBox.DataSource = lookupReleaseGroupsDataSource;
            ReleaseGroupComboBox.DisplayMember = "description";
            ReleaseGroupComboBox.ValueMember = "id";
        }

        private void FillEditControls()
        {
            //set dialog title
            this.Text = "Edit environment";

            //set save button text
            FormSaveButton.Text = "Save";

            //check selected autocheck value
            AutoCheckCheckbox.Checked = _environment.AutoCheck.GetValueOrDefault();

            //copy passed environment name into the textbox
            NameTextbox.Text = _environment.Name;

            //set release combobox selected value
            string environmentRelease = _environment.LookupReleaseGroup.Id;
            // FindIndex returns -1 when no group matches, and setting SelectedIndex to -1 leaves
            // the combo box with nothing selected.
            int envIndex = _lookupReleaseGroups.FindIndex(r => r.Id.Equals(environmentRelease));
            ReleaseGroupComboBox.SelectedIndex = envIndex;
        }

        private void FillAddControls()
        {
            //set dialog title
            this.Text = "Add environment";

            FormSaveButton.Text = "Add";

            //set checkboxes
            AutoCheckCheckbox.Checked = true;

            //set defaults on textboxes
            NameTextbox.Text = "";

            // The first group is the default. With an empty list this setter throws, and the load
            // handler's catch reports the error.
            ReleaseGroupComboBox.SelectedIndex=0;
        }

        /// <summary>
        /// Choosing Yes keeps the form open while SaveData runs. A successful save marks the
        /// tracker clean and calls Close, which enters this handler again and takes the else
        /// branch. A failed or invalid save leaves the form open and dirty.
        /// </summary>
        private async void EnvironmentAddEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_dirtyTracker.IsDirty)
            {
                var result = MessageBox.Show("Data has been changed. Do you want to save changes?", "Data changed",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                // the close goes ahead or stops on e.Cancel as it stands at the first await
                e.Cancel = result != DialogResult.No;
                await CreateLogRecord("Dirty environment form closing", null, null, null, LogLevel.Warning);
                switch (result)
                {
                    case DialogResult.Yes:
                        await CreateLogRecord("Dirty environment form closing - save result", null, null, null, LogLevel.Warning);
                        await SaveData();
                        break;

                    case DialogResult.No:
                        await CreateLogRecord("Dirty environment form closing - abandon changes", null, null, null, LogLevel.Warning);
                        //return without saving data
                        e.Cancel = false;
                        break;

                    case DialogResult.Cancel:
                        await CreateLogRecord("Dirty environment form closing - cancel closing", null, null, null, LogLevel.Warning);
                        e.Cancel = true;
                        break;
                }
            }
            else
            {
                e.Cancel = false;
                await CreateLogRecord("Environment form closing");
            }
        }

        /// <summary>
        /// The message is wrapped in a JSON object, for example {"message":"Timeout"}, and stored
        /// as the log's old value. The record is written to the database as well as the normal log,
        /// and then the user sees the raw message.
        /// </summary>
        private async Task HandleError(string source, Exception err)
        {
            var errors = new { message = err.Message };

            //write log record here
            string errorMessage = JsonConvert.SerializeObject(errors);
            await CreateLogRecord($"Error in {source}", errorMessage, null, null, LogLevel.Error, null, true);

            MessageBox.Show(err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>
        /// Every record from this form gets the same source label. This wrapper passes null for the
        /// one argument it does not expose.
        /// </summary>
        private async Task CreateLogRecord(string message, object oldValue = null, object newValue = null, string environmentId = null, LogLevel level = LogLevel.Information, LookupEventModel lookupEvent = null, bool writeToDatabase = false)
        {
            await _systemManager.CreateLogRecord("Environment Add / Edit Form", message, oldValue, newValue, environmentId, level, lookupEvent, null, writeToDatabase);
        }

        private void NameTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool cancel = false;

            // Setting e.Cancel marks the control as invalid, which makes ValidateChildren in
            // SaveData return false. Because the form uses EnableAllowFocusChange, focus can still
            // leave the empty box and only the error icon is shown.
            if (NameTextbox.Text.IIsNullOrEmpty(true))
            {
                cancel = true;
                errorProvider.SetError(NameTextbox, "You must provide a name");
            }
            else
            {
                errorProvider.SetError(NameTextbox, "");
            }

            e.Cancel = cancel;
        }

        private async Task AddEnvironment(EnvironmentManager environmentManager)
        {
            //must have valid group and organisation id to add environment - put into dto as strings
            var newEnvironmentObject = new EnvironmentInsertModel(NameTextbox.Text, _groupId, _organisationId, ReleaseGroupComboBox.SelectedValue.ToString(), AutoCheckCheckbox.Checked);

            // The returned model replaces _environment, so its Id is available for the log record
            // that follows.
            _environment = await environmentManager.NewEnvironment(newEnvironmentObject);

            var updateEvent = _systemManager.FindEvent("Update");
            await CreateLogRecord("Add environment", null, _environment, _environment.Id, LogLevel.Information, updateEvent, true);
        }

        private async Task EditEnvironment(EnvironmentManager environmentManager)
        {
            var environmentId = _environment.Id;

            var environmentName = NameTextbox.Text;
            var lookupReleaseGroupId = ReleaseGroupComboBox.SelectedValue.ToString();
            var editEnvironmentObject = new EnvironmentUpdateModel(environmentId, environmentName, AutoCheckCheckbox.Checked, lookupReleaseGroupId);

            var updatedEnvironment = await environmentManager.EditEnvironment(editEnvironmentObject);

            var updateEvent = _systemManager.FindEvent("Update");
            // The log call runs before _environment is replaced so that it records both the old
            // and the new values.
            await CreateLogRecord("Edit environment", _environment, updatedEnvironment, _environment.Id, LogLevel.Information, updateEvent, true);
            _environment = updatedEnvironment;
        }

        private async Task SaveData()
        {
            // A save happens only if something changed and every enabled control passes
            // validation. Otherwise it returns without a message and the form stays open.
            if (_dirtyTracker.IsDirty && ValidateChildren(ValidationConstraints.Enabled))
            {
                var environmentManager = new EnvironmentManager(_apiManager);
                try
                {
                    if (_formType == FormType.Add)
                    {
                       await AddEnvironment(environmentManager);
                    }
                    else
                    {
                       await EditEnvironment(environmentManager);
                    }
                    // Marking clean before Close is needed because FormClosing would otherwise see
                    // the form as dirty and ask the user again.
                    _dirtyTracker.MarkAsClean();
                    Close();
                }
                catch (Exception ex)
                {
                    //manage errors
                    await HandleError("Save data", ex);
                }
            }
        }

        /// <summary>
        /// The designer also gives this button DialogResult.Cancel. Closing still goes through
        /// FormClosing, so unsaved changes bring up the save prompt.
        /// </summary>
        private void FormCancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Also triggered by Enter, because this button is the form's AcceptButton. When nothing
        /// has changed the click does nothing, and the dialog stays open.
        /// </summary>
        private async void FormSaveButton_Click(object sender, EventArgs e)
        {
            if (_dirtyTracker.IsDirty)
            {
                await SaveData();
            }
        }
    }
}
