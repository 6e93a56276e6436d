/*
 * Writes log records as one JSON object per line, encoded as UTF-16, to a daily file under "logs"
 * in the current directory or to a file path given at construction. It can read those lines back
 * for a single environment, newest first. Records at Error level or above, or those flagged for
 * the database, are also posted to the API "log" endpoint. Event types used for database records
 * come from SetLookupEventTypes, and each lookup tolerates that list never having been set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class LoggingManager
    {
        private readonly APIManager _apiManager;
        private readonly string _userId;
        private readonly string _username;

        /// <summary>
        /// The folder is read back by GetEnvironmentLocalLogs, so whichever constructor sets it
        /// also decides where local logs are searched.
        /// </summary>
        private string _logFolderName;
        private string _logFileName;

        // one writer at a time: records written at once would overwrite each other
        private static readonly object _logFileLock = new object();

        /// <summary>
        /// The date is fixed when the object is built. An instance that runs past midnight keeps
        /// appending to the file named "GARRALIA_yyyyMMdd.log" for the day it started.
        /// </summary>
        private void SetLogFilename()
        {
            _logFolderName = Directory.GetCurrentDirectory() + "\\logs";
            if (!Directory.Exists(_logFolderName))
            {
                Directory.CreateDirectory(_logFolderName);
                
            }
            var date = DateTime.Now.ToString("yyyyMMdd");
            _logFileName = "GARRALIA_" + date +".log";
            LogFilePath = Path.Combine(_logFolderName, _logFileName);
        }
        
        /// <summary>
        /// Lets the caller choose the exact file. The folder part of that path then becomes the
        /// folder scanned when reading local logs.
        /// </summary>
        private void SetLogFilenameFromPath(string filePath)
        {
            _logFolderName = Path.GetDirectoryName(filePath); 
            LogFilePath = Path.GetFullPath(filePath); 
            _logFileName = Path.GetFileName(filePath); 
        }

        private async Task WriteDatabaseLog(DatabaseLogEntryModel databaseLogEntry)
        {
            var json = JsonConvert.SerializeObject(databaseLogEntry);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            // The API response is awaited, but its status and content are not used.
            await _apiManager.Post<EnvironmentModel>("log", data);
        }

        public string LogFilePath { get; private set; }
        
        public List<LookupEventTypeModel> LookupEventTypes { get; private set; }

        public void SetLookupEventTypes(List<LookupEventTypeModel> lookupEventTypes)
        {
            LookupEventTypes = lookupEventTypes;
        }
        
        public async Task<List<LogModel>?> GetEnvironmentDatabaseLogs(string environmentId)
        {
            var url = "environments/" + environmentId + "/logs"; 
            var logs = await _apiManager.Get<LogModel>(url);
            // A null result means the API did not return status 200. It is not the same as an
            // empty list of logs.
            return logs.Status == 200 ? logs.Values : null;
        }
        
        public List<LogEntryModel> GetEnvironmentLocalLogs(string environmentId)
        {
            var environmentLogs = new List<LogEntryModel>();
            
            // Every file in the log folder is read, not only .log files. A descending sort by path
            // puts the "yyyyMMdd" names with the newest day first.
            var logFiles =
                from files in
                    Directory.EnumerateFiles(_logFolderName)
                orderby files descending 
                select files;
            
            foreach (var logFile in logFiles)   
            {
                // Reads with the same UTF-16 encoding that WriteLogEntry uses. Each file is loaded
                // fully into memory so it can be walked backwards.
                var lines = File.ReadLines(logFile, Encoding.Unicode).ToList();
                
                for (var i = lines.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        // NUL characters are stripped before parsing. Lines that still fail to
                        // parse are skipped by the empty catch.
                        var line = lines[i].Replace("\0", "");
                        var logEntry = JsonConvert.DeserializeObject<LogEntryModel>(line);
                        if (logEntry != null && logEntry.EnvironmentId == environmentId)
                            environmentLogs.Add(logEntry);
                    }
                    catch { /*ignore*/}
                }
            }
            return environmentLogs;
        }
        
        public async Task WriteLogEntry(string source, string message, object? oldValue = null, object? newValue = null,
            string? environmentId = null, LogLevel level = LogLevel.Information, LookupEventModel? lookupEvent = null,
            LookupEventTypeModel? lookupEventType = null, bool writeToDatabase = false)
        {

            // Fields not set by the caller fall back to defaults, including Information level and
            // no database write.
            var dateTime = DateTimeX.IToDateTimeString(DateTime.Now);

            var logEntry = new LogEntryModel(dateTime, level.ToString(), source, message, oldValue, newValue,
                environmentId, _username);
            var json = JsonConvert.SerializeObject(logEntry);

            var encodedText = Encoding.Unicode.GetBytes(json + "\r\n");

            // Writes synchronously because await is not allowed inside lock. FileShare.Write lets
            // other handles append while this one is open.
            lock (_logFileLock)
            {
                using (var fs = new FileStream(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.Write, 1,
                                 true))
                {
                    fs.Write(encodedText, 0, encodedText.Length);
                }
            }

            // Error level and above always reaches the database, whatever the value of
            // writeToDatabase.
            if (writeToDatabase || level >= LogLevel.Error)
            {
                // Without an explicit type, the type whose Description matches the level name,
                // ignoring case, is used. LogLevel.Error matches "error". If no list is set or
                // nothing matches, the id is null.
                var eventLookupType = lookupEventType ?? LookupEventTypes?.Find(ev => ev.Description.ToLower()
                        .Equals(level.ToString().ToLower()));

                var databaseLogEntry = new DatabaseLogEntryModel(lookupEvent?.Id, eventLookupType?.Id, message,
                    oldValue, newValue, environmentId, _userId);
                await WriteDatabaseLog(databaseLogEntry);
            }
        }
        
        public LoggingManager(APIManager apiManager, string userId, string username)
        {
            _apiManager = apiManager;
            _userId = userId;
            _username = username;
            SetLogFilename();
        }
        
        public LoggingManager(APIManager apiManager, string userId, string username, string logFilePath)
        {
            _apiManager = apiManager;
            _userId = userId;
            _username = username;
            SetLogFilenameFromPath(logFilePath);
        }
        
    }
}
