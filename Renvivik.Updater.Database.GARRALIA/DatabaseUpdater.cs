/*
 * Runs one database update from command-line arguments and turns the outcome into a process exit
 * code. Run parses the arguments into an UpdaterModel, sets whether messages reach the console,
 * clears any earlier error file, then either prints help or builds a SystemManager from the config
 * file. After an optional debug dump of the raw arguments and a token check, it hands the
 * SystemManager and parameters to DatabaseUpdaterManager.Update. Failures are recorded as the
 * manager's last error message, which LogAppError writes to a text file.
 */
using Renvivik.Exception.GARRALIA;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Renvivik.Updater.Database.GARRALIA
{
    public class DatabaseUpdater
    {
        /// <summary>
        /// Shared by Run and LogAppError: Run stores failures here so that LogAppError can read
        /// LastErrorMessage.
        /// </summary>
        private readonly DatabaseUpdaterManager _dbUpdateManager = new DatabaseUpdaterManager();
        /// <summary>
        /// Stays false until Run sets it, so every WriteConsoleMessage call before that is silent.
        /// </summary>
        private bool _writeToConsoleFlag;
        private SystemManager _systemManager;

        private string GetErrorTextFilePath()
        {
            return Directory.GetCurrentDirectory() + "\\Error.txt";
        }

        private void LogStartParameters(UpdaterModel updaterParams)
        {
            // Log Parameters
            WriteConsoleMessage("Database updater starting: {0}".IFormat(DateTime.Now.IToDateTimeString()));
            WriteConsoleMessage("ConfigFilePath: {0}".IFormat(updaterParams.ConfigFilePath));
            WriteConsoleMessage("Environment ID: {0}".IFormat(updaterParams.EnvironmentId));
            WriteConsoleMessage("Command {0}".IFormat(updaterParams.Command));
            WriteConsoleMessage("Log file path {0}".IFormat(updaterParams.LogFilepath));
        }

        private void WriteHelpToConsole()
        {
            var helpText = new StringBuilder();
            helpText.AppendLine("Renvivik application updater console application");
            helpText.AppendLine("Required options");
            helpText.AppendLine("/CONFIGFILEPATH={Configuration file path}");
            helpText.AppendLine("/ENVIRONMENTID={environment id}");
            helpText.AppendLine("/RELEASEID={release id");
            helpText.AppendLine("/PRODUCTNAME={Product name}");
            helpText.AppendLine("/PACKAGEFILEFOLDERPATH={full path to packages folder");
            helpText.AppendLine("Optional");
            helpText.AppendLine("/COMMAND={command}");
            helpText.AppendLine("/LOGFILEPATH={full path to log file}");
            WriteConsoleMessage(helpText.ToString());
        }

        private void WriteConsoleMessage(string message)
        {
            if (_writeToConsoleFlag)
            {
                Console.WriteLine(message);
            }
        }

        private void LogAppError()
        {
            // The relative path resolves against the current directory, and the writer replaces
            // any existing content, so only the latest error is kept.
            using (var writer = new StreamWriter("error.txt"))
            {
                writer.WriteLine($"{DateTime.Now.IToDateTimeString()} Error running database updater");
                writer.WriteLine(_dbUpdateManager.LastErrorMessage);
            }
        }

        public async Task<int> Run(string[] args)
        {
            var updaterParams = new UpdaterModel(args);

            // Must come before any message so that help and start logging honour the console
            // option.
            _writeToConsoleFlag = updaterParams.LogToConsoleFlag;

            if (File.Exists(GetErrorTextFilePath()))
            {
                File.Delete(GetErrorTextFilePath());
            }

            if (updaterParams.HelpFlag)
            {
                WriteHelpToConsole();
                // Help ends the run with the same -1 as a failure, before any config file is
                // loaded.
                return -1;
            }

            // prepare the config file manager
            var configFileManager = new ConfigFileManager(updaterParams.ConfigFilePath, true);
            _systemManager = new SystemManager(configFileManager, updaterParams.LogFilepath);

            if (_systemManager.ConfigFileManager.Debug)
            {
                // For example, product "Core" run from C:\App gives C:\App\Core-Parameters.txt,
                // with one argument per line.
                var parameterFile = Directory.GetCurrentDirectory() + "\\" + updaterParams.ProductName +
                                    "-Parameters.txt";
                if (File.Exists(parameterFile))
                {
                    File.Delete(parameterFile);
                }

                using (var writer = new StreamWriter(parameterFile))
                {
                    foreach (var arg in args)
                    {
                        await writer.WriteLineAsync(arg);
                    }
                }
            }

            // Validate token file
            if (!_systemManager.IsValidToken)
            {
                // Set before LogAppError so the error file carries this text rather than a stale
                // or empty message.
                _dbUpdateManager.SetLastError("Invalid token file");
                LogAppError();
                return -1;
            }

            // Log parameters
            LogStartParameters(updaterParams);

            var updaterResult = await _dbUpdateManager.Update(_systemManager, updaterParams);
            if (!updaterResult.IIsNullOrEmpty(true))
            {
                LogAppError();
            }
            // An empty result from Update means success and returns 0. Any text is treated as an
            // error, logged above, and returns -1.
            return updaterResult.IIsNullOrEmpty(true) ? 0 : -1;
        }
    }
}
