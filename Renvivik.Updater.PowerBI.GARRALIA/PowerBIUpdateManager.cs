/*
 * Runs one Power BI update for a single environment. Update resets the shared fields, loads the
 * event lookups, then fetches the environment, its organisation and its products. It then signs in
 * to the Power BI REST API with decrypted credentials and branches on the command string. "check"
 * creates and deletes a throwaway workspace. "upgrade" may run that check first, then expands the
 * product package, creates any missing workspaces, imports each .pbix report, and for each import
 * updates parameters, gateway binding and refresh schedule and starts a refresh, before recording
 * the new release on the product. Helpers read private fields filled in that fixed order, and any
 * error ends up in LastErrorMessage, which Update returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MoreLinq;
using Newtonsoft.Json;
using Renvivik.Exception.GARRALIA;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;

namespace Renvivik.Updater.PowerBI.GARRALIA
{
    using Exception = System.Exception;

    /// <summary>
    /// Keeps all per-run state in fields. Update resets the error message and rebuilds the helper
    /// manager, but other fields keep values from an earlier run on the same instance until they
    /// are overwritten.
    /// </summary>
    public class PowerBIUpdateManager
    {
        #region Fields

        /// <summary>
        /// Supplies the API manager, token validity, event lookups and the log sink. Set by
        /// InitialiseSystem before anything else runs.
        /// </summary>
        private SystemManager _systemManager;
        /// <summary>
        /// Run parameters read throughout: product name, command, environment id, release id and
        /// package folder path.
        /// </summary>
        private UpdaterModel _updaterParams;
        private HelperManager _helperManager;
        /// <summary>
        /// Organisation of the environment; its WorkingPath is the root of the extraction folder.
        /// </summary>
        private OrganisationModel _organisation;
        private EnvironmentModel _environment;
        /// <summary>
        /// Products of the environment. Update requires at least one. The Power BI product and the
        /// release update both find their entry by comparing the lowercased product code with the
        /// lowercased ProductName.
        /// </summary>
        private List<ProductModel> _environmentProducts;
        /// <summary>
        /// Filled from the environment name through ISanitise just before the command runs; it
        /// becomes the middle segment of _productFolder.
        /// </summary>
        private string _sanitisedEnvironmentName = "";
        /// <summary>
        /// Folder the package is expanded into; UpgradePowerBI deletes it recursively in its
        /// finally block.
        /// </summary>
        private string _productFolder;
        /// <summary>
        /// Built by SetupPowerBIAPI. It holds the API client plus the gateway, datasource and
        /// subscription values, and every REST helper dereferences it, so none of them can run
        /// before SetupPowerBIAPI.
        /// </summary>
        private PBIDetails _pbiDetails;
        /// <summary>
        /// Product attributes returned by the API, together with the key and IV used to decrypt the
        /// stored passwords.
        /// </summary>
        private PowerBIModel _powerBIAttributes;
        /// <summary>
        /// Dashboard rows for this environment and release, deduplicated by the model's comparer.
        /// They decide which workspaces are created and which report files are imported.
        /// </summary>
        private List<LookupPowerBIDashboardModel> _environmentDashboards;

        #endregion

        #region Properties

        /* Copy of last error message */
        public string LastErrorMessage { get; private set; } = "";
        
        #endregion

        #region Lookups

        /* Load lookups from the system */
        private async Task LoadLookups()
        {
            // Event lookups load before event types. HandleError logs any failure and swallows it,
            // so Update carries on with LastErrorMessage already set unless a later error replaces
            // it.
            try
            {
                await LoadLookupEvents();
                await LoadLookupEventTypes();
            }
            catch (Exception ex)
            {
                await HandleError("LoadLookups", ex);
            }
        }

        /* Load event type lookups */
        private async Task LoadLookupEventTypes()
        {
            // The lookups are stored on the system manager so that FindEvent and FindEventType in
            // the logging helpers can resolve codes such as "Status" or "Error".
            var lookupEventTypeManager = new LookupEventTypeManager(_systemManager.APIManager);
            var lookupEventTypes = await lookupEventTypeManager.GetLookupEventTypes();

            // Logged before the lookups are stored, with no event or event type attached.
            await CreateLogRecord($"Loaded {lookupEventTypes.Count} event type lookups", null, null, null, LogLevel.Information);
            _systemManager.SetLookupEventTypes(lookupEventTypes);    
        }

        /* Load event lookups */
        private async Task LoadLookupEvents()
        {
            var lookupEventManager = new LookupEventManager(_systemManager.APIManager);
            var lookupEvents = await lookupEventManager.GetLookupEvents();

            await CreateLogRecord($"Loaded {lookupEvents.Count} event lookups", null, null, null, LogLevel.Information);
            _systemManager.SetLookupEvents(lookupEvents);    
        }

        #endregion

        #region Power BI Attributes

        /* Get Power BI details */
        private async Task GetPowerBIDetails()
        {
            // Matches the product case-insensitively: a code of "powerbi" matches a ProductName of
            // "PowerBI". FirstOrDefault yields null when nothing matches.
            var powerBIProduct = _environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower().Equals(_updaterParams.ProductName.ToLower()));
            try
            {
                // One manager serves both calls. Attributes load before dashboards, and both fill
                // fields that later steps read.
                var powerBIManager = new PowerBIManager(_systemManager.APIManager);
                await GetPowerBIAttributes(powerBIProduct, powerBIManager);
                await GetEnvironmentDashboards(powerBIManager);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as DatabaseException. Only the original message text is
                // carried over; the original exception type is dropped.
                var txt = "Get Power BI Attributes error. Additional information: " + ex.Message;
                throw new DatabaseException(txt);
            }
        }

        /* Get environment dashboards */
        private async Task GetEnvironmentDashboards(PowerBIManager powerBIManager)
        {
            // Dashboards are fetched for this environment and the release being applied.
            var dashboards = await powerBIManager.GetEnvironmentDashboards(_environment.Id, _updaterParams.ReleaseId);
            // Distinct uses the model's own comparer, so what counts as a duplicate is decided by
            // that comparer and not by reference.
            _environmentDashboards = dashboards.Distinct(new LookupPowerBIDashboardModel.LookupPowerBIDashboardModelComparer()).ToList();
        }

        /* Get attributes from the API */
        private async Task GetPowerBIAttributes(ProductModel? powerBIProduct, PowerBIManager powerBIManager)
        {
            // The attributes are scoped by group, organisation, environment, product and release
            // ids.
            _powerBIAttributes = await powerBIManager.GetPowerBIAttributes(_environment.Group.Id, 
                _organisation.Id, _environment.Id, powerBIProduct.Id, _updaterParams.ReleaseId);
        }
        
        /* Extract an attribute */
        private string ExtractPBIAttribute(string attribute)
        {
            // The attribute code is matched exactly and case-sensitively. A missing attribute
            // returns null, and that null is passed on to whatever consumes it.
            var attributeAttributeValue = _powerBIAttributes.ProductAttributes.FirstOrDefault(p => p.LookupAttribute.Code.Equals(attribute));
            return attributeAttributeValue?.AttributeValue;
        }

        #endregion

        #region API Connection

        /* Setup PowerBI API */
        private async Task SetupPowerBIAPI()
        {
           
            // Must run first: it fills _powerBIAttributes, which provides both the key and IV for
            // Encryption and the attribute list read below.
            await GetPowerBIDetails();
            
            var encryption = new Encryption(_powerBIAttributes.Key, _powerBIAttributes.Iv);
            
            // These reads happen outside the try, so the login-error wrapping below does not cover
            // them.
            var pbiTenantId = ExtractPBIAttribute("PBITenantId");
            var pbiUsername = ExtractPBIAttribute("PBIUsername");
            var encryptedPBIPassword = ExtractPBIAttribute("PBIPassword");
            var pbiGatewayName = ExtractPBIAttribute("PBIGatewayName");
            var pbiGatewayServer = ExtractPBIAttribute("PBIGatewayServer");
            var pbiGatewayDatabase = ExtractPBIAttribute("PBIGatewayDatabase");
            var pbiDatasourceName = ExtractPBIAttribute("PBIDatasourceName");
            var pbiSubscriptionGUID = ExtractPBIAttribute("PBISubscriptionGUID");
            var encryptedPBISubscriptionPassword = ExtractPBIAttribute("PBISubscriptionPassword");
            
            // Decryption and client construction share one try, so an exception from either
            // becomes a DatabaseException prefixed with the product name and "Power BI login
            // error".
            try
            {
                
                var pbiPassword = encryption.Decrypt(encryptedPBIPassword);
                var pbiSubscriptionPassword = encryption.Decrypt(encryptedPBISubscriptionPassword);
                var powerBiApiManager = new PowerBIApiManager(pbiTenantId, pbiUsername, pbiPassword);
                // Bundles the values later steps need: GatewayName picks the gateway,
                // DatasourceName picks its datasource, and server, database and subscription
                // values become dataset parameters.
                _pbiDetails = new PBIDetails(powerBiApiManager, pbiGatewayName, pbiGatewayServer, pbiGatewayDatabase,
                    pbiDatasourceName, pbiSubscriptionGUID, pbiSubscriptionPassword);
            }
            catch (Exception ex)
            {
                var txt = _updaterParams.ProductName + ": Power BI login error: " + ex.Message;
                throw new DatabaseException(txt);
            }

        }
        #endregion

        #region PowerBI Methods  

        /* Rename PowerBI files whose names hold encoded spaces */
        private static void CheckPowerBIFilesForSpace(string filepath)
        {
            // Enumerates only .pbix files directly inside the folder; subfolders are not searched.
            var powerBIFiles = Directory.EnumerateFiles(filepath, "*.pbix");
            foreach (var file in powerBIFiles)
            {
                // Example: "...\Sales%20Report.pbix" is moved to "...\Sales Report.pbix", so
                // report file names written with spaces can be found by File.Exists later.
                if (file.Contains("%20"))
                {
                    // "%20" contains no regex metacharacters, so Regex.Replace acts as a plain
                    // text replacement over the whole path string.
                    var newFilename = Regex.Replace(file, "%20", " ");
                    File.Move(file, newFilename);
                }
            }
        }
        
        /* Get and extract PowerBI dashboards in product */
        private async Task GetAndExtractPowerBIDashboards()
        {
            // Takes the first file, in enumeration order, whose file name contains ProductName as
            // a case-sensitive substring. Any extension is accepted.
            var filepath = Directory.EnumerateFiles(_updaterParams.PackageFileFolderPath, "*.*")
                .FirstOrDefault(f => Path.GetFileName(f).Contains(_updaterParams.ProductName));
            // A missing package stops the upgrade with a PackageException naming both the product
            // and the folder searched.
            if (filepath.IIsNullOrEmpty(true))
            {
                var txt = _updaterParams.ProductName + ": Unable to locate product package for " +
                          _updaterParams.ProductName + " in folder " + _updaterParams.PackageFileFolderPath;
                throw new PackageException(txt);
            }

            var filename = Path.GetFileName(filepath);

            // Example: WorkingPath "C:\work", sanitised name "Prod" and package "PowerBI.zip" give
            // the folder C:\work\Prod\PowerBI.zip. The package file name becomes a directory name.
            _productFolder = Path.Combine(_organisation.WorkingPath, _sanitisedEnvironmentName, filename ?? string.Empty);

            try
            {
                // Expansion errors are rewrapped as PackageException with the product name
                // prefixed.
                await _helperManager.ExpandFile(filepath, _productFolder);
            }
            catch (Exception ex)
            {
                var txt = _updaterParams.ProductName + ": Package error: " + ex.Message;
                throw new PackageException(txt);
            }

            // Runs after expansion so the renames apply to the extracted report files.
            CheckPowerBIFilesForSpace(_productFolder);
        }
        #endregion

        #region Check

        /* Check system by creating and deleting a test workspace */
        private async Task TestSystem()
        {
            // The organisation is checked through the helper before any Power BI call.
            await _helperManager.TestOrganisation(_organisation);

            // A null list means the groups request returned no body. That is treated as failure,
            // while an empty list still goes on to the create test.
            var workspaces = await GetWorkspaces();
            if (workspaces != null)
            {
                PowerBIWorkspaceModel testWorkspace;
                try
                {
                    // A fresh GUID in the name keeps the test workspace from colliding with real
                    // workspaces or earlier test runs.
                    var newWorkspaceName = $"TestWorkspace-{Guid.NewGuid()}";
                    testWorkspace = await NewWorkspace(newWorkspaceName);
                }
                catch
                {
                    // The bare catch drops the original exception and reports a permissions hint
                    // instead.
                    var txt = _updaterParams.ProductName +  ": Unable to get create a new Power BI Workspace - Check permissions of service account";
                    throw new PowerBIWorkspaceException(txt);
                }

                try
                {
                    // The test workspace is deleted right away; the check passes only if both
                    // create and delete succeed.
                    await DeleteWorkspace(testWorkspace.Id);
                }
                catch
                {
                    var txt = _updaterParams.ProductName + ": Unable to get delete a new Power BI Workspace - Check permissions of service account";
                    throw new PowerBIWorkspaceException(txt);
                }
            }
            else
            {
                var txt = _updaterParams.ProductName + ": Unable to get Power BI Workspaces";
                throw new PowerBIWorkspaceException(txt);
            }
        }
        #endregion
    
        #region Logging
        
        /* Log start of command */
        private async Task LogStart(string source)
        {
            // Reads _environment.Name directly, so it is only called once the environment has been
            // loaded.
            var txt = _updaterParams.ProductName + ": environment " + _environment.Name + " " +
                      _updaterParams.Command + " started";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Started");
            await CreateLogRecord(txt, source, level: LogLevel.Information, lookupEvent: lookupEvent, lookupEventType: lookupEventType);
        }

        /* Log failed */
        private async Task LogFailed()
        {
            // Uses ?. because it can run after a failure that happened before _environment was
            // loaded; string concatenation then turns the null name into an empty segment.
            var txt = _updaterParams.ProductName + ": environment " + _environment?.Name + " " +
                      _updaterParams.Command + " failed";
            var lookupEventType = _systemManager.FindEventType("Error");
            var lookupEvent = _systemManager.FindEvent("JobError");
            await CreateLogRecord(txt, "Update", level: LogLevel.Error, lookupEvent: lookupEvent,
                lookupEventType: lookupEventType);
        }

        /* Log success */
        private async Task LogSuccess()
        {
            // Called by Update only when no error message remains at the end of the run.
            var txt = _updaterParams.ProductName + ": environment " + _environment.Name + " " +
                      _updaterParams.Command + " successfully completed";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("JobSuccess");
            await CreateLogRecord(txt, "Update", level: LogLevel.Information, lookupEvent: lookupEvent,
                lookupEventType: lookupEventType);
        }

        /* Handle errors thrown */
        private async Task HandleError(string source, Exception err)
        {
            // Replaces the previous error rather than appending to it, so Update returns the most
            // recent error only.
            LastErrorMessage = err.Message;
            // Wraps the message as a JSON object such as {"errorMessage":"Gateway missing"},
            // passed in the old-value slot.
            var errorMessage = JsonConvert.SerializeObject(new { errorMessage = err.Message });
            // This is the only call in the class that passes writeToDatabase as true; every other
            // log record keeps the default false.
            await CreateLogRecord("Error in " + source, null, errorMessage, null, LogLevel.Error, null, null, true);
        }

        /* Create a log record */
        private async Task CreateLogRecord(string message, string source = null, object oldValue = null,
            object newValue = null, LogLevel level = LogLevel.Information, LookupEventModel lookupEvent = null,
            LookupEventTypeModel lookupEventType = null, bool writeToDatabase = false)
        {
            // A null source becomes "Power BI updater". Every record carries the environment id
            // from the run parameters.
            await _systemManager.CreateLogRecord(source ?? "Power BI updater", message, oldValue, newValue,
                _updaterParams.EnvironmentId, level, lookupEvent, lookupEventType, writeToDatabase);
        }

        #endregion

        #region Refresh Schedule

        /* Get report refresh schedule */
        private async Task<PBIRefreshSchedule> GetReportRefreshSchedule(string groupId, string datasetId)
        {
            // Relative URL such as groups/{workspace}/datasets/{dataset}/refreshSchedule. GetOne
            // returns a single object rather than a Value list.
            var url = "groups/" + groupId + "/datasets/" + datasetId + "/refreshSchedule";
            return await _pbiDetails.PowerBiApiManager.GetOne<PBIRefreshSchedule>(url);
        }

        #endregion        

        #region Dataset
        
        /* Takeover dataset */
        private async Task TakeoverDataset(string groupId, string datasetId)
        {
            // Posts with no body to take ownership of the dataset for the signed-in account before
            // its parameters are changed.
            var url = "groups/" + groupId + "/datasets/" + datasetId + "/Default.TakeOver"; 
            await _pbiDetails.PowerBiApiManager.Post<string>(url, null);
        }

        /* Get dataset parameters */
        private async Task<List<PBIDatasetParameter>> GetDatasetParameters(string groupId, string datasetId)
        {
            var url = "groups/" + groupId + "/datasets/" + datasetId + "/parameters";
            // Get returns a wrapper whose Value holds the list; a null wrapper yields null rather
            // than an empty list.
            var parameters = await _pbiDetails.PowerBiApiManager.Get<PBIDatasetParameter>(url);
            return parameters?.Value;
        }

        #endregion

        #region Report
        
        /* Update report */
        private async Task UpdateReportParameters(PBIImportGroupReport report, string workspaceId, List<PBIDatasetParameter> existingParameters)
        {
            // Assumes the import's first dataset is the one behind the report; every dataset call
            // here uses Datasets[0].
            var txt = _updaterParams.ProductName + ": Updating parameters for report " + report.Name;
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Import report", level: LogLevel.Information, lookupEvent: lookupEvent, lookupEventType: lookupEventType);
            
            try
            {
                // Each failing step logs an error record first and then throws
                // PowerBIDatasourceException, so the log shows which step failed.
                await TakeoverDataset(workspaceId, report.Datasets[0].Id);
            }
            catch (Exception ex)
            {
                txt = _updaterParams.ProductName + ": Error taking over dataset for report " + report.Name + ". Additional information: " + ex.Message;
                lookupEventType = _systemManager.FindEventType("Error");
                lookupEvent = _systemManager.FindEvent("Error");
                await CreateLogRecord(txt, "Update report parameters", level: LogLevel.Error, lookupEvent: lookupEvent, lookupEventType: lookupEventType);            
                throw new PowerBIDatasourceException(txt);
            }

            // The four environment-specific values are added first, so they take precedence over
            // any existing parameter with the same name.
            var updateParameters = new PBIDatasetParametersUpdate();
            updateParameters.Add(new PBIParameterUpdate("Renvivik Database", _pbiDetails.GatewayDatabase));
            updateParameters.Add(new PBIParameterUpdate("Renvivik SQL Server", _pbiDetails.GatewayServer));
            updateParameters.Add(new PBIParameterUpdate("Subscription GUID", _pbiDetails.SubscriptionGUID));
            updateParameters.Add(new PBIParameterUpdate("Subscription Password", _pbiDetails.SubscriptionPassword));
                
            // Existing parameters are appended only when their name is not already present.
            // Example: existing "Renvivik Database"=old and "Region"=X send the new database value
            // plus Region=X unchanged. Names are compared case-sensitively.
            if (existingParameters.Count > 0)
            {
                foreach (var parameter in existingParameters)
                {
                    var alreadyExists = updateParameters.UpdateDetails.Any(p => p.Name.Equals(parameter.Name));
                    if (!alreadyExists)
                    {
                        updateParameters.Add(new PBIParameterUpdate(parameter.Name,parameter.CurrentValue));
                    }
                }
            }
                
            try
            {
                // The whole collection is serialised once and posted to Default.UpdateParameters
                // in a single request.
                var json = JsonConvert.SerializeObject(updateParameters);
                var data = new StringContent(json, Encoding.UTF8, "application/json");
                var url = "groups/" + workspaceId + "/datasets/" + report.Datasets[0].Id + "/Default.UpdateParameters" ;
                await _pbiDetails.PowerBiApiManager.Post<string>(url, data);
            }
            catch (Exception ex)
            {
                txt = _updaterParams.ProductName + ": Error updating parameters for report " + report.Name + ". Additional information: " + ex.Message;
                lookupEventType = _systemManager.FindEventType("Error");
                lookupEvent = _systemManager.FindEvent("Error");
                await CreateLogRecord(txt, "Update report parameters", level: LogLevel.Error, lookupEvent: lookupEvent, lookupEventType: lookupEventType);            
                throw new PowerBIDatasourceException(txt);
            }
        }         
        
        /* Update report */
        private async Task UpdateReportSchedule(PBIImportGroupReport report, PBIRefreshSchedule refreshSchedule, string workspaceId, string datasetId)
        {
            var txt = _updaterParams.ProductName + ": Updating refresh schedule for report " + report.Name + " to " + _pbiDetails.GatewayName;
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Update report refresh schedule", level: LogLevel.Information, lookupEvent: lookupEvent, lookupEventType: lookupEventType);

            PBIRefreshScheduleSimpleUpdate refresh;
            PBIRefreshScheduleEnableUpdate enabled; 
            // A null schedule gets the default: every day of the week at 05:00 in the "AUS Eastern
            // Standard Time" zone, enabled. Otherwise the days, zone, times and enabled flag are
            // copied, so a schedule captured before an overwrite import is restored.
            if (refreshSchedule == null)
            {
                    string[] days = {"Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"};
                    string[] times = {"05:00"};
                    refresh = new PBIRefreshScheduleSimpleUpdate(days, "AUS Eastern Standard Time", times);
                    enabled = new PBIRefreshScheduleEnableUpdate(true);
            }
            else
            {
                refresh = new PBIRefreshScheduleSimpleUpdate(refreshSchedule.Days, refreshSchedule.LocalTimeZoneId, refreshSchedule.Times);
                enabled = new PBIRefreshScheduleEnableUpdate(refreshSchedule.Enabled);
            }

            // The schedule details and the enabled flag go as two separate payloads to the same
            // URL.
            var refreshUpdate = new PBIRefreshScheduleUpdate(refresh);
            var refreshEnabled = new PBIRefreshScheduleEnabledUpdate(enabled);

            try
            {
                var refreshJson = JsonConvert.SerializeObject(refreshUpdate);
                var refreshData = new StringContent(refreshJson, Encoding.UTF8, "application/json");
                var enabledJson = JsonConvert.SerializeObject(refreshEnabled);
                var enabledData = new StringContent(enabledJson, Encoding.UTF8, "application/json");
                var url = "groups/" + workspaceId + "/datasets/" + datasetId + "/refreshSchedule";
                // The schedule is patched before the enabled flag. If the first patch throws, the
                // second is never sent.
                await _pbiDetails.PowerBiApiManager.Patch<string>(url, refreshData);
                await _pbiDetails.PowerBiApiManager.Patch<string>(url, enabledData);

            }
            catch (Exception ex)
            {
                txt = _updaterParams.ProductName + ": Error updating refresh schedule for report " + report.Name + ". Additional information: " + ex.Message;
                lookupEventType = _systemManager.FindEventType("Error");
                lookupEvent = _systemManager.FindEvent("Error");
                await CreateLogRecord(txt, "Update report refresh schedule", level: LogLevel.Error, lookupEvent: lookupEvent, lookupEventType: lookupEventType);            
                throw new PowerBIDatasourceException(txt);
            }
        }
        
        /* Refresh dataset */
        private async Task RefreshDataset(string groupId, string datasetId)
        {
            var txt = _updaterParams.ProductName + ": Refresh dataset";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Refresh dataset", level: LogLevel.Information, lookupEvent: lookupEvent, lookupEventType: lookupEventType);

            try
            {
                // Asks the service to send mail if the refresh fails.
                var json = JsonConvert.SerializeObject(new { notifyOption = "MailOnFailure" });
                var data = new StringContent(json, Encoding.UTF8, "application/json");
                var url = "groups/" + groupId + "/datasets/" + datasetId + "/refreshes";
                await _pbiDetails.PowerBiApiManager.Post<string>(url, data);
            }
            catch (Exception ex)
            {
                // A refresh that is already running counts as success; this is detected by a
                // substring match on the exception message. Any other error is logged and
                // rethrown.
                if (!ex.Message.Contains("Another refresh request is already executing"))
                {
                    txt = _updaterParams.ProductName + ": Error refreshing dataset. Further information: " + ex.Message;
                    lookupEventType = _systemManager.FindEventType("Error");
                    lookupEvent = _systemManager.FindEvent("Error");
                    await CreateLogRecord(txt, "Update report gateway", level: LogLevel.Error, lookupEvent: lookupEvent, lookupEventType: lookupEventType);            
                    throw new PowerBIDatasourceException(txt);
                }
            }
        }
        #endregion
        
        #region Gateway

        /* Get gateways */
        private async Task<List<PowerBIGatewayModel>> GetGateways()
        {
            // Lists every gateway visible to the account; UpdateReportInformation picks one by
            // name.
            var gateways = await _pbiDetails.PowerBiApiManager.Get<PowerBIGatewayModel>("gateways");
            return gateways?.Value;
        }

        /* Get gateway datasources */
        private async Task<List<PBIGatewayDatasource>> GetGatewayDatasources(string gatewayId)
        {
            // Datasources of a single gateway, used to find the one named DatasourceName.
            var url = "gateways/" + gatewayId + "/datasources";
            var datasources = await _pbiDetails.PowerBiApiManager.Get<PBIGatewayDatasource>(url);
            return datasources?.Value;
        }

        /* Update report */
        private async Task UpdateReportGateway(PBIImportGroupReport report, PowerBIGatewayModel gateway, PBIGatewayDatasource datasource, string workspaceId, string datasetId)
        {
            var txt = _updaterParams.ProductName + ": Updating gateway for report " + report.Name + " to " +
                      _pbiDetails.GatewayName;
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Import report", level: LogLevel.Information, lookupEvent: lookupEvent,
                lookupEventType: lookupEventType);
            // The dataset is bound to exactly one datasource id on the chosen gateway.
            var datasourceIds = new[] {datasource.Id};
            var gatewayUpdate = new PBIGatewayUpdate(gateway.Id, datasourceIds);
            try
            {
                var json = JsonConvert.SerializeObject(gatewayUpdate);
                var data = new StringContent(json, Encoding.UTF8, "application/json");
                // Default.BindToGateway posts the gateway id and datasource ids for the dataset.
                var url = "groups/" + workspaceId + "/datasets/" + datasetId + "/Default.BindToGateway";
                await _pbiDetails.PowerBiApiManager.Post<string>(url, data);
            }
            catch (Exception ex)
            {
                txt = _updaterParams.ProductName + ": Error updating gateway for report " + report.Name +
                      ". Additional information: " + ex.Message;
                lookupEventType = _systemManager.FindEventType("Error");
                lookupEvent = _systemManager.FindEvent("Error");
                await CreateLogRecord(txt, "Update report gateway", level: LogLevel.Error, lookupEvent: lookupEvent,
                    lookupEventType: lookupEventType);
                throw new PowerBIDatasourceException(txt);
            }
        }

        #endregion

        #region Report Importing

        /* Get report import information */
        private async Task<PBIImportGroupReport> GetReportImportInformation(string groupId, string importId)
        {
            // Called with the id returned by the upload, so it reads the import record whose
            // ImportState is polled later.
            var url = "groups/" + groupId + "/imports/" + importId;
            return await _pbiDetails.PowerBiApiManager.GetOne<PBIImportGroupReport>(url);
        }
        
        /* Perform file upload */
        private async Task<PBIImport> PerformFileUploadAsync(string url, byte[] bytes, string fileName)
        {
            // The boundary is dashes followed by the current tick count in lowercase hex; a tick
            // count of 255 would end in "ff". This makes each upload's boundary differ.
            var boundary =
                "---------------------------" +
                DateTime.Now.Ticks.ToString("x", CultureInfo.InvariantCulture);
            var requestContent = new MultipartFormDataContent(boundary);
            var byteArrayContent = new ByteArrayContent(bytes);
            // The file part is labelled application/rdl regardless of the file's extension.
            byteArrayContent.Headers.ContentType =
                MediaTypeHeaderValue.Parse("application/rdl");
            // The part is sent as form field "file0" with the original file name.
            byteArrayContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = "file0",
                FileName = fileName
            };
            requestContent.Add(byteArrayContent);
            // Returns the import descriptor; its Id is stored on the report details and used for
            // polling.
            return await _pbiDetails.PowerBiApiManager.Post<PBIImport>(url, requestContent);
        }
        
        /* Get list of reports in a workspace */
        private async Task<List<PowerBIReportModel>> GetReportsInWorkspace(string workspaceId)
        {
            // Lists the reports already in a workspace; matched by name to decide whether an
            // import should overwrite.
            var url = "groups/" + workspaceId + "/reports";
            var reports = await _pbiDetails.PowerBiApiManager.Get<PowerBIReportModel>(url);
            return reports?.Value;
        }

        /* Get report dataset parameters */
        private async Task<List<PBIDatasetParameter>> GetReportDatasetParameters(string workspaceId, string datasetId)
        {
            // Same endpoint as GetDatasetParameters. It is called after publishing, so it reads
            // the parameters of the newly imported dataset.
            var url = "groups/" + workspaceId + "/datasets/" + datasetId + "/parameters";
            var parameters = await _pbiDetails.PowerBiApiManager.Get<PBIDatasetParameter>(url);
            return parameters?.Value;
        }

        /* Log report import start */
        private async Task LogReportImportStart(string filepath)
        {
            // Logs the full file path, not just the report name.
            var txt = _updaterParams.ProductName + ": Importing report " + filepath;
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Import report", level: LogLevel.Information, lookupEvent: lookupEvent,
                lookupEventType: lookupEventType);
        }

        /* Log report import finish */
        private async Task LogReportImportFinish(string filepath)
        {
            var txt = _updaterParams.ProductName + ": Report " + filepath + " import success";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Import report", level: LogLevel.Information, lookupEvent: lookupEvent,
                lookupEventType: lookupEventType);
        }
        
        /* Import report */
        private async Task<PBIImport> ImportReport(string groupId, string reportName, string filepath,
            bool overwrite = true)
        {
            // Start and finish are logged around the upload. If the upload throws, the finish
            // record is not written.
            await LogReportImportStart(filepath);
            var reportFileName = Path.GetFileName(filepath);
            // Example: reportName "Sales Summary" gives datasetDisplayName=Sales+Summary, because
            // HttpUtility.UrlEncode encodes spaces as '+'.
            var url = "groups/" + groupId + "/imports/" + "?datasetDisplayName=" + HttpUtility.UrlEncode(reportName) + "&skipReport=False";
            // Overwrite is requested only when the caller found a report with the same name;
            // otherwise no nameConflict value is sent.
            if (overwrite)
            {
                url = url + "&nameConflict=Overwrite";
            }
            // The whole .pbix is read into memory before the upload.
            var fileBytes = File.ReadAllBytes(filepath);
            var uploadedReport = await PerformFileUploadAsync(url, fileBytes, reportFileName);
            await LogReportImportFinish(filepath);
            return uploadedReport;
        }

        /* Get report details */
        private async Task<PBIReportDetails> GetReportDetails(PowerBIWorkspaceModel workspace, PowerBIReportModel report)
        {
            // Captures the existing refresh schedule and parameters before the report is
            // overwritten, so the schedule can be reapplied afterwards.
            try
            {
                PBIRefreshSchedule refreshSchedule = await GetReportRefreshSchedule(workspace.Id, report.DatasetId);
                var datasetParameters = await GetDatasetParameters(workspace.Id, report.DatasetId);

                return new PBIReportDetails(refreshSchedule, datasetParameters, workspace);
            }
            catch (Exception ex)
            {
                // HandleError sets LastErrorMessage and logs, and throw then rethrows the original
                // exception to the caller.
                await HandleError("Get report parameters", ex);
                throw;
            }
        }

        /* Log skipped */
        private async Task LogReportSkipped(string reportName)
        {
            // A report listed for the environment but absent from the package is logged at
            // Information level, not treated as an error.
            var txt = _updaterParams.ProductName + ": environment " + _environment.Name + ". Report " + reportName +
                      " missing - skipped";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Create reports in workspace", level: LogLevel.Information,
                lookupEvent: lookupEvent, lookupEventType: lookupEventType);
        }
        
        /* Create reports in workspace */
        private async Task<List<PBIReportDetails>> CreateReportsInWorkspace(LookupPowerBIWorkspaceSummaryModel workspace, 
            List<LookupPowerBIDashboardModel> reportsInWorkspace, List<PowerBIWorkspaceModel> clientWorkspaces)
        {
            // Example: description "Finance" and server "sql01" give "Finance (sql01)".
            // CreateWorkspaces builds the same name, and the two formulas must match for the
            // lookup to succeed.
            var workspaceName = workspace.Description + " (" + _pbiDetails.GatewayServer + ")";
            // Exact, case-sensitive name match against the workspace list fetched after creation.
            var reportWorkspace = clientWorkspaces.FirstOrDefault(w => w.Name.Equals(workspaceName));
            if (reportWorkspace == null)
            {
                throw new PowerBIWorkspaceException("Workspace " + workspaceName + " does not exist");
            }
            // Fetched once before the loop, so reports imported during this loop are not seen by
            // later iterations.
            var currentWorkspaceReports = await GetReportsInWorkspace(reportWorkspace.Id);
            
            var reportInformation = new List<PBIReportDetails>();
            foreach (var report in reportsInWorkspace)
            {
                var reportFilename = report.Filename;
                // Strips the last five characters, the length of ".pbix": "Sales.pbix" becomes
                // "Sales". Names shorter than five characters throw.
                var reportName = reportFilename.Substring(0, reportFilename.Length - 5);
                var reportFilePath = Path.Combine(_productFolder, reportFilename);
                if (File.Exists(reportFilePath))
                {
                    var fileExists = false;
                    PBIReportDetails reportInformationValue;
                    // When a same-named report exists, its details are fetched and it is
                    // overwritten. Otherwise the details hold only the workspace.
                    if (currentWorkspaceReports.Count > 0)
                    {
                        var reportToCheck = currentWorkspaceReports.FirstOrDefault(r => r.Name.Equals(reportName));
                        if (reportToCheck != null)
                        {
                            reportInformationValue = await GetReportDetails(reportWorkspace, reportToCheck);
                            fileExists = true;
                        }
                        else
                        {
                            reportInformationValue = new PBIReportDetails(reportWorkspace);
                        }
                    }
                    else
                    {
                        reportInformationValue = new PBIReportDetails(reportWorkspace);
                    }
                    try
                    {
                        // The overwrite flag is true only when a report with the same name was
                        // found.
                        var newReport = await ImportReport(reportWorkspace.Id, reportName, reportFilePath, fileExists);
                        // Attaches the import result, whose Id drives the polling in
                        // UpdateReportInformation.
                        reportInformationValue.SetReport(newReport);    
                        reportInformation.Add(reportInformationValue);
                    }
                    catch (Exception ex)
                    {
                        var txt = _updaterParams.ProductName + ": environment " + _environment.Name + ". Report " +
                                  reportName + " import failed. Further information: " + ex.Message;
                        // A single failed import aborts the whole workspace with
                        // PowerBIReportException, and later reports are not imported.
                        throw new PowerBIReportException(txt);
                    }
                }
                else
                {
                    await LogReportSkipped(reportName);
                }
            }

            return reportInformation;
        }
        #endregion

        #region Workspace

        /* Get the pbi workspaces */
        private async Task<List<PowerBIWorkspaceModel>> GetWorkspaces()
        {
            // "groups" is the REST path for workspaces; a null wrapper yields a null list.
            var workspaces = await _pbiDetails.PowerBiApiManager.Get<PowerBIWorkspaceModel>("groups");
            return workspaces?.Value;
        }

        /* Create a new pbi worskspace */
        private async Task<PowerBIWorkspaceModel>  NewWorkspace(string name)
        {
            var workspace = new PowerBIWorkspaceInsertModel(name);
            var json = JsonConvert.SerializeObject(workspace);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            // workspaceV2=true asks for a new-style workspace.
            var url =  "groups?workspaceV2=true";
            var newWorkspace = await _pbiDetails.PowerBiApiManager.Post<PowerBIWorkspaceModel>(url, data);
            // A null response becomes an exception, so callers either get a workspace or an
            // exception, never null.
            if (newWorkspace != null)
            {
                return newWorkspace;
            }
            throw new PowerBIWorkspaceException("Unable to create workspace " + name);
        }
        
        /* Delete a PBI Workspace */
        private async Task DeleteWorkspace(string workspaceId)
        {
            var url = "groups/" + workspaceId;
            await _pbiDetails.PowerBiApiManager.Delete(url);
        }

        /* Create workspaces in PowerBI */
        private async Task<int> CreateWorkspaces(List<PowerBIWorkspaceModel> allWorkspaces, List<LookupPowerBIWorkspaceSummaryModel> uniqueWorkspaces)
        {
            // Counts the workspaces created. UpgradePowerBI re-fetches the list only when the
            // count is above zero.
            var createdWorkspace = 0;
            foreach (var workspace in uniqueWorkspaces)
            {
                var workspaceName = workspace.Description + " (" + _pbiDetails.GatewayServer + ")";
                // Only names missing from allWorkspaces are created. The list is not updated
                // inside the loop.
                if (allWorkspaces.FindIndex(w => w.Name.Equals(workspaceName)) == -1)
                {
                    await NewWorkspace(workspaceName);
                    createdWorkspace += 1;
                }
            }

            return createdWorkspace;
        }

        #endregion

        #region Report Setup
        
        /* Log report start */
        private async Task LogReportUpdateStart(string reportName)
        {
            var txt = _updaterParams.ProductName + ": Updating report information for " + reportName;
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Update report information", level: LogLevel.Information,
                lookupEvent: lookupEvent, lookupEventType: lookupEventType);
        }
        
        /* Log report finish */
        private async Task LogReportUpdateFinished(string reportName)
        {
            var txt = _updaterParams.ProductName + ": Updating report information for " + reportName + " completed";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Status");
            await CreateLogRecord(txt, "Update report information", level: LogLevel.Information,
                lookupEvent: lookupEvent, lookupEventType: lookupEventType);
        }
        
        /* Update report information */
        private async Task UpdateReportInformation(List<List<PBIReportDetails>> workspaceReports, List<PowerBIGatewayModel> allGateways)
        {
            // Gateway, datasource list and datasource are checked in turn. Each missing one throws
            // PowerBIGatewayException before any report is changed.
            var gateway = allGateways.FirstOrDefault(g => g.Name.Equals(_pbiDetails.GatewayName));
            if (gateway == null)
            {
                throw new PowerBIGatewayException("Gateway missing");
            }

            var gatewayDatasources = await GetGatewayDatasources(gateway.Id);
            if (gatewayDatasources == null)
            {
                throw new PowerBIGatewayException("Gateway datasources not defined");
            }
            
            var datasource = gatewayDatasources.FirstOrDefault(ds => ds.DatasourceName.Equals(_pbiDetails.DatasourceName));
            if (datasource == null)
            {
                throw new PowerBIGatewayException("Gateway datasource missing");
            }
            // The outer list holds one entry per workspace, in the order CreateReportsInWorkspace
            // produced them.
            foreach (var workspace in workspaceReports)
            {
                foreach (var report in workspace)
                {
                    var workspaceId = report.Workspace.Id;
                    try
                    {
                        var reportImport = await GetReportImportInformation(report.Workspace.Id, report.Report.Id);
                        // Polls once a second while the import is "Publishing". Any other state
                        // ends the loop and processing continues.
                        while (reportImport.ImportState == "Publishing")
                        {
                            Thread.Sleep(1000);
                            reportImport = await GetReportImportInformation(report.Workspace.Id, report.Report.Id);
                        }
                        
                        // Parameters are read only after publishing finishes, so they belong to
                        // the imported dataset.
                        var datasetParameters = await GetReportDatasetParameters(workspaceId, reportImport.Datasets[0].Id);
                        await LogReportUpdateStart(reportImport.Name);

                        // Order matters: takeover and parameters, then gateway binding, then
                        // schedule, then refresh, so the refresh runs with the new parameters and
                        // gateway.
                        await UpdateReportParameters(reportImport, workspaceId, datasetParameters);
                        await UpdateReportGateway(reportImport, gateway, datasource, workspaceId, reportImport.Datasets[0].Id);
                        await UpdateReportSchedule(reportImport, report.RefreshSchedule, workspaceId, reportImport.Datasets[0].Id);
                        await RefreshDataset(workspaceId, reportImport.Datasets[0].Id);
                        await LogReportUpdateFinished(reportImport.Name);
                    }
                    catch (Exception ex)
                    {
                        // The first failing report stops the rest; the message keeps only the
                        // inner text.
                        var txt = "Error update report information. Additional information: " + ex.Message;
                        throw new PowerBIReportException(txt);
                    }
                }
            }
        }
        #endregion

        #region PowerBI Update

        /* Process upgrade command: import the product's reports and configure them */
        private async Task UpgradePowerBI()
        {
            // Runs outside the try, so a package error propagates unchanged and the finally does
            // not try to delete a folder that may not exist.
            await GetAndExtractPowerBIDashboards();
            
            try
            {
                var allGateways = await GetGateways();
                var allWorkspaces = await GetWorkspaces();
                // MoreLinq's DistinctBy keeps one dashboard per workspace Id and then projects to
                // its workspace summary.
                var uniqueWorkspaces = _environmentDashboards.DistinctBy(p => p.LookupPowerBIWorkspace.Id)
                    .Select(p => p.LookupPowerBIWorkspace).ToList();
                try
                {
                    var createdWorkspaces = await CreateWorkspaces(allWorkspaces, uniqueWorkspaces);
                    if (createdWorkspaces > 0)
                    {
                        // Re-fetched so CreateReportsInWorkspace can find the newly created
                        // workspaces by name.
                        allWorkspaces = await GetWorkspaces();
                    }
                }
                catch (Exception ex)
                {
                    throw new PowerBIWorkspaceException(ex.Message);
                }
                
                var workspaceReports = new List<List<PBIReportDetails>>();
                foreach (var workspace in uniqueWorkspaces)
                {
                    // Reports are grouped by workspace Description rather than Id, then
                    // deduplicated again with the dashboard comparer.
                    var reportsInWorkspace = _environmentDashboards
                        .Where(d => d.LookupPowerBIWorkspace.Description.Equals(workspace.Description))
                        .Distinct(new LookupPowerBIDashboardModel.LookupPowerBIDashboardModelComparer()).ToList();
                    try
                    {
                        var reportInformation =
                            await CreateReportsInWorkspace(workspace, reportsInWorkspace, allWorkspaces);
                        workspaceReports.Add(reportInformation);
                    }
                    catch (Exception ex)
                    {
                        var txt = "Create creating reports in workspace error: Additional information: " +
                                  ex.Message;
                        throw new PowerBIReportException(txt);
                    }
                }

                try
                {
                    // Runs only after every workspace has imported without error.
                    await UpdateReportInformation(workspaceReports, allGateways);
                }
                catch (Exception ex)
                {
                    var txt = "Error update report information. Additional information " + ex.Message;
                    throw new PowerBIReportException(txt);
                }
            }
            catch(Exception ex)
            {
                // Every failure is rewrapped as PowerBIWorkspaceException and prefixes accumulate.
                // A missing gateway ends as "Error update report information. Additional
                // information Gateway missing", which Update records through HandleError.
                throw new PowerBIWorkspaceException(ex.Message);
            }
            finally
            {
                // The extracted folder is deleted recursively whether the upgrade succeeded or
                // failed.
                Directory.Delete(_productFolder, true);
            }
        }

        /* Upgrade product release */
        private async Task UpdateProductRelease()
        {
            // When the product list is null the release update is silently skipped; a missing
            // product throws ApplicationException.
            if (_environmentProducts != null)
            {
                var product = _environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower().Equals(_updaterParams.ProductName.ToLower()));
                if (product != null)
                {
                    // Pairs the product id with the release id from the run parameters.
                    var productUpdateRelease = new ProductUpdateReleaseModel(product.Id, _updaterParams.ReleaseId);
                    var productManager = new ProductManager(_systemManager.APIManager);
                    await productManager.EditProductRelease(productUpdateRelease);
                }
                else
                {
                    var txt = _updaterParams.ProductName + ": Unable to find product in environment products";
                    throw new ApplicationException(txt);
                }
            }
        }
        #endregion

        #region Commands

        /* Check command */
        private async Task CheckCommand()
        {
            // The start is logged before the test so the log shows the attempt even if the test
            // throws.
            await LogStart("Power BI check");
            await TestSystem();
        }

        /* Upgrade command */
        private async Task UpgradeCommand()
        {
            await LogStart("Power BI upgrade");
            // AutoCheck is nullable; null counts as false and skips the test.
            if (_environment.AutoCheck.GetValueOrDefault())
            {
                await TestSystem();
            }

            // The release is recorded only if the upgrade completes without throwing.
            await UpgradePowerBI();
            await UpdateProductRelease();
        }
        #endregion

        #region Public Functions

        /* Set last error message */
        public void SetLastError(string message)
        {
            // Appends without a separator: "A" then "B" gives "AB".
            LastErrorMessage += message;
        }
        
        /* Perform requested operation */
        public async Task<string> Update(SystemManager systemManager, UpdaterModel updaterParams)
        {
            // Must run first. It resets the error message and binds the managers used by the token
            // check and every later step.
            InitialiseSystem(systemManager, updaterParams);
            // With an invalid token nothing is loaded; the error is set and, because of the check
            // below, no failure log is written.
            if (_systemManager.IsValidToken)
            {
                try
                {
                    // Order matters: lookups come before the logging helpers that resolve codes.
                    // The environment comes before the organisation, which needs its id, and
                    // before the products and the API setup, which need all three.
                    await LoadLookups();
                    _environment = await _helperManager.GetEnvironment(updaterParams.EnvironmentId);
                    _organisation = await _helperManager.GetOrganisation(_environment.Organisation.Id);
                    _environmentProducts =
                        await _helperManager.GetEnvironmentProducts(_environment);
                    await SetupPowerBIAPI();
                    if (_environment != null && _organisation != null && _environmentProducts != null && _environmentProducts.Count > 0)
                    {
                        // Set before the command runs because GetAndExtractPowerBIDashboards uses
                        // it in the extraction path.
                        _sanitisedEnvironmentName = _environment.Name.ISanitise();
                        // Command names are matched case-sensitively, so "Upgrade" falls to the
                        // default branch.
                        switch (updaterParams.Command)
                        {
                            case "check":
                                await CheckCommand();
                                break;
                            case  "upgrade":
                                await UpgradeCommand();
                                break;
                            case  "backup":
                                break;
                            case  "hotfix":
                                break;
                            case  "install":
                                break;
                            case  "rollback":
                                break;
                            default:
                                // Sets the error without throwing, so HandleError is not called
                                // but the run still ends with the failure log.
                                LastErrorMessage = "Invalid command";
                                break;
                        }
                    }
                    else
                    {
                        throw new PowerBIDatasourceException("Invalid system parameters");
                    }
                }
                catch (Exception ex)
                {
                    // The command name becomes the log source, as in "Error in upgrade".
                    await HandleError(updaterParams.Command, ex);
                }
            }
            else
            {
                LastErrorMessage = "Unable to log on or invalid token file";
            }

            // Success or failure is decided only by whether any error message remains.
            if (LastErrorMessage.IIsNullOrEmpty(true))
            {
                await LogSuccess();
            }
            else
            {
                // The property pattern requires a non-null manager with a valid token, so a
                // failure is logged only when logging is possible.
                if (_systemManager is { IsValidToken: true })
                {
                    await LogFailed();
                }
            }

            // An empty string tells the caller the run succeeded; anything else is the error text.
            return LastErrorMessage;
        }

        /* Initialise system */
        private void InitialiseSystem(SystemManager systemManager, UpdaterModel updaterParams)
        {
            // Cleared so a repeated Update on the same instance does not report the previous run's
            // error.
            LastErrorMessage = "";
            _systemManager = systemManager;
            _updaterParams = updaterParams;
            // A new helper is created per run, bound to the current system manager and parameters.
            _helperManager = new HelperManager(_systemManager, _updaterParams);
        }
        #endregion
    }
}
