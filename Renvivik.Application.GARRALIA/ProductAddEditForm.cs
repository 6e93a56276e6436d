/*
 * Lets the user add a product or edit one by picking a product name from a lookup list fetched
 * through the API and setting a backup flag. On load the combo box is filled, then either Add
 * defaults are applied or the current product's name and flag are selected and the dirty tracker
 * is reset so only user changes count. Saving, or closing with unsaved changes and answering Yes,
 * goes through SaveData, which validates, sends an insert or update through ProductManager, logs
 * it, marks the form clean and closes it. Errors are logged to the database and shown in a message
 * box.
 */
using Newtonsoft.Json;
using MetroFramework;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.WinformsDirtyTracking.GARRALIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Renvivik.Application.GARRALIA
{
    using Exception = System.Exception;

    public partial class ProductAddEditForm : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Created in the Load handler rather than the constructor, so the closing and save
        /// handlers depend on Load having run first.
        /// </summary>
        private DirtyTracker _dirtyTracker;

        private readonly SystemManager _systemManager;
        private readonly APIManager _apiManager;
        private readonly string _environmentId;
        /// <summary>
        /// The combo box is bound to this list, so an index into it is also a combo box item index,
        /// which the Edit branch of Load relies on.
        /// </summary>
        private List<LookupProductNameModel> _lookupProductNames;

        public enum FormType
        {
            Add,
            Edit
        }

        /// <summary>
        /// In Edit mode the caller must set this before the form loads: Load reads its name id and
        /// backup flag, and EditProduct reads its Id. After a successful save it holds the product
        /// returned by the manager.
        /// </summary>
        public ProductModel _product;

        private readonly FormType _formType;

        public ProductAddEditForm(SystemManager systemManager, string environmentId, FormType formType = FormType.Edit)
        {
            InitializeComponent();
            _systemManager = systemManager;
            _apiManager = systemManager.APIManager;
            _environmentId = environmentId;
            _formType = formType;

            if (formType == FormType.Add)
            {
                Text = "Add product";
                FormSaveButton.Text = "Add";
            }
            else
            {
                Text = "Edit product";
                FormSaveButton.Text = "Save";
            }
        }

        public sealed override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        private async void ProductAddEditForm_Load(object sender, System.EventArgs e)
        {
            // Built after InitializeComponent and the constructor, so it sees every control the
            // form holds.
            _dirtyTracker = new DirtyTracker(this);

            // The warning box is read-only, so it is kept out of tracking and can never make the
            // form dirty.
            _dirtyTracker.RemoveControlFromTracking(WarningText);

            LookupProductNameManager lookupProductNameManager = new LookupProductNameManager(_apiManager);

            try
            {
                // combo box - called from external method for edit mode - needs to be here for drop down selection to work
                await FillProductNameComboBox(lookupProductNameManager);

                if (_formType == FormType.Add)
                {
                    WarningText.Visible = false;

                    // defaults
                    BackupCheckBox.Checked = true;                    
                    // Selects the first lookup name; if the lookup list is empty this throws and
                    // the error goes to HandleError.
                    ProductNamesComboBox.SelectedIndex = 0;
                }
                else // edit product
                {
                    WarningText.Visible = true;

                    // select the product name
                    string id = _product.LookupProductName.Id;
                    // If the product's name id is not in the list, FindIndex gives -1, which
                    // leaves the combo box with no selection.
                    var index = _lookupProductNames.FindIndex(p => p.Id.Equals(id));
                    ProductNamesComboBox.SelectedIndex = index;

                    // form
                    BackupCheckBox.Checked = _product.BackupFlag;                    

                    // reset
                    _dirtyTracker.MarkAsClean();
                }

                // Runs in both modes, after the combo box is filled, so the count reflects what
                // the API returned.
                await CreateLogRecord($"Product form loaded. {_lookupProductNames.Count} product names", environmentId: _environmentId, level: LogLevel.Information);
            }
            catch (Exception err)
            {
                await HandleError("Product Add / Edit form load", err);
            }

        }

        private async Task FillProductNameComboBox(LookupProductNameManager lookupProductNameManager)
        {
            _lookupProductNames = await lookupProductNameManager.GetLookupProductNames();

            // Wrapping the list in a BindingSource lets the combo box show the description and
            // return the id as SelectedValue.
            BindingSource lookupProductNamesDataSource = new BindingSource {DataSource = _lookupProductNames};

            ProductNamesComboBox.DataSource = lookupProductNamesDataSource;
            ProductNamesComboBox.DisplayMember = "description";
            ProductNamesComboBox.ValueMember = "id";
        }

        private async void ProductAddEditForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (_dirtyTracker.IsDirty)
            {
                DialogResult result = MessageBox.Show("Data has been changed. Do you want to save changes?", "Data changed", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                // the close goes ahead or stops on e.Cancel as it stands at the first await
                e.Cancel = result != DialogResult.No;

                await CreateLogRecord("Dirty product form closing", environmentId: _environmentId, level: LogLevel.Warning);

                // On Yes the close is already cancelled; if SaveData succeeds it marks the form
                // clean and calls Close, which runs this handler again with IsDirty false and lets
                // the form close. If validation fails or the save throws, the form stays open.
                switch (result)
                {
                    case DialogResult.Yes:
                        await CreateLogRecord("Dirty product form closing - save result", environmentId: _environmentId, level: LogLevel.Warning);
                        await SaveData();
                        break;
                    case DialogResult.No:
                        await CreateLogRecord("Dirty product form closing - abandon changes", environmentId: _environmentId, level: LogLevel.Warning);
                        e.Cancel = false;
                        break;
                    case DialogResult.Cancel:
                        await CreateLogRecord("Dirty product form closing - cancel closing", environmentId: _environmentId, level: LogLevel.Warning);
                        e.Cancel = true;
                        break;
                }
            }
            else
            {
                // A clean form always closes without asking.
                e.Cancel = false;

                await CreateLogRecord("Product form closing", environmentId: _environmentId);
            }
        }

        /// <summary>
        /// The exception message is wrapped in ErrorWithSource and serialized to JSON so it can
        /// travel as the log record's old value, written to the database before the user sees the
        /// message box.
        /// </summary>
        private async Task HandleError(string source, Exception err)
        {
            string errorMessage = JsonConvert.SerializeObject(new ErrorWithSource<string>($"{err.Message}"));
            await CreateLogRecord($"Error in {source}", oldValue: errorMessage, environmentId: _environmentId, level: LogLevel.Error, writeToDatabase: true);

            MessageBox.Show(err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Fixes the source name for every record from this form; records reach the database only
        /// when writeToDatabase is true.
        /// </summary>
        private async Task CreateLogRecord(string message, object oldValue = null, object newValue = null,
            string environmentId = null, LogLevel level = LogLevel.Information, LookupEventModel lookupEvent = null, bool writeToDatabase = false)
        {
            await _systemManager.CreateLogRecord("Product Add / Edit Form", message, oldValue, newValue, environmentId, level, lookupEvent, writeToDatabase: writeToDatabase);
        }

        /// <summary>
        /// SelectedValue is the id of the chosen lookup name because ValueMember is set to it when
        /// the combo box is filled.
        /// </summary>
        private async Task AddProduct(ProductManager productManager)
        {
            ProductInsertModel newProductObject =  new ProductInsertModel(ProductNamesComboBox.SelectedValue.ToString() ,
                _environmentId, BackupCheckBox.Checked);

            _product = await productManager.NewProduct(newProductObject);

            var updateEvent = _systemManager.FindEvent("Update");
            await CreateLogRecord("Add product", newValue: _product, environmentId: _environmentId, lookupEvent: updateEvent, writeToDatabase: true);
        }

       
        private async Task EditProduct(ProductManager productManager)
        {
            ProductUpdateModel editProductObject = new ProductUpdateModel(_product.Id, ProductNamesComboBox.SelectedValue.ToString(),
              _environmentId, BackupCheckBox.Checked);

            // The returned product is kept separate so the log below can record both the before
            // and after values.
            ProductModel updatedProduct = await productManager.EditProduct(editProductObject);

            var updateEvent = _systemManager.FindEvent("Update");
            await CreateLogRecord("Edit environment", _product, updatedProduct, _environmentId, lookupEvent: updateEvent, writeToDatabase: true);

            // Replaced only after logging, so the log's old value is the product as it was before
            // the edit.
            _product = updatedProduct;
        }

        // saves data from the form controls
        private async Task SaveData()
        {
            // Nothing is sent when the form is clean; if any enabled child control fails
            // validation the method returns and the form stays open.
            if (!_dirtyTracker.IsDirty || !ValidateChildren(ValidationConstraints.Enabled)) return;

            ProductManager productManager = new ProductManager(_apiManager);

            try
            {
                if (_formType == FormType.Add)
                {
                    await AddProduct(productManager);
                }
                else // edit / update
                {
                    await EditProduct(productManager);
                }

                // Must come before Close, or the closing handler would see the form as dirty and
                // ask the user again.
                _dirtyTracker.MarkAsClean();

                Close();
            }
            catch (Exception err)
            {
                await HandleError("Save data", err);
            }
        }

        /// <summary>
        /// Close runs the closing handler, which prompts when there are unsaved changes.
        /// </summary>
        private void FormCancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private async void FormSaveButton_Click(object sender, EventArgs e)
        {
            // A clean form does nothing here and stays open; SaveData repeats the same check
            // before saving.
            if (_dirtyTracker.IsDirty)
            {
                await SaveData();
            }
        }

    }
}
