/*
 * Drives one updater run from the command line. Run parses the arguments into an UpdaterModel,
 * builds the configuration and SystemManager, checks the token, and hands the work to
 * ApplicationUpdaterManager.Update. The manager's returned error text decides the result: an empty
 * message gives 0 and anything else gives -1, with the error written to error.txt in the working
 * directory. Console output goes through WriteConsoleMessage, so it appears only when the parsed
 * arguments enable console logging.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;

namespace Renvivik.Updater.Application.GARRALIA
{
    public class ApplicationUpdater
    {
        /// <summary>
        /// Copied from the parsed arguments at the start of Run; until then every console message,
        /// including the help text, is suppressed.
        /// </summary>
        private bool _writeToConsoleFlag;
        private SystemManager? _systemManager;
        /// <summary>
        /// Created with the updater and kept for the whole run; its LastErrorMessage is the text
        /// LogAppError writes out.
        /// </summary>
        readonly ApplicationUpdaterManager _appUpdateManager = new ApplicationUpdaterManager();

        private string GetErrorTextFilePath()
        {

            return Directory.GetCurrentDirectory() + "\\Error.txt";
        }

        private void LogStartParameters(UpdaterModel updaterParams)
        {
            WriteConsoleMessage($"Database updater starting: {DateTimeX.IToDateTimeString(DateTime.Now)}");
            WriteConsoleMessage($"ConfigFilePath: {updaterParams.ConfigFilePath}");
            WriteConsoleMessage($"Environment ID: {updaterParams.EnvironmentId}");
            WriteConsoleMessage($"Command {updaterParams.Command}");
            WriteConsoleMessage($"Log file path {updaterParams.LogFilepath}");
            
        }

        /// <summary>
        /// Writes help to console
        /// </summary>
        private void WriteHelpToConsole()
        {

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Renvivik application updater console application");
            sb.AppendLine("Required options");
            sb.AppendLine("/CONFIGFILEPATH={Configuration file path}");
            sb.AppendLine("/ENVIRONMENTID={environment id}");
            sb.AppendLine("/RELEASEID={release id");
            sb.AppendLine("/PRODUCTNAME={Product name}");
            sb.AppendLine("/PACKAGEFILEFOLDERPATH={full path to packages folder}");
            sb.AppendLine("Optional");
            sb.AppendLine("/COMMAND={command}");
            sb.AppendLine("/LOGFILEPATH={full path to log file}");

            WriteConsoleMessage(sb.ToString());

        }

        private void WriteConsoleMessage(string message)
        {

            if (_writeToConsoleFlag)
                System.Console.WriteLine(message);

        }

        /// <summary>
        /// The StreamWriter opens error.txt relative to the current directory without append, so
        /// each call replaces the file with one timestamped line plus the manager's current
        /// LastErrorMessage.
        /// </summary>
        private void LogAppError()
        {
            using (var writer = new StreamWriter("error.txt"))
            {
                writer.WriteLine($"{DateTimeX.IToDateTimeString(DateTime.Now)} Error running application updater");
                writer.WriteLine(_appUpdateManager.LastErrorMessage);
            }

        }



         public async Task<int> Run(string[] args)
        {

            var updaterParams = new UpdaterModel(args);
            _writeToConsoleFlag = updaterParams.LogToConsoleFlag;

          

            // Removes an Error.txt left in the current directory before any other work is done.
            if(File.Exists(GetErrorTextFilePath()))
            {
                File.Delete(GetErrorTextFilePath());

            }

            // Help returns -1 before the configuration file is read, so none of the required
            // options have to be supplied with it.
            if (updaterParams.HelpFlag)
            {
                WriteHelpToConsole();

                return -1;

            }

            var configFileManager = new ConfigFileManager(updaterParams.ConfigFilePath, true);

            _systemManager = new SystemManager(configFileManager, updaterParams.LogFilepath);

            // In debug mode each raw argument is written on its own line to
            // {ProductName}-Parameters.txt in the current directory, replacing any earlier copy of
            // that file.
            if (_systemManager.ConfigFileManager.Debug)
            {
                var parameterFile = Directory.GetCurrentDirectory() + "\\" + updaterParams.ProductName +  "-Parameters.txt";

                if (File.Exists(parameterFile))
                    File.Delete(parameterFile);

                // write the parameters out here for debugging
                using (StreamWriter writer = new StreamWriter(parameterFile))
                {
                    // Asynchronously writing each line to the file
                    foreach (string arg in args)
                    {
                        await writer.WriteLineAsync(arg);
                    }
                }

            }


            // An invalid token stops the run before the start parameters are logged or Update is
            // called; SetLastError appends the reason to the manager's message so that LogAppError
            // can write it.
            if (!_systemManager.IsValidToken)
            {
                _appUpdateManager.SetLastError("Invalid token file");
                LogAppError();

                return -1;
            }
            LogStartParameters(updaterParams);

            // update the deployment
            var updaterResult = await _appUpdateManager.Update(_systemManager, updaterParams);

            if (!updaterResult.IIsNullOrEmpty(true))
            {
                LogAppError();

            }

            // Update returns an empty message on success; any other text, including "Invalid
            // command", maps to exit code -1.
            return updaterResult.IIsNullOrEmpty(true) ? 0 : -1;

        }
    }
}
