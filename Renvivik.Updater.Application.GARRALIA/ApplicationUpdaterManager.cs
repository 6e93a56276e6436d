/*
 * Carries out one updater command (check, backup, hotfix, install, rollback or upgrade) for a
 * single product in one environment. Update resets state from the SystemManager and UpdaterModel,
 * loads event lookups, and fetches the environment, its organisation and its products through
 * HelperManager. It then picks the product's Path attribute and dispatches on the command string.
 * The command methods share this loaded state through instance fields, so Update must fill them
 * before any command runs. HandleError turns failures into LastErrorMessage and a logged error
 * record, while backup and upgrade failures end the process outright with Environment.Exit(-1).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Renvivik.Exception.GARRALIA;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;

namespace Renvivik.Updater.Application.GARRALIA
{
    public class ApplicationUpdaterManager
    {
        /// <summary>
        /// Empty means success; Update returns this text to its caller, and InitialiseSystem clears
        /// it at the start of each Update call.
        /// </summary>
        public string LastErrorMessage { get; private set; } = "";

        private SystemManager _systemManager;
        private UpdaterModel _updaterParams;
        private HelperManager _helperManager;
        private OrganisationModel _organisation;
        private EnvironmentModel _environment;
        private List<ProductModel> _environmentProducts;
        /// <summary>
        /// The product's "Path" attribute, whose AttributeValue holds one or more target folders
        /// separated by ';'. Backup, hotfix, upgrade and rollback all split it the same way.
        /// </summary>
        private ProductAttributeModel _productPaths;
        /// <summary>
        /// Set from the environment name via ISanitise in Update, and used as the per-environment
        /// folder under both the backup path and the working path.
        /// </summary>
        private string _sanitisedEnvironmentName = "";

        /// <summary>
        /// Sets the product paths from the environment products array and sets the instance variable
        /// </summary>
        private void SetProductPaths()
        {
            // The product name is matched case-insensitively against the lookup code, but the
            // attribute lookup below is case-sensitive on "Path". When no product matches,
            // _productPaths is left as it was.
            var product = _environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower()
                .Equals(_updaterParams.ProductName.ToLower()));

            if (product != null)
            {
                var attributes = product.ProductAttributes;
                _productPaths = attributes.FirstOrDefault(pa => pa.LookupAttribute.Code.Equals("Path"));
            }

        }

       private async Task LoadLookups()
        {
            // Events are loaded before event types. Any failure is recorded through HandleError
            // and not rethrown, so Update still runs the command but reports failure at the end
            // because LastErrorMessage is set.
            try
            {
                await LoadLookupEvents();
                await LoadLookupEventTypes();
            }
            catch (System.Exception err)
            {
                await HandleError("LoadLookups", err);
            }
        }

        private async Task LoadLookupEventTypes()
        {
            var lookupEventTypeManager = new LookupEventTypeManager(_systemManager.APIManager);
            var lookupEventTypes = await lookupEventTypeManager.GetLookupEventTypes();
            await CreateLogRecord($"Loaded {lookupEventTypes.Count} event type lookups");
            // The lookups are stored on the SystemManager, where FindEventType and FindEvent read
            // them for the later log records.
            _systemManager.SetLookupEventTypes(lookupEventTypes);
        }

        private async Task LoadLookupEvents()
        {
            var lookupEventManager = new LookupEventManager(_systemManager.APIManager);
            var lookupEvents = await lookupEventManager.GetLookupEvents();
            await CreateLogRecord($"Loaded {lookupEvents.Count} event lookups");
            _systemManager.SetLookupEvents(lookupEvents);
        }

        /// <summary>
        /// Checks organisation paths, environment paths and product paths exist for updater
        /// </summary>
        /// <returns></returns>
        private async Task TestSystem()
        {
            await _helperManager.TestOrganisation(_organisation);
            await _helperManager.TestEnvironmentProductsPaths(_environment, _environmentProducts);
            await _helperManager.TestDefaultDirectoryPath(_environmentProducts, _environment);
        }

        private async Task LogStart(string source)
        {
            var txt = $"{_updaterParams.ProductName}: environment {_environment.Name} {_updaterParams.Command} started";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("Started");
            await CreateLogRecord(txt, source, null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        private async Task LogFailed()
        {
            // The null-conditional on _environment lets this run even when the failure happened
            // before the environment was loaded.
            var txt = $"{_updaterParams.ProductName}: environment {_environment?.Name} {_updaterParams.Command} failed";
            var lookupEventType = _systemManager.FindEventType("Error");
            var lookupEvent = _systemManager.FindEvent("JobError");
            await CreateLogRecord(txt, "Update", null, null, LogLevel.Error, lookupEvent, lookupEventType);
        }

        private async Task LogSuccess()
        {
            var txt = $"{_updaterParams.ProductName}: environment {_environment.Name} {_updaterParams.Command} successfully completed";
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("JobSuccess");
            await CreateLogRecord(txt, "Update", null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        /// <summary>
        /// Stores the message for the caller and logs it with the JSON {"customError": message} as
        /// the old value. This is the only log call here that sets writeToDatabase.
        /// </summary>
        private async Task HandleError(string source, System.Exception err)
        {
            LastErrorMessage = err.Message;
            var errorMessage = JsonConvert.SerializeObject(new { customError = err.Message });
            await CreateLogRecord($"Error in {source}: {err.Message}", null, errorMessage, null, LogLevel.Error, null,
                null, true);
        }

        /// <summary>
        /// Every log record goes through here. The source defaults to "Application updater" and
        /// each record is tagged with the environment ID from the parameters.
        /// </summary>
        private async Task CreateLogRecord(string message, string? source = null, object? oldValue = null, object? newValue = null, LogLevel level = LogLevel.Information, LookupEventModel? lookupEvent = null, LookupEventTypeModel? lookupEventType = null, bool writeToDatabase = false)
        {
            await _systemManager.CreateLogRecord(source ?? "Application updater", message, oldValue, newValue,_updaterParams.EnvironmentId, level, lookupEvent, lookupEventType, writeToDatabase);
        }

        /// <summary>
        /// Returns the backup path for the index
        /// </summary>
        /// <param name="paths">list of paths</param>
        /// <param name="index">index</param>
        /// <param name="dateString">the backup's folder, one for all its paths</param>
        /// <returns>backup folder path</returns>
        private string GetBackupPath(string[] paths, int index, string dateString)
        {
            // Example: with Path "C:\A;C:\B" and product "Web", the two folders back up to
            // BackupPath\<environment>\<stamp>\Web_1 and Web_2. A single path uses just Web.
            return Path.Combine(_organisation.BackupPath, _sanitisedEnvironmentName, dateString,
                paths.Length == 1 ? _updaterParams.ProductName : $"{_updaterParams.ProductName}_{index+1}"
        );

        }

        /// <summary>
        /// Returns the restore path for the index
        /// </summary>
        /// <param name="paths">list of paths</param>
        /// <param name="index">index</param>
        /// <returns>restore folder path</returns>
        private string GetRestorePath(string[] paths, int index, string backupRoot)
        {
            // Uses GetBackupPath's naming inside the chosen backup folder, so index i restores
            // from the subfolder that backed up paths[i]; this holds only while the Path attribute
            // lists the same folders in the same order.
            return Path.Combine(backupRoot,
                paths.Length == 1 ? _updaterParams.ProductName : $"{_updaterParams.ProductName}_{index + 1}"
            );

        }

        private  async Task BackupApplication()
                {
            try
            {

                var paths = _productPaths.AttributeValue.Split(';');
                // Taken once, so every path of this backup lands under the same stamp folder. The
                // yyyyMMddHHmm format also sorts by time, which FindBackupFolder depends on.
                var dateString = DateTime.Now.ToString("yyyyMMddHHmm").ToLower();

                for(var i = 0; i < paths.Length; i++)
                {
                    var sourceDirectory = paths[i];
                    var backupFolder =  GetBackupPath(paths, i, dateString);
                    if (!Directory.Exists(backupFolder))
                    {
                        Directory.CreateDirectory(backupFolder);
                    }

                    await _helperManager.RoboCopy( sourceDirectory, backupFolder);
                }

            }
            catch (System.Exception err)
            {
                var message = $"{_updaterParams.ProductName}: Unable to backup";
                await HandleError(message, err);
                // Any copy or folder error ends the process with -1 after logging, so Update's own
                // catch and final success or failure logging never run.
                Environment.Exit(-1);

            }
        }

        /// <summary>
        /// Applies every hotfix package found for the product
        /// </summary>
        private async  Task HotfixApplication()
        {


            // Every file in the package folder whose name contains the product name is treated as
            // a hotfix and applied in enumeration order. Finding none throws to Update's catch.
            var filepaths = Directory.EnumerateFiles(_updaterParams.PackageFileFolderPath, "*.*")
                .Where(f => Path.GetFileName(f).Contains(_updaterParams.ProductName)).ToList();

            if (filepaths.Count == 0)
            {
                var txt =
                    $"{_updaterParams.ProductName}: Unable to locate product hotfix for {_updaterParams.ProductName} in folder {_updaterParams.PackageFileFolderPath}";
                throw new PackageException(txt);
            }

            foreach (var filepath in filepaths)
            {
                await ApplyHotfix(filepath);
            }

        }

        private async Task LogApplyHotfix(string filename)
        {
            var txt = $"{_updaterParams.ProductName}: Applying hotfix " + filename;
            var lookupEventType = _systemManager.FindEventType("Information");
            var lookupEvent = _systemManager.FindEvent("JobInProgress");
            await CreateLogRecord(txt, "Apply hotfix", null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        private async Task ApplyHotfix(string filepath)
        {


            var filename = Path.GetFileName(filepath);
            await LogApplyHotfix(filename);
            // Each package expands into a working folder named after the package file, under the
            // environment's working path. Expansion errors are rethrown as a PackageException
            // prefixed with the product name.
            var productFolder = Path.Combine(_organisation.WorkingPath, _sanitisedEnvironmentName, filename);
            try
            {
                await _helperManager.ExpandFile(filepath, productFolder);
            }
            catch (System.Exception err)
            {
                var txt = $"{_updaterParams.ProductName}: Package error: {err.Message}";
                throw new PackageException(txt);
            }


            var paths = _productPaths.AttributeValue.Split(';');

            // The expanded contents are copied to every target path, and the working folder is
            // then deleted recursively.
            foreach (var path in paths)
            {
                await _helperManager.RoboCopy(productFolder, path);
            }

            Directory.Delete(productFolder, true);
        }


        private async Task InstallApplication()
        {

          
            var txt = $"{_updaterParams.ProductName}: Install to be implemented";

            var lookupEventType = _systemManager.FindEventType("Warning");
            var lookupEvent = _systemManager.FindEvent("Started");
            await CreateLogRecord(txt, "Application install", null, null, LogLevel.Warning, lookupEvent, lookupEventType);
            throw new NotSupportedException(txt);
        }

        private async Task RollbackApplication()
        {

            // Restores from the newest backup folder that holds this product, copying each product
            // subfolder back to the matching target path. If no such folder is found, a
            // FileException goes to Update.
            var paths = _productPaths.AttributeValue.Split(';');

            var restoreFolder = FindBackupFolder();

            if (restoreFolder == null)
            {
                var txt =
                    $"{_updaterParams.ProductName}: Unable to locate backup folder";
                throw new FileException(txt);
            }


            for (var i = 0; i < paths.Length; i++)
            {
                var sourceFolder = GetRestorePath(paths, i, restoreFolder);
                await _helperManager.RoboCopy(sourceFolder, paths[i]);
            }
        }

        private string? FindBackupFolder()
        {
            var environmentBackupPath = Path.Combine(_organisation.BackupPath, _sanitisedEnvironmentName);
            if (!Directory.Exists(environmentBackupPath))
                return null;

            // Sorted by name descending. Because BackupApplication names these folders with a
            // yyyyMMddHHmm stamp, the latest backup comes first.
            var backupFolders = Directory.EnumerateDirectories(environmentBackupPath)
                .OrderByDescending(dirName => dirName);

            // Picks the first of those folders that has a subfolder whose full path contains the
            // product name. Returns null when none does, or when the environment backup folder
            // does not exist.
            return (from folder in backupFolders
                    let subFolders = Directory.EnumerateDirectories(folder).ToList()
                    let productBackupFolders = subFolders.Where(s => s.Contains(_updaterParams.ProductName))
                    where productBackupFolders.Any()
                    select folder).FirstOrDefault();
        }


        private  async  Task UpgradeApplication()
        {
           
            try
            {
                if (_updaterParams.ShouldSkipUpgrade) Environment.Exit(2); // app is up to date

                // Only the first matching file in enumeration order is used here, whereas the
                // hotfix path applies all of them.
                var filepath = Directory.EnumerateFiles(_updaterParams.PackageFileFolderPath, "*.*")
                    .FirstOrDefault(f => Path.GetFileName(f).Contains(_updaterParams.ProductName));

                if (filepath.IIsNullOrEmpty(true))
                {
                    var txt =
                        $"{_updaterParams.ProductName}: Unable to locate product package for {_updaterParams.ProductName} in folder {_updaterParams.PackageFileFolderPath}";
                    throw new FileException(txt);
                }

                var filename = Path.GetFileName(filepath);

                var productFolder = Path.Combine(_organisation.WorkingPath, _sanitisedEnvironmentName, filename ?? string.Empty);

                try
                {
                    await _helperManager.ExpandFile(filepath, productFolder);
                }
                catch (System.Exception err)
                {
                    var txt = $"{_updaterParams.ProductName}: Package error: {err.Message}";
                    throw new FileException(txt);
                }

                var paths = _productPaths.AttributeValue.Split(';');

                // The checksum is read and removed from the expanded package before copying, so it
                // is not among the copied files. It is written into each target once that target's
                // copy is done.
                var checksumContent = ReadAndDeleteChecksumFile(productFolder);

                // Only the presence of bindeploy\.newArgsFormat in the package decides the
                // argument-format flag passed to RunCSharpExecutable; its content is never read.
                var newArgsFilePath = Path.Combine(Path.Combine(productFolder, "bindeploy"), ".newArgsFormat");
                var supportArgsFormat = File.Exists(newArgsFilePath);

                foreach (var path in paths)
                {
                    
                    await _helperManager.RoboCopy(productFolder, path);

                    // The bindeploy check is made on each target after copying. Database patcher
                    // credentials are fetched again for each such target, and when no details come
                    // back the executable runs with null credentials.
                    var scriptPath = Path.Combine(path, "bindeploy");
                    if (Directory.Exists(scriptPath))
                    {
                        string? sqlUserName = null;
                        string? sqlUserPassword = null;

                        var dbPatcherDetails = await new ProductManager(_systemManager.APIManager).GetDBPatcherDetails(_organisation.GroupId, _organisation.Id, _environment.Id);
                        if (dbPatcherDetails != null)
                        {
                            sqlUserName = dbPatcherDetails.SQLUserName;
                            sqlUserPassword = dbPatcherDetails.SQLUserPassword;
                        }

                        await _helperManager.RunCSharpExecutable(path.Trim(), sqlUserName, sqlUserPassword, supportArgsFormat);

                        sqlUserName = null;
                        sqlUserPassword = null;


                    }

                    if (checksumContent != null)
                    {
                        var targetChecksumPath = Path.Combine(path, "checksum.sha256");
                        File.WriteAllText(targetChecksumPath, checksumContent);
                    }
                }

                Directory.Delete(productFolder, true);


            }
            catch (System.Exception err)
            {
                var message = $"{_updaterParams.ProductName}: Unable to upgrade";
                await HandleError(message, err);
                // As with backup, a failure exits with -1, so UpgradeCommand never reaches
                // UpdateProductRelease after a failed upgrade.
                Environment.Exit(-1);

            }


        }

        /// <summary>
        /// Returns the trimmed checksum text and deletes the file from the working folder, or
        /// returns null when the package has no checksum.sha256.
        /// </summary>
        private string? ReadAndDeleteChecksumFile(string productFolder)
        {
            var checksumPath = Path.Combine(productFolder, "checksum.sha256");
            if (!File.Exists(checksumPath))
                return null;

            var content = File.ReadAllText(checksumPath).Trim();
            File.Delete(checksumPath);
            return content;
        }


        /// <summary>
        /// Records the release ID from the parameters against the environment's product, found by
        /// the same case-insensitive name match as SetProductPaths. A missing product throws an
        /// ApplicationException.
        /// </summary>
        private async Task UpdateProductRelease()
        {
            var product = _environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower()
                .Equals(_updaterParams.ProductName.ToLower()));

            if (product != null)
            {
                var productUpdateRelease = new ProductUpdateReleaseModel(product.Id, _updaterParams.ReleaseId);

                var productManager = new ProductManager(_systemManager.APIManager);
                await productManager.EditProductRelease(productUpdateRelease);

            }
            else
            {
                var txt = $"{_updaterParams.ProductName}: Unable to find product in environment products";
                throw new ApplicationException(txt);
            }
        }

        private async Task CheckCommand()
        {

            await LogStart("Application check");
            await TestSystem();

        }

        private async Task BackupCommand()
        {

            await LogStart("Application backup");
            await BackupApplication();

        }

        private async Task HotfixCommand()
        {
            await LogStart("Application hotfix");

            // A null AutoCheck counts as false, so the system test runs only when it is explicitly
            // true.
            if (_environment.AutoCheck.GetValueOrDefault())
            {
                await TestSystem();
            }
            await HotfixApplication();

        }

        private async Task InstallCommand()
        {
            await LogStart("Application install");
            await InstallApplication();

        }

        private async Task RollbackCommand()
        {

            await LogStart("Application rollback");
            await RollbackApplication();

        }

        private async Task UpgradeCommand()
        {


            await LogStart("Application upgrade");
           
            await UpgradeApplication();
            await UpdateProductRelease();

        }
        /// <summary>
        /// Appends instead of replacing, unlike the other writes to LastErrorMessage; the next
        /// Update call clears it.
        /// </summary>
        public void SetLastError(string message)
        {
            LastErrorMessage += message;
        }

        /// <summary>
        /// Updates the deployment
        /// </summary>
        /// <param name="systemManager">system manager</param>
        /// <param name="updaterParams">updater config params</param>
        /// <returns>last error message</returns>
        public async Task<string> Update(SystemManager systemManager, UpdaterModel updaterParams)
        {

            // Must come first, because it clears LastErrorMessage and sets the fields that the
            // loaders, HelperManager and logging use.
            InitialiseSystem(systemManager, updaterParams);

            if (_systemManager.IsValidToken)
            {

                try
                {

                    await LoadLookups();

                    _environment = await _helperManager.GetEnvironment(updaterParams.EnvironmentId);
                    // The organisation and products both depend on the loaded environment, so
                    // these calls stay in this order, and SetProductPaths then needs the products.
                    _organisation = await _helperManager.GetOrganisation(_environment.Organisation.Id);
                    _environmentProducts = await _helperManager.GetEnvironmentProducts(_environment);

                    SetProductPaths();

                    // An environment with no products is treated like missing data and fails with
                    // "Invalid system parameters".
                    if (_environment != null && _organisation != null && _environmentProducts is { Count: > 0 })
                    {

                        _sanitisedEnvironmentName = _environment.Name.ISanitise();

                        // Command names match case-sensitively. Any other value sets "Invalid
                        // command" without throwing, and that still ends in LogFailed.
                        switch (updaterParams.Command)
                        {
                            case "check":
                                await CheckCommand();
                                break;
                            case "backup":
                                await BackupCommand();
                                break;
                            case "hotfix":
                                await HotfixCommand();
                                break;
                            case "install":
                                await InstallCommand();
                                break;
                            case "rollback":
                                await RollbackCommand();
                                break;
                            case "upgrade":
                                await UpgradeCommand();
                                break;
                            default:
                                LastErrorMessage = "Invalid command";
                                break;

                        }

                    }
                    else
                    {
                        throw new ApplicationException("Invalid system parameters");
                    }

                }
                catch (System.Exception err)
                {

                    // The command name becomes the source text of the logged error.
                    await HandleError(updaterParams.Command, err);
                }

            }
            else
            {
                LastErrorMessage = "Unable to log on or invalid token file";
            }

            // The outcome is logged only after the command has run, and a failure is logged only
            // when the token was valid.
            if (LastErrorMessage.IIsNullOrEmpty(true))
            {
                await LogSuccess();
            }
            else
            {
                if(_systemManager.IsValidToken)
                    await LogFailed();
            }

            return LastErrorMessage;

        }

        private void InitialiseSystem(SystemManager systemManager, UpdaterModel updaterParams)
        {

            LastErrorMessage = "";
            _systemManager = systemManager;
            _updaterParams = updaterParams;
            _helperManager = new HelperManager(_systemManager, _updaterParams);

        }

    }
}
