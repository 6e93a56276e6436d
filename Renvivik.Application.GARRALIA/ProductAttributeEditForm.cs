/*
 * Builds an editing dialog for a product's attributes when it loads. It adds one row of controls
 * per attribute to MainFlowPanel in SortOrder order: a checkbox, a text box or a
 * password-plus-confirm pair, chosen by the attribute's type string. Control names embed the
 * attribute Id, and the save path finds controls again by those names, so the layout builders and
 * GetDynamicField must build the same names. A DirtyTracker set up at the end of loading decides
 * what counts as changed: only dirty fields are sent to ProductManager on save, and closing with
 * dirty fields asks whether to save. The caller must assign _product before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using MetroFramework;
using MetroFramework.Controls;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.WinformsDirtyTracking.GARRALIA;
using Newtonsoft.Json;
using Renvivik.Utilities.GARRALIA;


namespace Renvivik.Application.GARRALIA
{
    using Exception = System.Exception;

    public partial class ProductAttributeEditForm : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Created at the end of loading. FormClosing and the Save button read IsDirty from it, and
        /// GetDynamicFieldValue asks it for the changed controls.
        /// </summary>
        private DirtyTracker _dirtyTracker;

        private readonly SystemManager _systemManager;
        private readonly APIManager _apiManager;
        /// <summary>
        /// Copied from the product's environment on load and passed along with log records.
        /// </summary>
        private string _environmentId;
        /// <summary>
        /// The caller must set this before the form is shown, because loading reads its environment
        /// and attributes; SaveData replaces it with a freshly fetched copy after a successful
        /// save.
        /// </summary>
        public ProductModel _product;

        public ProductAttributeEditForm(SystemManager systemManager)
        {
            InitializeComponent();
            _systemManager = systemManager;
            // The API manager is taken from the system manager once and reused for every
            // ProductManager that SaveData builds.
            _apiManager = systemManager.APIManager;
        }

        private async void ProductAttributeEditForm_Load(object sender, EventArgs e)
        {
            try
            {
                // A null product or environment throws here and is reported by the catch below,
                // leaving the panel empty.
                _environmentId = _product.Environment.Id;
                List<ProductAttributeModel> productAttributes = _product.ProductAttributes;
                if (productAttributes != null)
                {
                    // Rows are added in ascending SortOrder and MainFlowPanel flows top-down, so
                    // sort orders 3, 1, 2 appear on screen as 1, 2, 3.
                    List<ProductAttributeModel> sortedAttributes = productAttributes.OrderBy(p => p.SortOrder).ToList();
                    foreach (ProductAttributeModel attribute in sortedAttributes)
                    {
                        switch (attribute.Type)
                        {
                            case "boolean":
                                MainFlowPanel.Controls.Add(CheckboxFieldLayout(attribute));
                                break;
                            case "string":
                                MainFlowPanel.Controls.Add(LabelAndTextBoxFieldLayout(attribute));
                                break;
                            case "password":
                                MainFlowPanel.Controls.Add(LabelAndPasswordFieldLayout(attribute));
                                break;
                            default:
                                // An unknown type stops the loop; rows already added stay on the
                                // panel, and the error is shown through HandleError.
                                throw new ApplicationException($"Unknown product attribute type {attribute.Type}");
                        }
                    }
                    await CreateLogRecord($"Product attribute edit form loaded. {productAttributes.Count} product attributes", null, null, _environmentId);
                }
                else
                {
                    await CreateLogRecord("Product attribute edit form loaded. No product attributes", null, null, _environmentId);
                }
            }
            catch (Exception ex)
            {
                await HandleError("Product attribute edit form load", ex);
            }
            //--- Setup DirtyTracker
            _dirtyTracker = new DirtyTracker(this);
            // The tracker is built after the try/catch, so it exists even when loading failed;
            // FormClosing and the Save handler both read IsDirty. It is marked clean only once
            // every field control has been added and filled.
            _dirtyTracker.MarkAsClean();
        }

        /// <summary>
        /// With unsaved changes the user picks Yes, No or Cancel. Yes cancels this close and runs
        /// SaveData, whose own Close() call, made after the tracker is marked clean, closes the
        /// form without asking again; if validation or the save fails, the form stays open. No lets
        /// the close proceed, and Cancel keeps the form open.
        /// </summary>
        private async void ProductAttributeEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_dirtyTracker.IsDirty)
            {
                DialogResult result = MessageBox.Show(@"Data has been changed. Do you want to save changes?", @"Data changed", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                // the close goes ahead or stops on e.Cancel as it stands at the first await
                e.Cancel = result != DialogResult.No;
                await CreateLogRecord("Dirty product attribute form closing", null, null, null, LogLevel.Warning);
                switch (result)
                {
                    case DialogResult.Yes:
                        await CreateLogRecord("Dirty product attribute form closing - save result", null, null, null, LogLevel.Warning);
                        await SaveData();
                        break;
                    case DialogResult.No:
                        await CreateLogRecord("Dirty product attribute form closing - abandon changes", null, null, null, LogLevel.Warning);
                        e.Cancel = false;
                        break;
                    case DialogResult.Cancel:
                        await CreateLogRecord("Dirty product attribute form closing - cancel closing", null, null, null, LogLevel.Warning);
                        e.Cancel = true;
                        break;
                }
            }
            else
            {
                // A clean form closes without any prompt.
                e.Cancel = false;
                await CreateLogRecord("Product attribute form closing");
            }
        }

        private async Task HandleError(string source, Exception err)
        {
            // The message is wrapped as JSON, for example {"Error":"Timeout"}, stored as the log's
            // old value with database writing on, and then shown to the user.
            string errorMessage = JsonConvert.SerializeObject(new { Error = err.Message });
            await CreateLogRecord($"Error in {source}", errorMessage, null, _environmentId, LogLevel.Error, null, true);
            MessageBox.Show(err.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private async Task CreateLogRecord(string message, object oldValue = null, object newValue = null,
            string environmentId = null, LogLevel level = LogLevel.Information, LookupEventModel lookupEvent = null,
            bool writeToDatabase = false)
        {
            // Every record carries this form's source name. Only HandleError and SaveData pass
            // writeToDatabase as true.
            await _systemManager.CreateLogRecord("Product attribute edit Form", message, oldValue, newValue,
                                                 environmentId, level, lookupEvent, null, writeToDatabase);
        }

        /// <summary>
        /// Validating handler for mandatory text and password boxes. A box that IIsNullOrEmpty
        /// reports as empty gets an error icon and cancels validation, which makes ValidateChildren
        /// in SaveData return false; a filled box has its error cleared. A sender that is not a
        /// MetroTextBox leaves e.Cancel false.
        /// </summary>
        private void ValidateFieldNotEmpty(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MetroTextBox metroTextBox = sender as MetroTextBox;
            bool cancel = false;
            if (metroTextBox != null && metroTextBox.Text.IIsNullOrEmpty(true))
            {
                cancel = true;
                errorProvider.SetError(metroTextBox, "You must provide a value");
            }
            else if (metroTextBox != null)
            {
                errorProvider.SetError(metroTextBox, "");
            }
            e.Cancel = cancel;
        }

        private void ValidatePasswordsMatch(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!(sender is MetroTextBox metroTextBox)) return; 
            //--- Split out and check if passwords match
            var splitted = metroTextBox.Name.Split('_');
            // The confirm box is named confirm_$<Id>, so splitting on '_' gives ["confirm",
            // "$<Id>"]; for Id 42 this builds password_$42, the name of the matching password box.
            // The row panels are named flowLayoutPanel_..., so the search does not hit them.
            var originalFieldName = $"password_{splitted[1]}";
            // First() throws if no control has that name. When the control is found, the confirm
            // text must equal the password text exactly.
            if (MainFlowPanel.Controls.Find(originalFieldName, true).First() is MetroTextBox originalTextBox &&
                metroTextBox.Text == originalTextBox.Text)
            {
                e.Cancel = false;
                errorProvider.SetError(metroTextBox, "");
                return;
            }
            // Reached when the texts differ or when the found control is not a MetroTextBox.
            e.Cancel = true;
            errorProvider.SetError(metroTextBox, "Passwords do not match");
        }

        /// <summary>
        /// Each row spans the main panel's width less 2 pixels, for example 532 for the designer's
        /// 534; AutoSize lets the starting height of 25 grow to fit the row's children.
        /// </summary>
        private FlowLayoutPanel FlowLayout(string id, FlowDirection flowDirection = FlowDirection.LeftToRight)
        {
            return new FlowLayoutPanel
            {
                AutoSize = true,
                Name = $"flowLayoutPanel_{id}",
                FlowDirection = flowDirection,
                Width = MainFlowPanel.Width - 2,
                Height = 25,
                Anchor = (AnchorStyles.Left | AnchorStyles.Right)
            };
        }

        private FlowLayoutPanel CheckboxFieldLayout(ProductAttributeModel attribute)
        {
            FlowLayoutPanel flowPanel = FlowLayout(attribute.Id);
            // The checkbox is ticked only when the stored value is exactly the lowercase string
            // "true"; null or any other text leaves it clear. GetDynamicFieldValue writes back the
            // same "true"/"false" spellings.
            MetroCheckBox metroCheckBox = new MetroCheckBox
            {
                Name = $"checkbox_{attribute.Id}",
                Text = $"{attribute.ProductAttributeDescription}:",
                AutoSize = true,
                Checked = attribute.AttributeValue == "true"
            };
            flowPanel.Controls.Add(metroCheckBox);
            return flowPanel;
        }

        private MetroLabel LabelField(string name, string text = "")
        {
            return new MetroLabel { Name = name, Text = text, AutoSize = true, FontWeight = MetroLabelWeight.Bold };
        }

        private MetroLabel MandatoryLabel(string name)
        {
            return new MetroLabel
            {
                Name = name,
                Text = "*",
                AutoSize = true,
                CustomForeColor = true,
                ForeColor = System.Drawing.Color.Red
            };
        }

        /// <summary>
        /// The box is fixed at 275 by 23 pixels. The password flag only masks the displayed
        /// characters and leaves Text as typed.
        /// </summary>
        private MetroTextBox TextBoxField(string name, string text = "", bool password = false)
        {
            MetroTextBox metroTextBox = new MetroTextBox { Name = name, Text = text, Width=275, Height=23};
            if (password)
            {
                metroTextBox.PasswordChar = '●';
            }
            return metroTextBox;
        }

        private FlowLayoutPanel LabelAndTextBoxFieldLayout(ProductAttributeModel attribute)
        {
            FlowLayoutPanel flowPanel = FlowLayout(attribute.Id);
            //--- Add label
            MetroLabel metroLabel = LabelField($"nameLabel_{attribute.Id}", $"{attribute.ProductAttributeDescription}:");
            flowPanel.Controls.Add(metroLabel);
            //--- Add text box
            MetroTextBox metroTextBox = TextBoxField($"textBox_${attribute.Id}", attribute.AttributeValue ?? "");
            // The text box name includes a literal '$' before the Id, for example textBox_$42.
            // GetDynamicField builds the same string to find it again, so both must change
            // together.
            flowPanel.Controls.Add(metroTextBox);            
            //--- Add mandatory validation check
            if (attribute.MandatoryFlag ?? false)
            {
                MetroLabel mandatoryLabel = MandatoryLabel($"mandatoryLabel_{attribute.Id}");
                flowPanel.Controls.Add(mandatoryLabel);
                // Only mandatory fields get the empty check, so optional ones can be saved blank.
                metroTextBox.Validating += ValidateFieldNotEmpty;
            }
            return flowPanel;
        }

        private FlowLayoutPanel LabelAndPasswordFieldLayout(ProductAttributeModel attribute)
        {
            // The outer panel stacks two rows top-down, the password row and then the confirm row.
            // Each row holds a label, a box and an optional asterisk, laid out left to right.
            FlowLayoutPanel flowPanel = FlowLayout(attribute.Id, FlowDirection.TopDown);
            //--- Add password 
            FlowLayoutPanel flowPanel_pwd = FlowLayout($"password_{attribute.Id}");
            MetroLabel metroLabel = LabelField($"passwordLabel_{attribute.Id}", $"{attribute.ProductAttributeDescription} password:");
            flowPanel_pwd.Controls.Add(metroLabel);
            // The box is named password_$<Id>, the name that GetDynamicField and
            // ValidatePasswordsMatch look up, and it starts with the stored value.
            MetroTextBox metroTextBox = TextBoxField($"password_${attribute.Id}", attribute.AttributeValue ?? "", true);
            flowPanel_pwd.Controls.Add(metroTextBox);   
            //--- Add mandatory validation check    
            if (attribute.MandatoryFlag ?? false)
            {
                MetroLabel mandatoryLabel = MandatoryLabel($"passwordMandatoryLabel_{attribute.Id}");
                flowPanel_pwd.Controls.Add(mandatoryLabel);
                metroTextBox.Validating += ValidateFieldNotEmpty;
            }
            flowPanel.Controls.Add(flowPanel_pwd);
            //--- Add confirm password 
            FlowLayoutPanel flowPanel_cpwd = FlowLayout($"password_{attribute.Id}");
            MetroLabel metroLabel_cpwd = LabelField($"confirmPasswordLabel_{attribute.Id}", $"Confirm {attribute.ProductAttributeDescription.ToLower()} password:");
            flowPanel_cpwd.Controls.Add(metroLabel_cpwd);
            // The confirm box starts with the same stored value, so the two boxes match until the
            // user edits one. Its Id follows the '_' so ValidatePasswordsMatch can recover it.
            MetroTextBox metroTextBox_cpwd = TextBoxField($"confirm_${attribute.Id}", attribute.AttributeValue ?? "", true);
            flowPanel_cpwd.Controls.Add(metroTextBox_cpwd);   
            //--- Add mandatory validation check  
            if (attribute.MandatoryFlag ?? false)
            {
                MetroLabel mandatoryLabel_cpwd = MandatoryLabel($"confirmPasswordMandatoryLabel_{attribute.Id}");
                flowPanel_cpwd.Controls.Add(mandatoryLabel_cpwd);
                metroTextBox_cpwd.Validating += ValidateFieldNotEmpty;
            }
            //--- Add confirm password validation check
            metroTextBox_cpwd.Validating += ValidatePasswordsMatch;
            // The match check above is attached whether or not the field is mandatory, so any
            // mismatch in the confirm box blocks saving.
            flowPanel.Controls.Add(flowPanel_cpwd);
            return flowPanel;
        }

        /// <summary>
        /// Finds the control whose value is saved for an attribute by rebuilding its name; for
        /// passwords this is the first box, not the confirm box. First() throws if the control was
        /// never built, for example when loading stopped at an unknown type.
        /// </summary>
        private Control GetDynamicField(ProductAttributeModel attribute)
        {
            //--- The three different interfaces for boolean, string and password
            switch (attribute.Type)
            {
                case "boolean":
                    string checkboxName = $"checkbox_{attribute.Id}";
                    return MainFlowPanel.Controls.Find(checkboxName, true).First();
                case "string":
                    string textBoxName = $"textBox_${attribute.Id}";
                    return MainFlowPanel.Controls.Find(textBoxName, true).First();
                case "password":
                    string passwordBoxName = $"password_${attribute.Id}";
                    return MainFlowPanel.Controls.Find(passwordBoxName, true).First();
                default:
                    throw new ApplicationException($"Unknown product attribute type {attribute.Type}");
            }
        }
        
        private string GetDynamicFieldValue(ProductAttributeModel attribute)
        {
            // The list is fetched on every call, so saving N attributes asks the tracker N times.
            List<Control> dirtyData = _dirtyTracker.GetListOfDirtyControls();
            //--- Work out if any of the fields are dirty
            Control checkControl = GetDynamicField(attribute);
            // Contains compares by reference, so only the exact control found above counts as
            // changed.
            if (dirtyData.Contains(checkControl))
            {
                //--- It is meaning we need to write the new value
                switch (attribute.Type)
                {
                    case "boolean":
                        // For example, a checkbox loaded ticked from "true" and then unticked is
                        // dirty and returns "false".
                        return ((MetroCheckBox) checkControl).Checked ? "true" : "false";
                    case "string":
                    case "password":
                        return (checkControl is MetroTextBox metroTextBox) ? metroTextBox.Text : null;
                    default:
                        throw new ApplicationException($"Unknown product attribute type {attribute.Type}");
                }
            }
            //--- No new value means update is not required. Return null.
            return null;
        }

        /// <summary>
        /// First runs the Validating handlers of the enabled child controls. If any of them
        /// cancels, or the product has no attribute list, nothing is sent and the form stays open
        /// showing its error icons. On success the log gets the product before and after the edit,
        /// the product is fetched again, and the tracker is marked clean before Close() so that
        /// FormClosing does not prompt again. A failed API call is reported and leaves the form
        /// open with the edits intact.
        /// </summary>
        private async Task SaveData()
        {
            //--- check for form validation
            if (ValidateChildren(ValidationConstraints.Enabled) && _product.ProductAttributes != null)
            {
                ProductUpsertAttributeModel productUpsertAttributes = GetChangedAttributeValues();
                try
                {
                    var productManager = new ProductManager(_apiManager);
                    ProductModel updatedProduct =
                        await productManager.EditProductAttributes(_product.Id, productUpsertAttributes);
                    LookupEventModel updateEvent = _systemManager.FindEvent("Update");
                    await CreateLogRecord("Edit product attribute", _product, updatedProduct, _environmentId, LogLevel.Information, updateEvent, true);
                    _product = await productManager.GetProduct(_product.Id);
                    _dirtyTracker.MarkAsClean();
                    Close();
                }
                catch (Exception ex)
                {
                    await HandleError("Save data", ex);
                }
            }
        }

        /// <summary>
        /// Only attributes whose control is dirty are included, keyed by the lookup attribute's Id
        /// rather than the product attribute's own Id. With no changes the list is empty, but the
        /// model is still returned.
        /// </summary>
        private ProductUpsertAttributeModel GetChangedAttributeValues()
        {
            //--- Get new form values
            List<ProductAttributeUpsertModel> productAttributes = new List<ProductAttributeUpsertModel>();
            foreach (ProductAttributeModel attribute in _product.ProductAttributes)
            {
                //--- Get dynamic field and new value
                string changedValue = GetDynamicFieldValue(attribute);
                //--- If the result is null then nothing is being changed. Otherwise we store the new value
                if (changedValue != null)
                {
                    ProductAttributeUpsertModel productAttributeUpsert =
                        new ProductAttributeUpsertModel(attribute.LookupAttribute.Id, changedValue, attribute.Type);
                    productAttributes.Add(productAttributeUpsert);
                }
            }

            return new ProductUpsertAttributeModel(_product.Id, productAttributes);
        }

        private void FormCancelButton_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so dirty edits still prompt. This button is also the
            // form's CancelButton, so pressing Escape reaches here too.
            Close();
        }

        private async void FormSaveButton_Click(object sender, EventArgs e)
        {
            // With nothing dirty the click does nothing. As the form's AcceptButton, this handler
            // also runs when Enter is pressed.
            if (_dirtyTracker.IsDirty)
            {
                await SaveData();
            }
        }

    }
}
