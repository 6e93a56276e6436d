/*
 * Runs one database maintenance command for an environment: check, backup, hotfix, install,
 * rollback or upgrade. Update resets the run state and loads event lookups. It then fetches the
 * environment, organisation and products through HelperManager, reads the server name and database
 * list from the patcher product's attributes, and dispatches on the command string. The commands
 * share those fields, so they must be filled before any command runs. Hotfix and upgrade expand a
 * package per database into a working folder and run an external patcher executable, at most five
 * at a time, while a timer prints the tail of the newest patch log. Errors collect in
 * LastErrorMessage, which Update returns; an empty value means success.
 */
using Newtonsoft.Json;
using Renvivik.Exception.GARRALIA;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Updater.Database.GARRALIA.Interface;
using Renvivik.Utilities.GARRALIA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Renvivik.Updater.Database.GARRALIA
{
    /// <summary>
    /// Holds per-run state in instance fields. InitialiseSystem resets only the error message and
    /// the managers, so the server, database list and folder fields keep their earlier values on a
    /// reused instance until something overwrites them.
    /// </summary>
    public class DatabaseUpdaterManager : IDatabaseUpdateManager
    {
        private SystemManager _systemManager;
        private UpdaterModel _updaterParams;
        private HelperManager _helperManager;
        private OrganisationModel _organisation;
        private EnvironmentModel _environment;
        /// <summary>
        /// Products registered for the environment, searched by lookup code both to find the server
        /// settings and to record the new release.
        /// </summary>
        private List<ProductModel> _environmentProducts;
        private string _sanitisedEnvironmentName = null;
        private string _databaseServer = null;
        /// <summary>
        /// Semicolon-separated database names, split by every command; for example "Db1;Db2" gives
        /// two databases, and a trailing semicolon gives an extra empty name that is processed like
        /// the others.
        /// </summary>
        private string _renvivikDatabases = null;
        /// <summary>
        /// Written when a tail timer starts and read on every tick by PatcherLogTimer_Elapsed, so
        /// ticks follow whichever folder was set last.
        /// </summary>
        private string _patcherFolder = null;
        /// <summary>
        /// Milliseconds between log-tail prints, so 5 seconds.
        /// </summary>
        private const double TIMER_INTERVAL = 5000;

        /// <summary>
        /// Empty means success. HandleError overwrites it with the latest error, SetLastError
        /// appends to it, and Update returns it to the caller.
        /// </summary>
        public string LastErrorMessage { get; private set; } = "";
        /// <summary>
        /// Caps concurrent patcher runs: the semaphore size in UpgradeDatabases and the parallelism
        /// limit in HotfixDatabases.
        /// </summary>
        private const int MAX_ALLOWED_CONCURRENT_TASKS = 5;

     
        #region "Private methods"

        // Get server and database settings from dbPatcher product in environment.

        private void SetDatabaseParameters()
        {
            // Only a run whose product name equals "DBPatcher", ignoring case, reads settings; any
            // other product leaves the server and database fields as they were.
            if (_updaterParams.ProductName.Equals("DBPatcher", StringComparison.CurrentCultureIgnoreCase))
            {
                // Both sides are lower-cased, so the lookup code matches regardless of case.
                var dbPatcherProduct = _environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower().Equals(_updaterParams.ProductName.ToLower()));

                if (dbPatcherProduct != null)
                {
                    var productAttributes = dbPatcherProduct.ProductAttributes;
                    // Attribute codes are compared exactly, so the case must match.
                    var serverAttr = productAttributes.FirstOrDefault(pa => pa.LookupAttribute.Code.Equals("DatabaseServer"));
                    var databasesAttr = productAttributes.FirstOrDefault(pa => pa.LookupAttribute.Code.Equals("DatabaseName"));

                    // Both attributes are required; if either is missing, neither field is set and
                    // later commands see the previous values.
                    if (serverAttr != null && databasesAttr != null)
                    {
                        _databaseServer = serverAttr.AttributeValue;
                        _renvivikDatabases = databasesAttr.AttributeValue;
                    }
                }
            }
        }

        /// <summary>
        /// Events load before event types, and a failure in either skips the rest. The error goes
        /// to HandleError, which sets LastErrorMessage, and Update carries on, so the run ends as
        /// failed.
        /// </summary>
        private async Task LoadLookups()
        {
            try
            {
                await LoadLookupEvents();
                await LoadLookupEventTypes();
            }
            catch (System.Exception ex)
            {
                await HandleError("LoadLookups", ex);
            }
        }

        private async Task LoadLookupEventTypes()
        {
            // Builds a fresh lookup manager on the shared API manager for each load.
            LookupEventTypeManager lookupEventTypeManager = new LookupEventTypeManager(_systemManager.APIManager);
            List<LookupEventTypeModel> lookupEventTypes = await lookupEventTypeManager.GetLookupEventTypes();

            await CreateLogRecord($"Loaded {lookupEventTypes.Count} event type lookups", null, null, null, LogLevel.Information);

            // Stored on the system manager, where FindEventType reads them when the log helpers
            // tag records.
            _systemManager.SetLookupEventTypes(lookupEventTypes);
        }

        private async Task LoadLookupEvents()
        {
            LookupEventManager lookupEventManager = new LookupEventManager(_systemManager.APIManager);
            List<LookupEventModel> lookupEvents = await lookupEventManager.GetLookupEvents();

            await CreateLogRecord($"Loaded {lookupEvents.Count} event lookups", null, null, null, LogLevel.Information);

            _systemManager.SetLookupEvents(lookupEvents);
        }

        // Check that current user has DB admin permissions

        private async Task CheckCurrentUserDBPerm()
        {
            // Declared outside the try so the finally block can reach it, and null-checked there
            // because the try can fail before it is assigned.
            DatabaseConnectionManager dbConn = null;

            try
            {
                StringBuilder query = new StringBuilder();
                // The batch returns 'true' when the current login is a direct member of sysadmin,
                // or otherwise when it belongs to any enabled Windows group that holds sysadmin;
                // in all other cases it returns 'false'.
                query.AppendLine("DECLARE @found INT = 0;");
                query.AppendLine("DECLARE @username VARCHAR(50);");
                query.AppendLine("SELECT @username = SUSER_NAME();");
                query.AppendLine("");
                query.AppendLine("PRINT @username");
                query.AppendLine("");
                query.AppendLine("IF(SELECT");
                query.AppendLine("     COUNT(sp.name)");
                query.AppendLine("   FROM sys.server_role_members sr");
                query.AppendLine("   INNER JOIN sys.server_principals ssp ON sr.role_principal_id = ssp.principal_id");
                query.AppendLine("   INNER JOIN sys.server_principals sp ON sr.member_principal_id = sp.principal_id");
                query.AppendLine("   WHERE ssp.name = 'sysadmin'");
                query.AppendLine("     AND sp.name = @username) > 0");
                query.AppendLine("");
                query.AppendLine("  BEGIN");
                query.AppendLine("    SET @found = 1;");
                query.AppendLine("  END");
                query.AppendLine("ELSE");
                query.AppendLine("  BEGIN");
                query.AppendLine("    DECLARE @name VARCHAR(50);");
                query.AppendLine("    DECLARE db_cursor CURSOR FOR");
                query.AppendLine("    SELECT");
                query.AppendLine("      name");
                query.AppendLine("    FROM");
                query.AppendLine("      master.sys.server_principals");
                query.AppendLine("    WHERE");
                query.AppendLine("      IS_SRVROLEMEMBER('sysadmin', name) = 1");
                query.AppendLine("      AND is_disabled = 0");
                query.AppendLine("      AND type_desc = 'WINDOWS_GROUP';");
                // The cursor walks the qualifying groups and stops at the first one where
                // IS_MEMBER reports membership.
                query.AppendLine("  OPEN db_cursor");
                query.AppendLine("    FETCH NEXT FROM db_cursor INTO @name;");
                query.AppendLine("    WHILE @@FETCH_STATUS = 0");
                query.AppendLine("      BEGIN");
                query.AppendLine("        IF(SELECT IS_MEMBER(@name)) = 1");
                query.AppendLine("          BEGIN");
                query.AppendLine("            SET @found = 1;");
                query.AppendLine("            BREAK;");
                query.AppendLine("          END");
                query.AppendLine("       FETCH NEXT FROM db_cursor INTO @name;");
                query.AppendLine("      END");
                query.AppendLine("  CLOSE db_cursor;");
                query.AppendLine("  DEALLOCATE db_cursor;");
                query.AppendLine("END");
                // Produces a single 'true' or 'false' string, which ExecuteScalarAsync returns as
                // the first column of the first row.
                query.AppendLine("SELECT");
                query.AppendLine("  CASE");
                query.AppendLine("    WHEN @found >= 1 THEN 'true'");
                query.AppendLine("    ELSE 'false'");
                query.AppendLine("  END AS 'Result'");

                // Get Db Patcher Details

                DBPatcherDetails productDetails = await GetDbPatcherDetails();

                // Get connection manager.

                dbConn = new DatabaseConnectionManager(_databaseServer, productDetails.SQLUserName, productDetails.SQLUserPassword, _environment.Db2CloudFlag);

                using (dbConn.Connection)
                {
                    // Allows 100 seconds for the batch.
                    SqlCommand command = new SqlCommand(query.ToString(), dbConn.Connection)
                    {
                        CommandTimeout = 100
                    };

                    await dbConn.Connection.OpenAsync();

                    var result = await command.ExecuteScalarAsync();
                    // A null or unparseable result leaves res false, which is treated as lacking
                    // the role.
                    _ = Boolean.TryParse(result?.ToString(), out var res);

                    if (!res)
                    {
                        // Thrown inside the try, so it is caught by the block below, logged and
                        // ends the process.
                        throw new System.Exception("The current logged in user does not have sysadmin db role.");
                    }
                }
            }
            catch (System.Exception ex)
            {
                string txt = _updaterParams.ProductName + ": user db permission check failed.";
                var errorMessage = JsonConvert.SerializeObject(new { Error = ex.Message });
                await CreateLogRecord(txt, null, errorMessage, null, LogLevel.Error);
                // Ends the whole process with exit code -1, so Update never returns and no final
                // success or failure record is written.
                Environment.Exit(-1);
            }
            finally
            {
                // Closes only a connection that is still open.
                if (dbConn != null && dbConn.Connection.State.Equals(ConnectionState.Open))
                {
                    dbConn.Connection.Close();
                }
            }
        }

        // Test databases to see if can connect. This does not check that the databases hold the product's data.
        // Takes the databases listed in the products registered for the environment.

        private async Task TestDatabase()
        {
            // Each listed database is tested in order; the first failure stops the loop by ending
            // the process.
            var renvivikDatabaseToCheck = _renvivikDatabases.Split(';');

            foreach (var database in renvivikDatabaseToCheck)
            {
                // Get Db Patcher Details

                DBPatcherDetails productDetails = await GetDbPatcherDetails();

                // A separate connection per database, built with patcher credentials that are
                // fetched again on every iteration.
                DatabaseConnectionManager dbConn = new DatabaseConnectionManager(_databaseServer, database, productDetails.SQLUserName, productDetails.SQLUserPassword, _environment.Db2CloudFlag);

                try
                {
                    await LogDatabaseCheckStart("Test databases", database);
                    // Only opening the connection is tested; no query runs against the database.
                    dbConn.Connection.Open();
                    await LogDatabaseCheckFinish("Test databases", database);
                }

                catch (System.Exception ex)
                {
                    string txt = _updaterParams.ProductName + ": Database connection failed.";
                    var errorMessage = JsonConvert.SerializeObject(new { Error = ex.Message });
                    await CreateLogRecord(txt, null, errorMessage, null, LogLevel.Error);
                    // Exits with -1, leaving any later databases in the list untested.
                    Environment.Exit(-1);
                }
                finally
                {
                    // Closes the connection after every database, whether the test passed or
                    // failed.
                    if (dbConn.Connection.State.Equals(ConnectionState.Open))
                    {
                        dbConn.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the organisation first, then database reachability, then the sysadmin
        /// check. Any failing database test or permission check ends the process rather than
        /// throwing.
        /// </summary>
        private async Task TestSystem()
        {
            // Check organisation connection (either local (default connections) or remote machine (Organisation model))

            await _helperManager.TestOrganisation(_organisation);

            // Check database is accesable

            await TestDatabase();

            // Check user is a sysadmin for db - only for non-db2 clouds

            if (!_environment.Db2CloudFlag)
            {
                // Skipped when Db2CloudFlag is set.
                await CheckCurrentUserDBPerm();
            }
        }

        /// <summary>
        /// Builds text such as "&lt;product&gt;: environment &lt;name&gt; upgrade started", where
        /// finish switches both the wording and the event from Started to JobSuccess.
        /// </summary>
        private async Task LogStartFinish(string source, bool finish = false)
        {
            string status = finish ? "finished" : "started";
            string txt = _updaterParams.ProductName + ": environment " + _environment.Name + " " + _updaterParams.Command + " " + status;

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Information");
            // Lookup codes are looked up by name in the lists loaded by LoadLookups.
            LookupEventModel lookupEvent = _systemManager.FindEvent(finish ? "JobSuccess" : "Started");

            await CreateLogRecord(txt, source, null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        private async Task LogDatabaseCheckStart(string source, string database)
        {
            // Same pattern as LogStartFinish, with the database name inserted before the status
            // word.
            string txt = _updaterParams.ProductName + ": environment " + _environment.Name + " " + _updaterParams.Command + " " + database + " started";

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Information");
            LookupEventModel lookupEvent = _systemManager.FindEvent("Started");

            await CreateLogRecord(txt, source, null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        private async Task LogDatabaseCheckFinish(string source, string database)
        {
            string txt = _updaterParams.ProductName + ": environment " + _environment.Name + " " + _updaterParams.Command + " " + database + " finished";

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Information");
            LookupEventModel lookupEvent = _systemManager.FindEvent("JobSuccess");

            await CreateLogRecord(txt, source, null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        private async Task LogFailed()
        {
            // The null-conditional allows this to run when loading the environment failed, unlike
            // the other log helpers, which dereference _environment directly.
            string txt = _updaterParams.ProductName + ": environment " + _environment?.Name + " " + _updaterParams.Command + " failed";

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Error");
            LookupEventModel lookupEvent = _systemManager.FindEvent("JobError");

            // Always tagged with the "Update" source, Error level and JobError event.
            await CreateLogRecord(txt, "Update", null, null, LogLevel.Error, lookupEvent, lookupEventType);
        }

        private async Task LogSuccess()
        {
            // Called by Update only when LastErrorMessage ends the run empty.
            string txt = _updaterParams.ProductName + ": environment " + _environment.Name + " " + _updaterParams.Command + " successfully completed";

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Information");
            LookupEventModel lookupEvent = _systemManager.FindEvent("JobSuccess");

            await CreateLogRecord(txt, "Update", null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        /// <summary>
        /// Last error wins: every call replaces LastErrorMessage. This is the only path here that
        /// passes writeToDatabase as true.
        /// </summary>
        private async Task HandleError(string source, System.Exception err)
        {
            LastErrorMessage = err.Message;
            // Wraps the message as JSON, for example {"Error":"..."}, and passes it as the old
            // value of the log record.
            var errorMessage = JsonConvert.SerializeObject(new { Error = err.Message });

            await CreateLogRecord("Error in " + source + ": " + err.Message, null, errorMessage, null, LogLevel.Error, null, null, true);
        }

        // May not have _environment created on calling... hence need to load this (unlike other types of updaters)

        private async Task CreateLogRecord(string message, string source = null, object oldValue = null, object newValue = null, LogLevel level = LogLevel.Information, LookupEventModel lookupEvent = null, LookupEventTypeModel lookupEventType = null, bool writeToDatabase = false)
        {
            // A null source falls back to "Database updater".
            await _systemManager.CreateLogRecord(source ?? "Database updater", message, oldValue, newValue, _updaterParams.EnvironmentId, level, lookupEvent, lookupEventType, writeToDatabase);
        }

        /// <summary>
        /// Builds the failure text from the newest patch log when one exists, logs it as a
        /// DBPatcherError event and returns it for the caller to throw.
        /// </summary>
        private async Task<string> GetPatchLogError(string patcherFolder, string patcherExe, string patcherArguments)
        {
            string patcherLogFolder = Path.Combine(patcherFolder, "PatchLog");
            string txt;

            // What are the most recent logs?

            if (Directory.Exists(patcherLogFolder))
            {
                // Picks the last folder in ordinal name order, so the newest folder is found only
                // if folder names sort by time. If PatchLog exists but has no subfolders, Last
                // throws.
                string logFolder = Directory.EnumerateDirectories(patcherLogFolder).OrderBy(folder => folder).Last();
                string patchLogfile = Path.Combine(logFolder, "DatabasePatcher.log");

                // Get log data, read all the output from the log file.

                string patchLogData;

                // Reads the whole log as ASCII; bytes above 127 become replacement characters.
                using (StreamReader patcherLogStream = new StreamReader(patchLogfile, Encoding.ASCII))
                {
                    string data = await patcherLogStream.ReadToEndAsync();
                    patcherLogStream.Close();
                    // Strips NUL characters so the text can be logged as a plain string.
                    patchLogData = data.Replace("\0", "");
                }

                txt = _updaterParams.ProductName + ": Patcher failure: " + patchLogData;
            }
            else
            {
                // Without a log folder, the command line goes into the message instead;
                // RunDBPatcher passes the copy with the password masked.
                txt = _updaterParams.ProductName + ": Patcher failure: " + patcherExe + " " + patcherArguments;
            }

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Error");
            LookupEventModel lookupEvent = _systemManager.FindEvent("DBPatcherError");

            await CreateLogRecord(txt, "Database patcher", null, null, LogLevel.Error, lookupEvent, lookupEventType);

            return txt;
        }

        /// <summary>
        /// The timer fires on a thread-pool thread every TIMER_INTERVAL until RunDBPatcher stops
        /// and disposes it in its finally block.
        /// </summary>
        private System.Timers.Timer SetupPatcherLogTailTimer(string patcherFolder)
        {
            _patcherFolder = patcherFolder;
            System.Timers.Timer patchLogTailTimer = new System.Timers.Timer(TIMER_INTERVAL);
            patchLogTailTimer.Elapsed += PatcherLogTimer_Elapsed;

            patchLogTailTimer.Start();
            return patchLogTailTimer;
        }

        /// <summary>
        /// Prints up to the last 1024 bytes of the file to the console.
        /// </summary>
        private static void ReadTail(string filename)
        {
            // FileShare.ReadWrite lets the file be read while the patcher still has it open for
            // writing.
            using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Seeks back by the smaller of 1024 and the file length; a 300-byte file seeks
                // back 300 to the start.
                fs.Seek(-Math.Min(1024, fs.Length), SeekOrigin.End);

                byte[] buff = new byte[1024];
                // A file shorter than 1024 bytes leaves the end of the buffer zeroed; the Replace
                // below removes those NUL characters.
                fs.Read(buff, 0, 1024);
                string s = Encoding.Default.GetString(buff);
                s = s.Replace("\0", "");
                Console.WriteLine(s);
            }
        }

        /// <summary>
        /// Tick handler that prints the tail of the newest DatabasePatcher.log; it writes nothing
        /// to the log records.
        /// </summary>
        private void PatcherLogTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Find the logs - one folder with latest patch report

            string patcherLog = Path.Combine(_patcherFolder, "PatchLog");

            // The patcher may not have created its log folder yet, so the tick is skipped quietly.
            if (!Directory.Exists(patcherLog))
            {
                return;
            }

            // Newest folder by ordinal name order, the same rule GetPatchLogError uses.
            string latestPatchLogFolder = Directory.EnumerateDirectories(patcherLog).OrderBy(folder => folder).Last();

            // Get log data.

            string patchLogfile = Path.Combine(latestPatchLogFolder, "DatabasePatcher.log");

            // Output to console - tail - do not log to events/logrecords

            ReadTail(patchLogfile);
        }

        /// <summary>
        /// Runs the patcher executable for one database and waits for it. Any failure, including a
        /// non-zero exit code, is rethrown as a DatabaseException naming the environment and
        /// database.
        /// </summary>
        private async Task RunDBPatcher(string patcherFolder, string databaseName)
        {
            System.Timers.Timer patchLogTailTimer = null;
            try
            {
                // Started before the process so the log tail is printed while the patcher runs.
                patchLogTailTimer = SetupPatcherLogTailTimer(patcherFolder);

                // Build up command to execute patcher

                string patcherExe = Path.Combine(patcherFolder, "Renvivik.Application.DatabasePatcherConsoleApplication.exe");

                // Determine authentication method based on environment
                var productDetails = await GetDbPatcherDetails();
                string patcherArguments;
                string loggedArguments;

                // SQL authentication is used only when the environment is a DB2 cloud and patcher
                // details were returned; every other case uses Windows authentication.
                if (_environment.Db2CloudFlag && productDetails != null)
                {
                    // Cloud SQL Authentication for DB2 clouds
                    if (string.IsNullOrEmpty(productDetails.SQLUserName) || string.IsNullOrEmpty(productDetails.SQLUserPassword))
                    {
                        // Missing credentials are logged, then the exception is rewrapped by the
                        // catch below with the environment and database prefix.
                        string errorMsg = $"{_environment.Name}: {databaseName} Db2CloudFlag is enabled but SQL authentication credentials are not configured in GARRALIA Management Portal for DBPatcher.";
                        await CreateLogRecord(errorMsg, null, null, null, LogLevel.Error);
                        throw new DatabaseException(errorMsg);
                    }

                    await CreateLogRecord($"{_environment.Name}: {databaseName} Using SQL authentication for database patching", null, null, null, LogLevel.Information);
                    patcherArguments = $"/SERVERNAME={_databaseServer} /DBNAMES={databaseName} /LOGINUSERNAME={productDetails.SQLUserName} /LOGINPASSWORD={productDetails.SQLUserPassword} /FASTPATCHING=0 /SUPPORTDB2CLOUD=1 /BACKUP=N";
                    // Same arguments with the password masked; only this copy reaches the failure
                    // text.
                    loggedArguments = $"/SERVERNAME={_databaseServer} /DBNAMES={databaseName} /LOGINUSERNAME={productDetails.SQLUserName} /LOGINPASSWORD=******** /FASTPATCHING=0 /SUPPORTDB2CLOUD=1 /BACKUP=N";
                }
                else
                {
                    // Windows Integrated Authentication for on-premise environments
                    await CreateLogRecord($"{_environment.Name}: {databaseName} Using Windows authentication for database patching", null, null, null, LogLevel.Information);
                    // With trusted authentication there is no secret, so the logged arguments are
                    // identical.
                    patcherArguments = $"/SERVERNAME={_databaseServer} /DBNAMES={databaseName} /LOGINTRUSTEDAUTH=Y /FASTPATCHING=0 /SUPPORTDB2CLOUD=0 /BACKUP=N";
                    loggedArguments = patcherArguments;
                }

                using Process patcherProcess = new Process();

                patcherProcess.StartInfo.FileName = patcherExe;
                patcherProcess.StartInfo.Arguments = patcherArguments;
                patcherProcess.StartInfo.WorkingDirectory = patcherFolder;
                // Debug mode shows the patcher window; otherwise it is hidden.
                patcherProcess.StartInfo.WindowStyle = _systemManager.ConfigFileManager.Debug ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;

                patcherProcess.Start();
                // Blocks the calling thread until the patcher exits; no timeout is set.
                patcherProcess.WaitForExit();

                // A non-zero exit code means failure; the message is taken from the newest patch
                // log.
                if (patcherProcess.ExitCode != 0)
                {
                    string patcherLog = await GetPatchLogError(patcherFolder, patcherExe, loggedArguments);
                    throw new DatabaseException(patcherLog);
                }
                else
                {
                    string txt = _environment.Name + ": " + databaseName + " patching completed successfully";
                    await CreateLogRecord(txt, null, null, null, LogLevel.Information);
                }
            }

            catch (System.Exception ex)
            {
                // Every failure inside the try is wrapped here, with the original exception kept
                // as the inner exception.
                string txt = _environment.Name + ": " + databaseName + " patching failed, error: " + ex.Message;
                throw new DatabaseException(txt, ex);
            }
            finally
            {
                // Stop and dispose of timer.

                if (patchLogTailTimer != null)
                {
                    // Stopped even on failure so it does not keep printing after the patch ends.
                    patchLogTailTimer.Stop();
                    patchLogTailTimer.Dispose();
                }
            }
        }

        // Only supports current databases on server - with no pagination.

        private async Task BackupDatabase()
        {
            // Build connection to master database

            DatabaseConnectionManager dbConn = new DatabaseConnectionManager(_databaseServer, null, null);

            try
            {
                // One connection is opened and reused for every database in the list.
                dbConn.Connection.Open();

                // One minute-resolution stamp names the shared folder for the whole run, while
                // each file gets its own stamp to the second.
                string folderNow = DateTime.Now.ToString("yyyyMMddHHmm").ToLower();

                foreach (var database in _renvivikDatabases.Split(';'))
                {
                    string now = DateTime.Now.ToString("yyyyMMddHHmmss").ToLower();
                    string fileName = database + "_backup_" + now + ".bak";

                    // Build up backup path - save in environment folder i.e./Live/Db1

                    string backupFolder = Path.Combine(_organisation.BackupPath, _sanitisedEnvironmentName, folderNow, _updaterParams.ProductName);
                    // The path follows BackupPath/<environment>/<minute
                    // stamp>/<product>/<db>_backup_<seconds stamp>.bak, the layout FindRestoreFile
                    // searches.
                    string filePath = Path.Combine(backupFolder, fileName);

                    // The folder is created on first use so the server can write the file there.
                    if (!Directory.Exists(backupFolder))
                    {
                        Directory.CreateDirectory(backupFolder);
                    }

                    StringBuilder query = new StringBuilder();

                    query.AppendLine("BACKUP DATABASE @database");
                    query.AppendLine(" TO DISK = @filePath");
                    // INIT overwrites an existing file, COPY_ONLY leaves the server's backup
                    // sequence unchanged, CHECKSUM with STOP_ON_ERROR aborts on a bad page, and
                    // STATS reports progress.
                    query.AppendLine(" WITH INIT, COPY_ONLY, CHECKSUM, STOP_ON_ERROR, STATS");

                    SqlCommand command = new SqlCommand(query.ToString(), dbConn.Connection)
                    {
                        // 30 mins = 1800

                        CommandTimeout = 1800
                    };

                    command.Parameters.AddWithValue("@database", database);
                    command.Parameters.AddWithValue("@filePath", filePath);

                    // Runs synchronously, one database after another.
                    command.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                string message = _updaterParams.ProductName + ": Unable to backup";
                // HandleError records the failure before the process ends; backups already written
                // stay on disk.
                await HandleError(message, ex);
                Environment.Exit(-1);
            }
            finally
            {
                if (dbConn.Connection.State.Equals(ConnectionState.Open))
                {
                    dbConn.Connection.Close();
                }
            }
        }

        private async Task LogApplyHotfix(string filename)
        {
            string txt = _updaterParams.ProductName + ": Applying hotfix " + filename;

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Information");
            LookupEventModel lookupEvent = _systemManager.FindEvent("JobInProgress");

            await CreateLogRecord(txt, "Hotfix database", null, null, LogLevel.Information, lookupEvent, lookupEventType);
        }

        private async Task<string> HotfixDatabases()
        {
            // Every file whose name contains the product name, case-sensitive, is applied as a
            // separate hotfix.
            List<string> filepaths = Directory.EnumerateFiles(_updaterParams.PackageFileFolderPath, "*.*").Where(f => Path.GetFileName(f).Contains(_updaterParams.ProductName)).ToList();

            if (filepaths.Count == 0)
            {
                // Unable to find file for product.

                string txt = _updaterParams.ProductName + ": Unable to locate product hotfix for " + _updaterParams.ProductName + " in folder " + _updaterParams.PackageFileFolderPath;
                throw new FileException(txt);
            }

            // Actions for one hotfix file at a time; the list is cleared after each file runs.
            List<Action> patcherActions = new List<Action>();
            var databases = _renvivikDatabases.Split(';');
            ParallelOptions options = new ParallelOptions
            {
                MaxDegreeOfParallelism = MAX_ALLOWED_CONCURRENT_TASKS
            };

            foreach (string filepath in filepaths)
            {
                string filename = Path.GetFileName(filepath);

                await LogApplyHotfix(filename);

                // Packages are expanded one database at a time, and patching starts only after all
                // of them are expanded.
                foreach (var database in databases)
                {
                    // Unpackage files

                    string productFolder = Path.Combine(_organisation.WorkingPath, _sanitisedEnvironmentName, database, filename);

                    try
                    {
                        await _helperManager.ExpandFile(filepath, productFolder);
                    }
                    catch (System.Exception ex)
                    {
                        // Could not expand file.

                        string txt = _updaterParams.ProductName + ": Package error: " + ex.Message;
                        // A single expand failure aborts the whole hotfix, including the remaining
                        // files.
                        throw new FileException(txt);
                    }

                    // Captures this iteration's folder and database, and Wait blocks a pool thread
                    // until PatchAndCleanup finishes.
                    patcherActions.Add(() => PatchAndCleanup(productFolder, database).Wait());
                }

                // Returns only when every database has been patched for this file, so the next
                // file never overlaps. The bool results are not read here; failures show only
                // through HandleError.
                Parallel.Invoke(options, patcherActions.ToArray());
                patcherActions.Clear();
            }

            // Always returns an empty string.
            return "";
        }

        /// <summary>
        /// Logs a warning and always throws, so an install run ends as failed through Update's
        /// catch.
        /// </summary>
        private async Task InstallDatabase()
        {
            string message = _updaterParams.ProductName + ": Install to be implemented";

            // Retrieve event and event type from lookups.

            LookupEventTypeModel lookupEventType = _systemManager.FindEventType("Warning");
            LookupEventModel lookupEvent = _systemManager.FindEvent("Started");

            await CreateLogRecord(message, "Database install", null, null, LogLevel.Warning, lookupEvent, lookupEventType);

            throw new NotImplementedException(message);
        }

        /// <summary>
        /// Synchronous, so RollbackCommand calls it without awaiting.
        /// </summary>
        private void RollbackDatabase()
        {
            // Determine latest backup file for each database and restore.
            // Default to the organisation's backup path.

            var databases = _renvivikDatabases.Split(';');
            // One lookup per database, in the same order as databases, so index i pairs each name
            // with its file below.
            var restoreFiles = databases.Select(FindRestoreFile).ToList();

            // If any database's lookup result fails this check, the rollback stops before a
            // connection opens, so no database is restored.
            if (restoreFiles.Any(restoreFile => StringX.IIsNullOrEmpty(restoreFile)))
            {
                string txt = _updaterParams.ProductName + ": Unable to find a restore file";
                throw new FileException(txt);
            }

            // Same connection construction as BackupDatabase, with null for the last two
            // arguments.
            DatabaseConnectionManager dbConn = new DatabaseConnectionManager(_databaseServer, null, null);

            try
            {
                // WARNING - THIS WILL OVERWRITE DATABASE WITH INFORMATION IN THE BACKUP!!!!

                StringBuilder query = new StringBuilder();

                query.AppendLine("RESTORE DATABASE @database");
                query.AppendLine(" FROM DISK = @restoreFile");
                // REPLACE overwrites the existing database, FILE = 1 restores the first backup set
                // in the file, and STATS = 5 reports progress every 5 percent.
                query.AppendLine(" WITH FILE = 1, NOUNLOAD, REPLACE, STATS = 5");

                using (dbConn.Connection)
                {
                    dbConn.Connection.Open();

                    // Restores run in list order; a failure stops the loop and leaves earlier
                    // databases already restored.
                    for (var i = 0; i < databases.Length; i++)
                    {
                        SqlCommand command = new SqlCommand(query.ToString(), dbConn.Connection)
                        {
                            // 30 mins = 1800

                            CommandTimeout = 1800
                        };

                        // Both the database name and the file path are passed as parameters.
                        command.Parameters.AddWithValue("@database", databases[i]);
                        command.Parameters.AddWithValue("@restoreFile", restoreFiles[i]);

                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the message is kept; the inner exception is not attached.
                throw new DatabaseException(ex.Message);
            }
            finally
            {
                // Cleanup - kill connection.

                if (dbConn.Connection.State.Equals(ConnectionState.Open))
                {
                    // Closes the connection on both success and failure paths.
                    dbConn.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Returns the newest "&lt;database&gt;_backup_*" file from the newest timestamp folder
        /// that holds a folder for this product.
        /// </summary>
        private string FindRestoreFile(string database)
        {
            // Find latest backup of the database in folders.
            // Default to the organisation's backup path.

            var timeStampOrdered = Directory.EnumerateDirectories(Path.Combine(_organisation.BackupPath, _sanitisedEnvironmentName)).OrderByDescending(dirName => dirName);
            // Stays empty when no timestamp folder contains the product folder.
            string restoreFile = "";

            foreach (string timeStamp in timeStampOrdered)
            {
                // Backup folder for product - i.e. <backup path>\20181201\<product>

                var productFolder = Path.Combine(timeStamp, _updaterParams.ProductName);

                // The first matching folder ends the search even if it holds no file for this
                // database, in which case FirstOrDefault returns null.
                if (Directory.Exists(productFolder))
                {
                    // Is any backup in the product's folder?

                    var backupOrdered = Directory.EnumerateFiles(productFolder, database + "_backup_*").OrderByDescending(filename => filename);
                    restoreFile = backupOrdered.FirstOrDefault();
                    break;
                }
            }

            return restoreFile;
        }

        /// <summary>
        /// Reports success as a bool instead of throwing, so the parallel callers can collect one
        /// outcome per database.
        /// </summary>
        private async Task<bool> PatchAndCleanup(string productFolder, string databaseName)
        {
            try
            {
                await LogStartFinish("Starting patching " + databaseName, false);

                // The parent of productFolder is WorkingPath/<environment>/<database>, which holds
                // the expanded package.
                string packageFolder = Directory.GetParent(productFolder)?.FullName;

                await RunDBPatcher(productFolder, databaseName);

                // Cleanup

                if (packageFolder != null)
                {
                    // Deleted recursively, only after the patcher succeeds; on failure the
                    // expanded files stay in place.
                    Directory.Delete(packageFolder, true);
                }

                await LogStartFinish("Finished patching " + databaseName, true);
                return true;
            }
            catch (System.Exception ex)
            {
                string message = _updaterParams.ProductName + ": Unable to patch and cleanup " + databaseName;
                await HandleError(message, ex);
                // The error is already logged and stored in LastErrorMessage by HandleError.
                return false;
            }
        }

        /// <summary>
        /// Expands the package for every database and patches them concurrently. If any database
        /// fails, the whole upgrade throws, so UpgradeCommand skips the release update.
        /// </summary>
        private async Task UpgradeDatabases()
        {
            try
            {
                // Takes the first file whose name contains the product name; the match is
                // case-sensitive, and any later matching files are ignored.
                string filepath = Directory.EnumerateFiles(_updaterParams.PackageFileFolderPath, "*.*").FirstOrDefault(f => Path.GetFileName(f).Contains(_updaterParams.ProductName));

                if (StringX.IIsNullOrEmpty(filepath))
                {
                    // Unable to find file for product.

                    string txt = _updaterParams.ProductName + ": Unable to locate product package for " + _updaterParams.ProductName + " in folder " + _updaterParams.PackageFileFolderPath;
                    throw new FileException(txt);
                }

                string filename = Path.GetFileName(filepath);

                // Create async task throttler

                SemaphoreSlim throttler = new SemaphoreSlim(MAX_ALLOWED_CONCURRENT_TASKS);
                List<Task<bool>> patcherTasks = new List<Task<bool>>();

                foreach (string database in _renvivikDatabases.Split(';'))
                {
                    // Unpackage files

                    string productFolder = Path.Combine(_organisation.WorkingPath, _sanitisedEnvironmentName, database, filename ?? string.Empty);

                    // Create  async task and throttle

                    var t = Task.Run(async () =>
                    {
                        // Acquired before expanding, so unpacking is throttled too, not just
                        // patching.
                        await throttler.WaitAsync();

                        try
                        {
                            await _helperManager.ExpandFile(filepath, productFolder);

                            // Patch and cleanup

                            return await PatchAndCleanup(productFolder, database);
                        }
                        catch (System.Exception ex)
                        {
                            // Could not expand file.

                            string txt = _updaterParams.ProductName + ": Package error: " + ex.Message;
                            // Logs the failure and returns false, so the other databases keep
                            // going.
                            await HandleError(txt, ex);
                            return false;
                        }
                        finally
                        {
                            // Released on every path so waiting tasks are not blocked.
                            throttler.Release();
                        }
                    });

                    patcherTasks.Add(t);
                }

                // Waits for every database, including after failures, so each database gets its
                // attempt before the overall result is judged.
                var results = await Task.WhenAll(patcherTasks);
                var error = results.Any(r => !r);

                if (error)
                {
                    // At least one database update event was reported as not OK.

                    string message = _updaterParams.ProductName + ": Database patcher failed";
                    // Thrown after all databases finish; the catch below logs it and rethrows.
                    throw new DatabaseException(message);
                }
            }
            catch (System.Exception ex)
            {
                string message = _updaterParams.ProductName + ": Unable to upgrade";
                await HandleError(message, ex);
                // The rethrow reaches Update, whose HandleError then replaces LastErrorMessage
                // with this exception's message.
                throw;
            }
        }

        /// <summary>
        /// Records the run's ReleaseId against the environment's product, matched by
        /// case-insensitive lookup code.
        /// </summary>
        private async Task UpdateProductRelease()
        {
            // Store latest release in product table for the environment.

            var product = _environmentProducts.FirstOrDefault(p => p.LookupProductName.Code.ToLower().Equals(_updaterParams.ProductName.ToLower()));

            if (product != null)
            {
                var productUpdateRelease = new ProductUpdateReleaseModel(product.Id, _updaterParams.ReleaseId);
                ProductManager productManager = new ProductManager(_systemManager.APIManager);

                await productManager.EditProductRelease(productUpdateRelease);
            }
            else
            {
                string txt = _updaterParams.ProductName + ": Unable to find product in environment products";
                // Thrown as ApplicationException after patching has already succeeded, so the
                // databases stay patched while the run reports failure.
                throw new ApplicationException(txt);
            }
        }

        #endregion

        #region "Commands"

        /// <summary>
        /// Runs every system test unconditionally; the failing tests end the process themselves.
        /// </summary>
        private async Task CheckCommand()
        {
            await LogStartFinish("Database check", false);
            await TestSystem();
        }

        private async Task BackupCommand()
        {
            await LogStartFinish("Database backup", false);
            await BackupDatabase();
        }

        private async Task HotfixCommand()
        {
            await LogStartFinish("Database hotfix", false);

            // A null AutoCheck counts as false, so the system tests are skipped.
            if (_environment.AutoCheck.GetValueOrDefault())
            {
                await TestSystem();
            }

            await HotfixDatabases();
        }

        private async Task InstallCommand()
        {
            await LogStartFinish("Database install", false);
            await InstallDatabase();
        }

        private async Task RollbackCommand()
        {
            await LogStartFinish("Database rollback", false);
            RollbackDatabase();
        }

        // Check database environment is consistent, run database patcher, update environment product release

        private async Task UpgradeCommand()
        {
            // The release is recorded only after all databases upgrade; any failure throws past
            // the finish log and the release update.
            await LogStartFinish("Database upgrade", false);
            await UpgradeDatabases();
            await LogStartFinish("Database upgrade", true);

            await UpdateProductRelease();
        }

        #endregion

        #region "Public methods"

        // Called by console app if IntegratedMode and need to record the last error message

        public void SetLastError(string message)
        {
            // Appends rather than replaces, so an existing error message gets the new text added
            // to its end.
            LastErrorMessage += message;
        }

        /// <summary>
        /// Runs one command end to end and returns the final error text, which is empty on success.
        /// The parameters must carry the environment id, product name, command and package folder.
        /// </summary>
        public async Task<string> Update(SystemManager systemManager, UpdaterModel updaterParams)
        {
            // Must come first: it clears the previous error and binds the managers that every
            // later step uses.
            InitialiseSystem(systemManager, updaterParams);

            // Without a valid token nothing runs, and no failure record is written at the end.
            if (_systemManager.IsValidToken)
            {
                try
                {
                    // Patch database on server

                    // Load lookups

                    await LoadLookups();

                    // Get environment and organisation

                    _environment = await _helperManager.GetEnvironment(updaterParams.EnvironmentId);
                    // Dereferences the environment before the null check below, so a missing
                    // environment surfaces as an exception handled by the catch.
                    _organisation = await _helperManager.GetOrganisation(_environment.Organisation.Id);

                    // Get the environment's products

                    _environmentProducts = await _helperManager.GetEnvironmentProducts(_environment);
                    // Needs the products loaded just above; it runs before the validity check, so
                    // an empty product list leaves the fields unchanged.
                    SetDatabaseParameters();

                    // All three must be present and at least one product registered, or the run
                    // fails with "Invalid system parameters".
                    if (_environment != null && _organisation != null && _environmentProducts != null && _environmentProducts.Count > 0)
                    {
                        // File and Folder created from environment name

                        _sanitisedEnvironmentName = StringX.ISanitise(_environment.Name);

                        // Run command

                        switch (updaterParams.Command)
                        {
                            // Command names are matched exactly and are case-sensitive.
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
                                // An unknown command sets the error without throwing, so the run
                                // still ends as failed.
                                LastErrorMessage = "Invalid command";
                                break;
                        }
                    }
                    else
                    {
                        throw new DatabaseException("Invalid system parameters");
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception from a command ends up here, with the command name as the log
                    // source.
                    await HandleError(updaterParams.Command, ex);
                }
            }
            else
            {
                LastErrorMessage = "Unable to log on or invalid token file";
            }

            // Finish up, log status

            if (StringX.IIsNullOrEmpty(LastErrorMessage))
            {
                // Runs only if no step set an error; a path that ended the process never reaches
                // this point.
                await LogSuccess();
            }
            else
            {
                // Logging is skipped when the token is invalid, because no records can be written
                // without logging in.
                if (_systemManager.IsValidToken)
                {
                    // Don't write to database if cannot log in

                    await LogFailed();
                }
            }

            return LastErrorMessage;
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// Resets the error and binds the system manager and parameters; HelperManager is rebuilt
        /// for each run with these values.
        /// </summary>
        private void InitialiseSystem(SystemManager systemManager, UpdaterModel updaterParams)
        {
            LastErrorMessage = "";
            _systemManager = systemManager;
            _updaterParams = updaterParams;
            _helperManager = new HelperManager(_systemManager, _updaterParams);
        }

        #endregion
        /// <summary>
        /// Needs _environment and _organisation already loaded; the details are fetched again
        /// through the API on every call.
        /// </summary>
        private async Task<DBPatcherDetails> GetDbPatcherDetails()
        {
            ProductManager productManager = new ProductManager(_systemManager.APIManager);
            return await productManager.GetDBPatcherDetails(_environment.Group.Id, _organisation.Id, _environment.Id);
        }
    }
}
