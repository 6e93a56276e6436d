/*
 * Drives the management app's forms the way a user would, on FormDriver's single forms thread.
 * Each test body is passed to Run, shows its forms with Show, sets control values and clicks
 * buttons. It then reads back through the managers what the forms saved. Message boxes and dialogs
 * are answered by Answer timers, which Run disposes when the body ends; timers started earlier in
 * a body keep answering later windows, which is how error boxes get counted. Manager tasks started
 * on the forms thread are waited out with Result, whose WaitFor pumps messages so their
 * continuations can run. Private fields and handlers are reached by reflection through Field and
 * Call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MetroFramework.Controls;
using Renvivik.Application.GARRALIA;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Xunit;
using MainForm = Renvivik.Application.GARRALIA.GARRALIA;
using static Renvivik.GARRALIA.Tests.FormDriver;

namespace Renvivik.GARRALIA.Tests
{
    using Application = System.Windows.Forms.Application;

    // The management app's windows, driven as a user drives them, against the API stand-in
    [Collection("GARRALIA API")]
    public class FormTests
    {
        private readonly StandInFixture _api;
        /// <summary>
        /// Shortcuts to the fixture's shared SystemManager and APIManager, which the forms and
        /// managers take.
        /// </summary>
        private SystemManager SystemManager => _api.SystemManager;
        private APIManager APIManager => _api.SystemManager.APIManager;

        public FormTests(StandInFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// Show is non-modal, so the test keeps running; one DoEvents pumps the messages Show
        /// queued before the test reads the controls.
        /// </summary>
        private static T Show<T>(T form) where T : Form
        {
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// The save handler can await manager calls, which finish only while WaitFor pumps
        /// messages, so the helper waits until the form closes or hides. A save that fails leaves
        /// the form open, and WaitFor then times out after 30 seconds.
        /// </summary>
        private static void Save(Form form)
        {
            Find<Button>(form, "FormSaveButton").PerformClick();
            WaitFor(() => form.IsDisposed || !form.Visible);
        }

        // Yes to the close question, with a save that fails, keeps the form open with its changes
        private static void SaveOnCloseFails(Form form, Func<bool> failed)
        {
            // times: 1 answers only the first modal, the close question, with Yes; any error box
            // that follows is left to an Answer the caller started earlier.
            var saves = Answer("Yes", times: 1);
            form.Close();
            // failed lets the caller wait for its own sign of the failed save, such as an error
            // count reaching a set number.
            WaitFor(() => saves.Count == 1 && failed());
            Application.DoEvents();
            Assert.True(form.Visible);
        }

        [Fact]
        public void MainWindowListsOrganisationsEnvironmentsAndProductsAndRefusesWithoutToken()
        {
            // Copies the fixture's token next to the app binaries for the first run; deleting it
            // afterwards makes the second run start with no token.
            var tokenFile = StandInFixture.Bin("token.json");
            File.Copy(Path.Combine(_api.Folder, "token.json"), tokenFile, true);
            Run(() =>
            {
                var main = Show(new MainForm());
                var organisations = Find<ListBox>(main, "OrganisationsListBox");
                var environments = Find<ListBox>(main, "EnvironmentsListBox");
                var products = Find<ListBox>(main, "ProductsListBox");
                // The lists load asynchronously, and WaitFor pumps messages until the products
                // list has items.
                WaitFor(() => products.Items.Count > 0);
                Assert.Equal(new[] { "Alder Clinics", "Northwind Health" }, organisations.Items.Cast<OrganisationModel>().Select(o => o.Name));

                // In the sorted list checked above, index 1 is Northwind Health; selecting it
                // reloads the environments for that organisation.
                organisations.SelectedIndex = 1;
                WaitFor(() => environments.Items.Cast<EnvironmentModel>().Any(e => e.Name == "Northwind Cloud"));
                environments.SelectedIndex = 0;
                WaitFor(() => products.Items.Count == 3);
                Assert.Contains("Power BI reports", products.Items.Cast<ProductModel>().Select(p => p.ProductDescription));

                string shownPath = null;
                // Cancel closes the edit dialog once it shows modally; the callback reads
                // BackupPathTextbox first, because it runs before the click.
                var dialogs = Answer("Cancel", dialog => shownPath = Find<TextBox>(dialog, "BackupPathTextbox").Text);
                Find<Button>(main, "EditOrganisationButton").PerformClick();
                WaitFor(() => dialogs.Count == 1);
                Assert.Equal("Edit organisation", dialogs[0]);
                // The dialog shows the backup path of the organisation selected in the main
                // window.
                Assert.Equal(((OrganisationModel)organisations.SelectedItem).BackupPath, shownPath);
                main.Close();
            });

            File.Delete(tokenFile);
            Run(() =>
            {
                // Without a token, MainForm shows one message box captioned GARRALIA and disposes
                // itself once that box is answered OK.
                var answered = Answer("OK");
                var main = Show(new MainForm());
                WaitFor(() => main.IsDisposed);
                Assert.Equal(new[] { "GARRALIA" }, answered);
            });
        }

        [Fact]
        public void OrganisationEditSavesPathsRefusesAnEmptyOneAndAsksBeforeDroppingChanges()
        {
            var organisationManager = new OrganisationManager(APIManager);
            var newPath = Path.Combine(StandInFixture.NewFolder(), "backup");
            Run(() =>
            {
                // The initializer sets _organisation after the constructor and before Show, so the
                // form loads with that organisation.
                var form = Show(new OrganisationEditForm(SystemManager) { _organisation = Result(organisationManager.GetOrganisation("o2")) });
                Find<TextBox>(form, "BackupPathTextbox").Text = newPath;
                Save(form);
                Assert.Equal(newPath, Result(organisationManager.GetOrganisation("o2")).BackupPath);

                form = Show(new OrganisationEditForm(SystemManager) { _organisation = Result(organisationManager.GetOrganisation("o2")) });
                var backupPath = Find<TextBox>(form, "BackupPathTextbox");
                // A lone space is refused just as an empty path is.
                backupPath.Text = " ";
                Assert.False(form.ValidateChildren());
                Assert.Equal("You must provide a backup path", Field<ErrorProvider>(form, "errorProvider").GetError(backupPath));
                // With invalid input, the save click shows an OK box and the API keeps newPath.
                var errors = Answer("OK");
                Find<Button>(form, "FormSaveButton").PerformClick();
                WaitFor(() => errors.Count == 1);
                Assert.Equal(newPath, Result(organisationManager.GetOrganisation("o2")).BackupPath);
                // an organisation the API no longer has
                backupPath.Text = newPath + "-gone";
                // o404 is unknown to the API, so saving fails with a second OK box (errors reaches
                // 2) and the form stays open with its changes.
                form._organisation = new OrganisationModel("o404", "Gone", "g1", null, newPath, newPath, null, DateTime.Now, null, DateTime.Now, 0);
                SaveOnCloseFails(form, () => errors.Count == 2);

                // The changes are still unsaved, so closing asks "Data changed"; No drops them and
                // the form disposes.
                var questions = Answer("No");
                form.Close();
                WaitFor(() => form.IsDisposed);
                Assert.Equal(new[] { "Data changed" }, questions);
            });
        }

        [Fact]
        public void EnvironmentAddedAndEditedAndAnEmptyNameRefused()
        {
            var environmentManager = new EnvironmentManager(APIManager);
            Run(() =>
            {
                // Add mode for organisation o2 in group g1, the same pair the environment is
                // looked up by after saving.
                var form = Show(new EnvironmentAddEditForm(SystemManager, "g1", "o2", EnvironmentAddEditForm.FormType.Add));
                var releaseGroups = Find<ComboBox>(form, "ReleaseGroupComboBox");
                // The release groups load asynchronously; index 1 is chosen once both are there,
                // and it saves as rg2.
                WaitFor(() => releaseGroups.Items.Count == 2);
                Find<TextBox>(form, "NameTextbox").Text = "Alder Training";
                releaseGroups.SelectedIndex = 1;
                Find<CheckBox>(form, "AutoCheckCheckbox").Checked = false;
                Save(form);
                var added = Result(environmentManager.GetEnvironmentsForOrganisation("g1", "o2")).Single(e => e.Name == "Alder Training");
                Assert.Equal(("rg2", false), (added.LookupReleaseGroup.Id, added.AutoCheck.Value));

                form = Show(new EnvironmentAddEditForm(SystemManager, "g1", "o2") { _environment = added });
                // Edit mode is chosen by leaving out FormType and setting _environment; the test
                // waits until the form has selected the stored release group (index 1) before
                // changing the name.
                WaitFor(() => Find<ComboBox>(form, "ReleaseGroupComboBox").SelectedIndex == 1);
                Find<TextBox>(form, "NameTextbox").Text = "Alder Training Room";
                Save(form);
                Assert.Equal("Alder Training Room", Result(environmentManager.GetEnvironment(added.Id)).Name);

                form = Show(new EnvironmentAddEditForm(SystemManager, "g1", "o2") { _environment = Result(environmentManager.GetEnvironment(added.Id)) });
                WaitFor(() => Find<ComboBox>(form, "ReleaseGroupComboBox").SelectedIndex == 1);
                var name = Find<TextBox>(form, "NameTextbox");
                name.Text = "";
                Find<Button>(form, "FormSaveButton").PerformClick();
                // An empty name stops the save at validation with no modal shown, since nothing
                // here would answer one: the form stays visible and the error appears only through
                // errorProvider.
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.Equal("You must provide a name", Field<ErrorProvider>(form, "errorProvider").GetError(name));
                // The check is always true because this failed save has nothing to count: Yes runs
                // the save, and the empty name stops it.
                SaveOnCloseFails(form, () => true);
                var questions = Answer("No");
                form.Close();
                WaitFor(() => form.IsDisposed);
                Assert.Equal(new[] { "Data changed" }, questions);
            });
        }

        [Fact]
        public void ProductAddedAndEditedWithTheWarningShown()
        {
            var productManager = new ProductManager(APIManager);
            Run(() =>
            {
                // Add mode for environment e3; the three product names load asynchronously, and
                // WarningText stays hidden while adding.
                var form = Show(new ProductAddEditForm(SystemManager, "e3", ProductAddEditForm.FormType.Add));
                var productNames = Find<ComboBox>(form, "ProductNamesComboBox");
                WaitFor(() => productNames.Items.Count == 3);
                Assert.False(Find<TextBox>(form, "WarningText").Visible);
                // The lookup after saving shows that index 0 is the product named DBPatcher.
                productNames.SelectedIndex = 0;
                Find<CheckBox>(form, "BackupCheckBox").Checked = false;
                Save(form);
                var added = Result(productManager.GetProducts("g1", "o2", "e3")).Single(p => p.LookupProductName.Code == "DBPatcher");
                Assert.False(added.BackupFlag);

                form = Show(new ProductAddEditForm(SystemManager, "e3") { _product = added });
                WaitFor(() => Find<ComboBox>(form, "ProductNamesComboBox").SelectedIndex == 0);
                // When an existing DBPatcher product is edited, WarningText is shown.
                Assert.True(Find<TextBox>(form, "WarningText").Visible);
                Find<CheckBox>(form, "BackupCheckBox").Checked = true;
                Save(form);
                Assert.True(Result(productManager.GetProduct(added.Id)).BackupFlag);
                // Deleting the product here sets up the next form, which edits a product the API
                // no longer has.
                Result(productManager.DeleteProduct(added.Id));

                // a product the API no longer has
                form = Show(new ProductAddEditForm(SystemManager, "e3") { _product = added });
                WaitFor(() => Find<ComboBox>(form, "ProductNamesComboBox").SelectedIndex == 0);
                Find<CheckBox>(form, "BackupCheckBox").Checked = true;
                var errors = Answer("OK");
                // The failed save shows one OK box; the No answer then drops the change when the
                // form closes.
                SaveOnCloseFails(form, () => errors.Count == 1);
                Answer("No");
                form.Close();
            });
        }

        [Fact]
        public void ProductAttributesBuiltFromTheProductAndOnlyChangedValuesSent()
        {
            var productManager = new ProductManager(APIManager);
            Run(() =>
            {
                var product = Result(productManager.GetProduct("p1"));
                var form = Show(new ProductAttributeEditForm(SystemManager) { _product = product });
                // Attribute controls are built after the form loads, named by a prefix and the
                // product and attribute ids as in these names; the test waits for the a4 confirm
                // box before reading any of them.
                WaitFor(() => form.Controls.Find("confirm_$p1-a4", true).Any());
                var server = Find<MetroTextBox>(form, "textBox_$p1-a1");
                // The masking character shows that a4 is built as a password field with a confirm
                // box.
                Assert.Equal('●', Find<MetroTextBox>(form, "password_$p1-a4").PasswordChar);
                server.Text = "sql02";
                Find<MetroCheckBox>(form, "checkbox_p1-a17").Checked = true;
                Save(form);
                var values = Result(productManager.GetProduct("p1")).ProductAttributes.ToDictionary(a => a.LookupAttribute.Code, a => a.AttributeValue);
                // Values are read back by attribute code: a1 saved as DatabaseServer and the a17
                // checkbox as the text "true" under BackupFirst.
                Assert.Equal(("sql02", "true"), (values["DatabaseServer"], values["BackupFirst"]));
                // The password was not touched and still decrypts to its old value, so only the
                // changed values were sent.
                Assert.Equal("Patch-Pa55", Result(productManager.GetDBPatcherDetails("g1", "o1", "e1")).SQLUserPassword);

                form = Show(new ProductAttributeEditForm(SystemManager) { _product = Result(productManager.GetProduct("p1")) });
                WaitFor(() => form.Controls.Find("textBox_$p1-a2", true).Any());
                // a password that is not mandatory still has to match its confirmation
                Find<MetroTextBox>(form, "password_$p1-a4").Text = "New-Pa55";
                Assert.False(form.ValidateChildren());
                Assert.Equal("Passwords do not match", Field<ErrorProvider>(form, "errorProvider").GetError(Find<MetroTextBox>(form, "confirm_$p1-a4")));
                var databases = Find<MetroTextBox>(form, "textBox_$p1-a2");
                // a2 is mandatory, so emptying it keeps the form open on save with its own error.
                databases.Text = "";
                Find<Button>(form, "FormSaveButton").PerformClick();
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.Equal("You must provide a value", Field<ErrorProvider>(form, "errorProvider").GetError(databases));
                SaveOnCloseFails(form, () => true);
                Answer("No");
                form.Close();

                // The p3 form is checked the same way, with a confirmation typed that differs from
                // the password.
                form = Show(new ProductAttributeEditForm(SystemManager) { _product = Result(productManager.GetProduct("p3")) });
                WaitFor(() => form.Controls.Find("confirm_$p3-a10", true).Any());
                Find<MetroTextBox>(form, "password_$p3-a10").Text = "New-Pa55";
                var confirm = Find<MetroTextBox>(form, "confirm_$p3-a10");
                confirm.Text = "Other-Pa55";
                Assert.False(form.ValidateChildren());
                Assert.Equal("Passwords do not match", Field<ErrorProvider>(form, "errorProvider").GetError(confirm));
                Answer("No");
                form.Close();
                WaitFor(() => form.IsDisposed);
            });
        }

        [Fact]
        public async Task LogViewerListsFiltersAndOpensLogs()
        {
            // A database entry with old and new values, at Warning level and no event type.
            await SystemManager.CreateLogRecord("Log viewer test", "Viewer database entry", "old", "new", "e1", LogLevel.Warning, writeToDatabase: true);
            // A local-only entry whose new value is an object; its /srv text is what the local
            // filter later matches.
            await SystemManager.CreateLogRecord("Log viewer test", "Viewer local entry", null, new { path = "/srv" }, "e1");
            // Event types are loaded into SystemManager first, so FindEventType can give Error and
            // Warning below.
            SystemManager.SetLookupEventTypes(await new LookupEventTypeManager(APIManager).GetLookupEventTypes());
            foreach (var level in new[] { LogLevel.Error, LogLevel.Warning })
            {
                // One database entry for each level, so that the "viewer p3" search has two
                // entries to pick between by type.
                await SystemManager.CreateLogRecord("Log viewer test", "Viewer p3 " + level, environmentId: "e1", level: level,
                    lookupEventType: SystemManager.FindEventType(level.ToString()), writeToDatabase: true);
            }
            Run(() =>
            {
                var form = Show(new LogViewerForm(SystemManager, "e1"));
                var databaseLogs = Find<DataGridView>(form, "DatabaseLogsDataGridView");
                var localLogs = Find<DataGridView>(form, "LocalLogsDataGridView");
                // Both grids fill asynchronously; waiting for rows in each keeps the searches from
                // filtering empty lists.
                WaitFor(() => databaseLogs.Rows.Count > 0 && localLogs.Rows.Count > 0);

                // searches in a row each filter the logs: a type with text keeps to that type; no type lists logs without one
                var databaseText = Find<TextBox>(form, "DatabaseLogsDescriptionAndOldNewValuesFilter");
                var databaseType = Find<ComboBox>(form, "DatabaseLogsEventTypeFilter");
                // Lower-case "viewer p3" still matches "Viewer p3 Error", and the Error type rules
                // out the Warning entry.
                databaseText.Text = "viewer p3";
                databaseType.SelectedItem = "Error";
                Find<Button>(form, "DatabaseLogsSearchButton").PerformClick();
                Assert.Equal(new[] { "Viewer p3 Error" }, databaseLogs.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["DatabaseLogGridDescription"].Value));
                databaseText.Text = "";
                databaseType.SelectedIndex = -1;
                Find<Button>(form, "DatabaseLogsSearchButton").PerformClick();
                // With no text and no type, the grid lists every loaded database log, as many as
                // the form's _databaseLogs.
                Assert.Equal(Field<List<LogModel>>(form, "_databaseLogs").Count, databaseLogs.Rows.Count);
                databaseText.Text = "viewer database";
                Find<Button>(form, "DatabaseLogsSearchButton").PerformClick();
                Assert.Equal(new[] { "Viewer database entry" }, databaseLogs.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["DatabaseLogGridDescription"].Value));

                // The local filter searches the old and new values too, so "/srv" finds the entry
                // whose new value holds it.
                Find<TextBox>(form, "LocalLogsDescriptionAndOldNewValuesFilter").Text = "/srv";
                Find<ComboBox>(form, "LocalLogsEventTypeFilter").SelectedItem = "Information";
                Find<Button>(form, "LocalLogsSearchButton").PerformClick();
                Assert.Equal(new[] { "Viewer local entry" }, localLogs.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["LocalLogViewDescription"].Value));
                Find<TextBox>(form, "LocalLogsDescriptionAndOldNewValuesFilter").Text = "viewer p3";
                Find<ComboBox>(form, "LocalLogsEventTypeFilter").SelectedItem = "Error";
                Find<Button>(form, "LocalLogsSearchButton").PerformClick();
                Assert.Equal(new[] { "Viewer p3 Error" }, localLogs.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["LocalLogViewDescription"].Value));

                // A start date two days ahead is refused with a label and no new filtering, so the
                // grid keeps the single row from the last search.
                Find<DateTimePicker>(form, "DatabaseLogsStartDatePicker").Value = DateTime.Now.AddDays(2);
                Find<Button>(form, "DatabaseLogsSearchButton").PerformClick();
                Assert.Equal("Invalid start date", Find<Label>(form, "DatabaseLogsStartDateErrorLabel").Text);
                Assert.Single(databaseLogs.Rows);

                string shown = null;
                // Close answers each detail window after the callback reads its old value and user
                // name.
                var details = Answer("Close", detail => shown = Find<TextBox>(detail, "OldValueTextbox").Text + "|" + Find<TextBox>(detail, "UsernameTextbox").Text);
                databaseLogs.Rows[0].Selected = true;
                // The click handler is called through reflection with column 1, row 0, after row 0
                // is selected; it opens that entry's detail, whose user is deployer.
                Call(form, "DatabaseLogsDataGridView_CellClick", databaseLogs, new DataGridViewCellEventArgs(1, 0));
                WaitFor(() => details.Count == 1);
                Assert.Equal(("Log detail", "old|deployer"), (details[0], shown));

                localLogs.Rows[0].Selected = true;
                // The local grid opens its own detail window, captioned "Local log detail",
                // through its cell-content click handler.
                Call(form, "LocalLogsDataGridView_CellContentClick", localLogs, new DataGridViewCellEventArgs(1, 0));
                WaitFor(() => details.Count == 2);
                Assert.Equal("Local log detail", details[1]);
                form.Close();
            });
        }
    }
}
