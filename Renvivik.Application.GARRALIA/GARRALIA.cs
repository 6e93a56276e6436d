/*
 * Main window with three linked lists: organisations, the environments of the selected
 * organisation, and the products of the selected environment, plus buttons that open dialogs to
 * change them. On load it builds a SystemManager from config.xml in the executable's folder and
 * closes if the token is not valid; otherwise it loads lookup events and event types, then fills
 * the lists. Each fill cascades down to the lists below it and keeps each list's previous
 * selection by id. The awaited work of the load and of every handler runs inside
 * RunAndHandleError, so failures are logged and shown rather than escaping an async void method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using MetroFramework.Forms;
using Newtonsoft.Json;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Application.GARRALIA
{
    using Exception = System.Exception;

    public partial class GARRALIA : MetroForm
    {
        /// <summary>
        /// Created in GARRALIA_Load and used by every fill, dialog and error log, so it is null
        /// until the load has run.
        /// </summary>
        private SystemManager _systemManager;
        /// <summary>
        /// True only while FillList rebinds a list. The SelectedIndexChanged handlers check it so
        /// that the DataSource and SelectedIndex assignments don't start a nested fill, because
        /// each fill method already calls the next one itself.
        /// </summary>
        private bool _fillingLists;

        public GARRALIA()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when nothing is selected or the item is not an OrganisationModel; the two
        /// properties below behave the same way.
        /// </summary>
        private OrganisationModel SelectedOrganisation => OrganisationsListBox.SelectedItem as OrganisationModel;

        private EnvironmentModel SelectedEnvironment => EnvironmentsListBox.SelectedItem as EnvironmentModel;

        private ProductModel SelectedProduct => ProductsListBox.SelectedItem as ProductModel;

        private async void GARRALIA_Load(object sender, EventArgs e)
        {
            var configFileManager = new ConfigFileManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"), true);
            _systemManager = new SystemManager(configFileManager);

            // Without a valid token the form shows a stop message and closes before any lookups or
            // lists are loaded.
            if (!_systemManager.IsValidToken)
            {
                MessageBox.Show("Unable to log on or invalid token file", "GARRALIA", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Close();
                return;
            }

            await RunAndHandleError("GARRALIA form load", async () =>
            {
                // Lookup events and event types are requested one after the other and handed to
                // the shared SystemManager before the lists are filled.
                _systemManager.SetLookupEvents(await new LookupEventManager(_systemManager.APIManager).GetLookupEvents());
                _systemManager.SetLookupEventTypes(await new LookupEventTypeManager(_systemManager.APIManager).GetLookupEventTypes());
                await FillOrganisations();
            });
        }

        /// <summary>
        /// Awaits the action and turns any exception into an error log record, whose body is a JSON
        /// object holding only the message, followed by an error box. source names the failing step
        /// in the log text, e.g. "Error in Organisation selection".
        /// </summary>
        private async Task RunAndHandleError(string source, Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                var errorMessage = JsonConvert.SerializeObject(new { message = ex.Message });
                await _systemManager.CreateLogRecord("GARRALIA form", $"Error in {source}", errorMessage, level: LogLevel.Error, writeToDatabase: true);
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Lists

        // Shows the items, keeping the selected one where it is still there
        private void FillList<T>(ListBox listBox, List<T> items, Func<T, string> id)
        {
            // The id of the current selection is read before rebinding, because setting DataSource
            // replaces the selection; it is null when nothing is selected.
            var selectedId = listBox.SelectedItem is T selected ? id(selected) : null;
            _fillingLists = true;
            listBox.DataSource = items;
            // Reselects the item with the same id. If that item is gone, FindIndex gives -1 and
            // Math.Max falls back to the first item; an empty list gets -1. Example: old id B with
            // items A, B, C gives index 1; with items A, C it gives index 0.
            listBox.SelectedIndex = items.Count == 0 ? -1 : Math.Max(items.FindIndex(item => id(item) == selectedId), 0);
            _fillingLists = false;
        }

        private async Task FillOrganisations()
        {
            // Refetches all organisations, then cascades into environments and products for
            // whichever organisation FillList kept selected.
            FillList(OrganisationsListBox, await new OrganisationManager(_systemManager.APIManager).GetOrganisations(), o => o.Id);
            await FillEnvironments();
        }

        private async Task FillEnvironments()
        {
            // The selection is captured before the await so it can be compared once the request
            // returns.
            var organisation = SelectedOrganisation;
            // With no organisation selected, the environments list is cleared instead of fetched.
            var environments = organisation == null
                ? new List<EnvironmentModel>()
                : await new EnvironmentManager(_systemManager.APIManager).GetEnvironmentsForOrganisation(organisation.GroupId, organisation.Id);
            // Returning here also skips FillProducts, which leaves the products list to that newer
            // fill.
            if (organisation != SelectedOrganisation)
            {
                return; // another organisation was selected meanwhile: its own fill shows it
            }
            FillList(EnvironmentsListBox, environments, e => e.Id);
            await FillProducts();
        }

        private async Task FillProducts()
        {
            var environment = SelectedEnvironment;
            // Group, organisation and environment ids are all taken from the selected environment
            // itself.
            var products = environment == null
                ? new List<ProductModel>()
                : await new ProductManager(_systemManager.APIManager).GetProducts(environment.Group.Id, environment.Organisation.Id, environment.Id);
            if (environment != SelectedEnvironment)
            {
                return; // another environment was selected meanwhile: its own fill shows it
            }
            FillList(ProductsListBox, products, p => p.Id);
        }

        private async void OrganisationsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made by FillList are ignored here; a change from anywhere else, such as a
            // user's click, starts a fill that cascades down the remaining lists.
            if (!_fillingLists)
            {
                await RunAndHandleError("Organisation selection", FillEnvironments);
            }
        }

        private async void EnvironmentsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_fillingLists)
            {
                await RunAndHandleError("Environment selection", FillProducts);
            }
        }

        #endregion

        #region Buttons

        // Opens a dialog, then refreshes the list it may have changed (the log viewer changes none)
        private async Task ShowDialogAndRefresh(string source, Form dialog, Func<Task> refresh)
        {
            // The dialog runs modally and is disposed before the refresh. The refresh runs
            // whatever the dialog result, so a cancelled dialog still reloads its list, and errors
            // from either step are logged and shown.
            await RunAndHandleError(source, async () =>
            {
                using (dialog)
                {
                    dialog.ShowDialog(this);
                }
                await refresh();
            });
        }

        /// <summary>
        /// Each button does nothing unless the selection it needs is present.
        /// </summary>
        private async void EditOrganisationButton_Click(object sender, EventArgs e)
        {
            if (SelectedOrganisation != null)
            {
                // Editing an organisation reloads from the top list, so environments and products
                // reload as well.
                await ShowDialogAndRefresh("Edit organisation", new OrganisationEditForm(_systemManager) { _organisation = SelectedOrganisation }, FillOrganisations);
            }
        }

        private async void AddEnvironmentButton_Click(object sender, EventArgs e)
        {
            if (SelectedOrganisation != null)
            {
                // FillEnvironments keeps the previous selection by id, so a newly added
                // environment is not selected unless nothing was selected before.
                var dialog = new EnvironmentAddEditForm(_systemManager, SelectedOrganisation.GroupId, SelectedOrganisation.Id, EnvironmentAddEditForm.FormType.Add);
                await ShowDialogAndRefresh("Add environment", dialog, FillEnvironments);
            }
        }

        private async void EditEnvironmentButton_Click(object sender, EventArgs e)
        {
            if (SelectedEnvironment != null)
            {
                var dialog = new EnvironmentAddEditForm(_systemManager, SelectedEnvironment.Group.Id, SelectedEnvironment.Organisation.Id) { _environment = SelectedEnvironment };
                await ShowDialogAndRefresh("Edit environment", dialog, FillEnvironments);
            }
        }

        private async void ViewLogsButton_Click(object sender, EventArgs e)
        {
            if (SelectedEnvironment != null)
            {
                // The log viewer changes no list, so an already completed task serves as its
                // refresh.
                await ShowDialogAndRefresh("View logs", new LogViewerForm(_systemManager, SelectedEnvironment.Id), () => Task.CompletedTask);
            }
        }

        private async void AddProductButton_Click(object sender, EventArgs e)
        {
            if (SelectedEnvironment != null)
            {
                var dialog = new ProductAddEditForm(_systemManager, SelectedEnvironment.Id, ProductAddEditForm.FormType.Add);
                await ShowDialogAndRefresh("Add product", dialog, FillProducts);
            }
        }

        private async void EditProductButton_Click(object sender, EventArgs e)
        {
            if (SelectedProduct != null)
            {
                // The environment id comes from the selected environment, not from the product.
                await ShowDialogAndRefresh("Edit product", new ProductAddEditForm(_systemManager, SelectedEnvironment.Id) { _product = SelectedProduct }, FillProducts);
            }
        }

        private async void EditAttributesButton_Click(object sender, EventArgs e)
        {
            if (SelectedProduct != null)
            {
                await ShowDialogAndRefresh("Edit attributes", new ProductAttributeEditForm(_systemManager) { _product = SelectedProduct }, FillProducts);
            }
        }

        #endregion
    }
}
