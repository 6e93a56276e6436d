using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;
using System.IO;
using System;
using System.Threading.Tasks;

namespace Renvivik.Updater.PowerBI.GARRALIA
{
    public class PowerBIUpdater
    {

        private bool _writeToConsoleFlag;


        private readonly PowerBIUpdateManager _powerBIUpdateManager = new PowerBIUpdateManager();
        private SystemManager _systemManager;

        private static string GetErrorTextFilePath() => Directory.GetCurrentDirectory() + @"\Error.txt";

        private void LogStartParameters(UpdaterModel updaterParams)

        {
            WriteConsoleMessage(StringX.IFormat("Database updater starting: {0}",
                DateTimeX.IToDateTimeString(DateTime.Now)));
            WriteConsoleMessage(StringX.IFormat("ConfigFilePath: {0}", updaterParams.ConfigFilePath));
            WriteConsoleMessage(StringX.IFormat("Environment ID: {0}", updaterParams.EnvironmentId));
            WriteConsoleMessage(StringX.IFormat("Command {0}", updaterParams.Command));
            WriteConsoleMessage(StringX.IFormat("Log file path {0}", updaterParams.LogFilepath));
        }

        

        private void WriteHelpToConsole()
        {
            var s = new System.Text.StringBuilder();
            s.AppendLine("Renvivik application updater console application");
            s.AppendLine("Required options");
            s.AppendLine("/CONFIGFILEPATH={Configuration file path}");
            s.AppendLine("/ENVIRONMENTID={environment id}");
            s.AppendLine("/RELEASEID={release id");
            s.AppendLine("/PRODUCTNAME={Product name}");
            s.AppendLine("/PACKAGEFILEFOLDERPATH={full path to packages folder");
            s.AppendLine("Optional");
            s.AppendLine("/COMMAND={command}");
            s.AppendLine("/LOGFILEPATH={full path to log file}");
            WriteConsoleMessage(s.ToString());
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
            using (var streamWriter = new StreamWriter("error.txt"))
            {
                streamWriter.WriteLine(DateTimeX.IToDateTimeString(DateTime.Now) +@" Error running application updater");
                streamWriter.WriteLine(_powerBIUpdateManager.LastErrorMessage);
            }
         
        }



        public async Task<int> Run(string[] args)
        {


            var updaterParams = new UpdaterModel(args);

            _writeToConsoleFlag = updaterParams.LogToConsoleFlag;
            if (File.Exists(GetErrorTextFilePath()))
            {
                File.Delete(GetErrorTextFilePath());
            }

            if (updaterParams.HelpFlag)
            {
                WriteHelpToConsole();
                return -1;
            }

            var configFileManager = new ConfigFileManager(updaterParams.ConfigFilePath, true);
            _systemManager = new SystemManager(configFileManager, updaterParams.LogFilepath);

            if (_systemManager.ConfigFileManager.Debug)
            {
                var parameterFile = Directory.GetCurrentDirectory() + @"\" + updaterParams.ProductName +
                                    @"-Parameters.txt";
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

            LogStartParameters(updaterParams);

            var updaterResult = await
                _powerBIUpdateManager.Update(_systemManager, updaterParams);
            if (!StringX.IIsNullOrEmpty(updaterResult, true))
            {
                LogAppError();
            }

            return StringX.IIsNullOrEmpty(updaterResult, true) ? 0 : -1;
        }

    }
}
