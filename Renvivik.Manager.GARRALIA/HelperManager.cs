/*
 * Prepares a product upgrade on the local machine and applies it. It checks that organisation and
 * product folders exist and can be written to, unpacks a .nupkg, .zip or installer .exe package
 * into a destination folder, copies files with ROBOCOPY, and runs deployment scripts or a
 * deployment executable. Environment, organisation and product records are fetched through the
 * APIManager held by the SystemManager. Most failure paths log through HandleError and then end
 * the whole process with exit code -1 instead of returning an error. The only state shared between
 * calls is the two read-only fields set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Renvivik.Exception.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class HelperManager
    {
        private readonly SystemManager _systemManager;
        /// <summary>
        /// Supplies ProductName, which is used in messages, in the test file name and in product
        /// matching, and EnvironmentId, which is stamped on every log record.
        /// </summary>
        private readonly UpdaterModel _updaterParams;

        /// <summary>
        /// Creates the folder only when it is missing. A folder that already exists is accepted
        /// here, and whether it can be written to is checked afterwards by TestFolder.
        /// </summary>
        private async Task TestAndCreateFolder(string folderType, string folderPath, string folderErrorCode)
        {
            if (!Directory.Exists(folderPath))
            {
                try
                {
                    Directory.CreateDirectory(folderPath);
                }
                catch (System.Exception ex)
                {
                    var message = _updaterParams.ProductName + ": " + folderErrorCode + ": Unable to create or locate " + folderType + " folder " + folderPath;
                    await HandleError(message, ex);
                    Environment.Exit(-1);
                }
            }
        }
        
        /// <summary>
        /// Clears the probe file. A missing file is not an error, so this step works both before
        /// the write test and after it.
        /// </summary>
        private async Task DeleteTestFileIfExists(string file, string folderType, string folderErrorCode)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file); 
                }
            }
            catch (System.Exception ex)
            {
                var message = _updaterParams.ProductName + ": " + folderType + " " + folderErrorCode + ": Unable to delete test file " + file;
                await HandleError(message, ex);
                Environment.Exit(-1);
            }
        }
        
        private async Task CreateTestFile(string file, string folderType, string folderErrorCode)
        {
            try
            {
                // Disposing the stream at once releases the handle, so the following
                // DeleteTestFileIfExists can remove the file without a sharing error.
                File.Create(file).Dispose();
            }
            catch (System.Exception ex)
            {
                var folderPath = Path.GetDirectoryName(file);
                var message = _updaterParams.ProductName + ": " + folderErrorCode + " Unable to write to " + folderType + " folder " + folderPath;
                await HandleError(message, ex);
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Proves the folder is usable by creating it if needed, then writing and removing
        /// "&lt;ProductName&gt;-test.txt". The first delete clears a probe left behind by an
        /// earlier run, so the create step does not hit an existing file. If any step fails, the
        /// process exits.
        /// </summary>
        private async Task TestFolder(string folderType, string folderPath, string folderErrorCode)
        {
            await TestAndCreateFolder(folderType, folderPath, folderErrorCode);
            var testFile = Path.Combine(folderPath, _updaterParams.ProductName + "-test.txt");
            await DeleteTestFileIfExists(testFile, folderType, folderErrorCode);
            await CreateTestFile(testFile, folderType, folderErrorCode);
            await DeleteTestFileIfExists(testFile, folderType, folderErrorCode);
        }
        
        /// <summary>
        /// Only the exception's Message is kept, serialised as {"Message": "..."} and passed as the
        /// old value of an Error-level record. The stack trace and inner exceptions are dropped.
        /// </summary>
        private async Task HandleError(string message, System.Exception err)
        {
            var errorMessage = JsonConvert.SerializeObject(new { err.Message });
            await CreateLogRecord(message, null, errorMessage, null, LogLevel.Error, null, null, false);
        }
        
        /// <summary>
        /// Fills in "Application updater" as the source when none is given and always attaches the
        /// updater's EnvironmentId before handing the record to SystemManager.
        /// </summary>
        private async Task CreateLogRecord(string message, string? source = null, object? oldValue = null, object? newValue = null,
            LogLevel level = LogLevel.Information, LookupEventModel? lookupEvent = null, LookupEventTypeModel? lookupEventType = null, 
            bool writeToDatabase = false)
        {
            await _systemManager.CreateLogRecord(source ?? "Application updater", message, oldValue, newValue, _updaterParams.EnvironmentId, level, lookupEvent,
                lookupEventType, writeToDatabase);
        }

        /// <summary>
        /// Wraps a value in double quotes for a Windows command line. A trailing backslash is
        /// doubled so it does not escape the closing quote: C:\dir\ becomes "C:\dir\\", while
        /// C:\dir becomes "C:\dir". A null value gives "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var text = value ?? string.Empty;
            return "\"" + (text.EndsWith("\\") ? text + "\\" : text) + "\"";
        }
        
        public async Task RoboCopy(string source, string destination)
        {
            using Process p = new Process();
            // /E copies subfolders, including empty ones. /R:0 disables retries on locked files.
            // /is and /it also copy files that ROBOCOPY would otherwise skip as identical or only
            // changed in attributes.
            p.StartInfo.Arguments = $"{QuoteArgument(source)} {QuoteArgument(destination)} /E /R:0 /is /it";
            p.StartInfo.FileName = "ROBOCOPY.EXE";
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            p.WaitForExit();
            // ROBOCOPY exit codes 0 to 7 describe successful outcomes, such as nothing copied,
            // files copied or extra files found. Codes of 8 and above mean that at least one copy
            // failed.
            if (p.ExitCode > 7)
            {
                var message = _updaterParams.ProductName + ": Unable to copy all files from " + source + " to " + destination;
                await HandleError(message, new FileException(message));
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Empties the destination by deleting and recreating it, then picks the unpacking method
        /// from the file extension.
        /// </summary>
        public async Task ExpandFile(string filePath, string destinationFolder)
        {
            try
            {
                if (Directory.Exists(destinationFolder))
                {
                    Directory.Delete(destinationFolder, true);
                }
                Directory.CreateDirectory(destinationFolder);
                var fileExtension = Path.GetExtension(filePath);
                // The extension is compared in lower case, so ".ZIP" and ".zip" take the same
                // branch. A file with no extension falls to the default branch.
                switch (fileExtension.ToLower())
                {
                    case ".nupkg":
                        ZipFile.ExtractToDirectory(filePath, destinationFolder);
                        break;
                    case ".zip":
                        await ExtractZip(filePath, destinationFolder);
                        break;
                    case ".exe":
                        await ExtractExe(filePath, destinationFolder);
                        break;
                    // This exception is caught by the catch block below, so an unsupported type is
                    // logged and ends the process like any other failure.
                    default:
                        throw new PackageException("Unsupported package type " + fileExtension);
                }
            }
            catch (System.Exception ex)
            {
                var message = _updaterParams.ProductName + ": Unable to upgrade";
                await HandleError(message, ex);
                Environment.Exit(-1);
            }
        }

        private async Task ExtractExe(string filePath, string destinationFolder)
        {
            try
            {
                // Runs the package as an installer, passing the destination as its target folder
                // with silent and all-users switches. It blocks until the installer exits, and the
                // installer's exit code is not read.
                var exeStartInfo = new ProcessStartInfo(filePath)
                {
                    WorkingDirectory = destinationFolder,
                    Arguments = "/DIR=\"" + destinationFolder + "\" /VERYSILENT /ALLUSERS",
                    UseShellExecute = true
                };
                var process = Process.Start(exeStartInfo);
                // Process.Start can return null when the shell does not start a new process. In
                // that case there is nothing to wait for.
                process?.WaitForExit();
            }
            catch (System.Exception ex)
            {
                var message = _updaterParams.ProductName + " upgrade: Unable to extract exe";
                await HandleError(message, ex);
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Unpacks into a sibling folder first: "C:\out" uses "C:\out-temp". The contents are then
        /// installed or copied into the real destination, and the temporary folder is removed
        /// afterwards.
        /// </summary>
        private async Task ExtractZip(string filePath, string destinationFolder)
        {
            try
            {
                var tempDestination = destinationFolder + "-temp";
                if (Directory.Exists(tempDestination))
                    Directory.Delete(tempDestination, true);
                Directory.CreateDirectory(tempDestination);
                
                using var zipFile = ZipFile.OpenRead(filePath);
                var entries = zipFile.Entries;

                // The trailing separator stops a neighbouring folder from passing the prefix test.
                // Without it, "C:\out-temp2\x" would start with "C:\out-temp".
                var tempRoot = Path.GetFullPath(tempDestination);
                if (!tempRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    tempRoot += Path.DirectorySeparatorChar;
                }

                foreach (var entry in entries)
                {
                    // GetFullPath resolves ".." segments in the entry name, so an entry such as
                    // "../x.txt" ends up outside tempRoot and is rejected below.
                    var entryPath = Path.GetFullPath(Path.Combine(tempDestination, entry.FullName));
                    if (!entryPath.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new PackageException("Package entry is outside the extraction folder: " + entry.FullName);
                    }
                    // Zip entries whose names end in "/" are folders. They are created but not
                    // extracted.
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(entryPath);
                    }
                    else
                    {
                        // Parent folders are created first because an entry can appear before any
                        // folder entry for its path. ExtractToFile does not overwrite, so a
                        // duplicate entry name throws and ends the process.
                        Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                        entry.ExtractToFile(entryPath);
                    }
                }
                
                // Only the top level of the unpacked folder is searched. If it contains an .exe,
                // the first one found is run as the installer and the other files are not copied.
                // Otherwise everything is copied with ROBOCOPY.
                var tempFile = Directory.EnumerateFiles(tempDestination, "*.exe").FirstOrDefault();
                if (tempFile != null)
                {
                    await ExtractExe(tempFile, destinationFolder);
                }
                else
                {
                    await RoboCopy(tempDestination, destinationFolder);
                }
                
                // This line is reached only on success, because each failure above exits the
                // process and leaves the temporary folder in place.
                Directory.Delete(tempDestination, true);
            }
            catch (System.Exception ex)
            {
                var message = _updaterParams.ProductName + " upgrade: Unable to extract zip file ";
                await HandleError(message, ex);
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Checks the backup folder and then the working folder. Each failure carries its own error
        /// code in the log message.
        /// </summary>
        public async Task TestOrganisation(OrganisationModel organisation)
        {
            await TestFolder("backup", organisation.BackupPath, "BackupFolderError");
            await TestFolder("working", organisation.WorkingPath, "WorkingPathError");
        }

        /// <summary>
        /// Unlike TestDefaultDirectoryPath, a product missing from the environment throws
        /// ProductException to the caller here instead of exiting. Folder failures still exit.
        /// </summary>
        public async Task TestEnvironmentProductsPaths(EnvironmentModel environment,
            List<ProductModel> environmentProducts)
        {
            // The product is matched on its lookup code, ignoring case, so a code of "Abc" matches
            // a ProductName of "abc". The first match wins.
            var product = environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower().Equals(_updaterParams.ProductName.ToLower()));
            
            if (product == null)
            {
                var txt = _updaterParams.ProductName + ": Product is not part of the environment " + environment.Name;
                throw new ProductException(txt);
            }
            
            var productAttributes = product.ProductAttributes;
            var pathsAttribute = productAttributes.FirstOrDefault(pa => pa.LookupAttribute.Code.Equals("Path"));
            
            if (pathsAttribute != null)
            {
                // The Path attribute can hold several folders separated by ';'. For example,
                // "C:\a;D:\b" tests C:\a and then D:\b.
                var productPaths = pathsAttribute.AttributeValue.Split(';');
                foreach (var productPath in productPaths)
                {
                    await TestFolder("product", productPath, "ProductPathError");
                }
            }
        }
        
        /// <summary>
        /// Exits the process if the product is missing or if its DefaultDirectoryPath is not one of
        /// its Path entries. The whole check is skipped when either attribute is absent or the
        /// default path is empty.
        /// </summary>
        public async Task TestDefaultDirectoryPath(List<ProductModel> environmentProducts, EnvironmentModel environment)
        {
            try
            {
                var product = environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower().Equals(_updaterParams.ProductName.ToLower()));
            
                if (product == null)
                {
                    var txt = _updaterParams.ProductName + ": Product is not part of the environment " + environment.Name;
                    throw new ProductException(txt);
                }
            
                var productAttributes = product.ProductAttributes;
                var pathsAttribute = productAttributes.FirstOrDefault(pa => pa.LookupAttribute.Code.Equals("Path"));
                var defaultDirectoryPathAttribute = productAttributes.FirstOrDefault(pa => pa.LookupAttribute.Code.Equals("DefaultDirectoryPath"));
                
                if (pathsAttribute != null && !string.IsNullOrEmpty(defaultDirectoryPathAttribute?.AttributeValue))
                {
                    // The comparison is exact and case-sensitive. With Path "C:\a;C:\b", a default
                    // of "C:\b" passes and "c:\b" fails.
                    if (!pathsAttribute.AttributeValue.Split(';').Contains(defaultDirectoryPathAttribute.AttributeValue))
                    {
                        var message = _updaterParams.ProductName + ": Product path is incorrect.";
                        throw new PathException(message);
                    }      
                }
            }
            catch (System.Exception ex)
            {
                await HandleError("Error in Default Directory Path check", ex);
                Environment.Exit(-1);
            }
        }
        
        /// <summary>
        /// Each of the three lookups creates a short-lived manager around the SystemManager's
        /// APIManager and returns whatever that manager returns.
        /// </summary>
        public async Task<EnvironmentModel?> GetEnvironment(string environmentId)
        {
            var environmentManager = new EnvironmentManager(_systemManager.APIManager);
            return await environmentManager.GetEnvironment(environmentId);
        }

        public async Task<OrganisationModel?> GetOrganisation(string organisationId)
        {
            var organisationManager = new OrganisationManager(_systemManager.APIManager);
            return await organisationManager.GetOrganisation(organisationId);
        }

        public async Task<List<ProductModel>> GetEnvironmentProducts(EnvironmentModel environment)
        {
            var productManager = new ProductManager(_systemManager.APIManager);
            return await productManager.GetProducts(environment.Group.Id, environment.Organisation.Id, environment.Id);
        }
        
        [Obsolete("This method is obsolete. Use RunCSharpExecutable instead.")]
        public async Task RunPowershellScripts(string scriptPath, string destination)
        {
            // Only .ps1 files directly inside scriptPath are run. Directory.GetFiles does not
            // guarantee any order, and the first failing script exits the process before the rest
            // can run.
            var ps1Files = Directory.GetFiles(scriptPath, "*.ps1");

            foreach (var ps1File in ps1Files)
            {
                try
                {
                    var startInfo = new ProcessStartInfo
                    {
                        FileName = "powershell.exe",
                        Arguments = $"-NoProfile -ExecutionPolicy Bypass -File \"{ps1File}\" -productPath {QuoteArgument(destination)}" +
                                    $" -productName \"{_updaterParams.ProductName}\" ",
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };

                    using var process = Process.Start(startInfo);
                    if (process == null)
                    {
                        // A script whose process could not be started is skipped silently, and the
                        // loop moves on to the next file.
                        continue;
                    }
                    
                    // Standard output is read as a separate task before waiting on standard error.
                    // This way neither pipe can fill up and block the script while the other is
                    // being drained.
                    var outputTask = process.StandardOutput.ReadToEndAsync();
                    var error = await process.StandardError.ReadToEndAsync();
                    var output = await outputTask;
                    process.WaitForExit();

                    // A script counts as failed if it exits with a non-zero code or writes
                    // anything to standard error that StringX.IIsNullOrEmpty does not treat as
                    // empty.
                    if (process.ExitCode != 0 || !StringX.IIsNullOrEmpty(error, true))
                    {
                        throw new System.Exception($"Error executing {ps1File}: {error}");
                    }

                    // On success, the script's standard output is logged as the old value of the
                    // record.
                    await CreateLogRecord($"PowerShell script {ps1File} executed successfully.", "HelperManager",  output ?? "no more info available");
                }
                catch (System.Exception ex)
                {
                    var message = _updaterParams.ProductName + ": Error running PowerShell script " + ps1File;
                    await HandleError(message, ex);
                    Environment.Exit(-1);
                }
            }
        }
        
        private readonly string _cSharpScriptExeFileName = "Renvivik.SynProductsDeploymentScripts.exe";

        /// <summary>
        /// Runs the deployment executable from the "bindeploy" subfolder of destination. If it
        /// cannot start, exits non-zero or writes any standard error text, the failure is logged
        /// and the process exits.
        /// </summary>
        public async Task RunCSharpExecutable(string destination, string sqlUserName, string sqlUserPassword, bool supportArgsFormat)
        {
            var exePath = Path.Combine(destination, "bindeploy", _cSharpScriptExeFileName);
            try
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = exePath,
                    Arguments = supportArgsFormat ? $"--productName \"{_updaterParams.ProductName}\" --productPath {QuoteArgument(destination)} "
                                                    + $"--sqlUserName \"{sqlUserName}\" --sqlUserPassword \"{sqlUserPassword}\" "
                        : $"{QuoteArgument(destination)} \"{_updaterParams.ProductName}\"",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using var process = Process.Start(startInfo);
                if (process == null)
                {
                    throw new System.Exception($"Failed to start process for {exePath}");
                }
                    
                var outputTask = process.StandardOutput.ReadToEndAsync();
                var error = await process.StandardError.ReadToEndAsync();
                var output = await outputTask;
                process.WaitForExit();

                // string.IsNullOrEmpty counts whitespace-only standard error output as failure
                // too.
                if (process.ExitCode != 0 || !string.IsNullOrEmpty(error))
                {
                    throw new System.Exception($"Error executing {exePath}: {error}");
                }

                await CreateLogRecord($"Executable {exePath} ran successfully.", "HelperManager",  output ?? "no more info available");
            }
            catch (System.Exception ex)
            {
                var message = _updaterParams.ProductName + ": Error running executable " + exePath;
                await HandleError(message, ex);
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Both dependencies are stored as they are and are used by every method that logs or calls
        /// the API.
        /// </summary>
        public HelperManager(SystemManager systemManager, UpdaterModel updaterParams)
        {
            _systemManager = systemManager;
            _updaterParams = updaterParams;
        }
    }
}
