/*
 * Reads application settings from an XML file into read-only properties during construction. Each
 * constructor resolves ConfigFilePath, then LoadFromFile parses the file and passes each top-level
 * node to ExtractConfigFileSetting. That method fills properties from a CustomSettings element or
 * takes GARRALIAVersion from its own element. Settings absent from the file keep their defaults:
 * null for strings, false for Debug, and paths under the current directory for the three updater
 * executables.
 */
using Renvivik.Manager.GARRALIA.Interface;
using System;
using System.IO;
using System.Xml;

namespace Renvivik.Manager.GARRALIA
{
    using Exception = System.Exception;

    public class ConfigFileManager : IConfigFile
    {

        private void LoadFromFile()
        {
            //Create document object
            XmlDocument configFile = new XmlDocument();

            //Try and load config file
            try
            {
                // Any load or parse failure is rethrown as ApplicationException naming the file,
                // so a missing or malformed file stops construction.
                configFile.Load(ConfigFilePath);
            }
            catch (Exception exception)
            {
                throw new ApplicationException("There was a problem accessing the " + ConfigFilePath + " configuration file\n" +
                    exception.Message);
            }

            //Loop through each child node in the config file
            foreach (XmlNode childNode in configFile.ChildNodes)
            {
                //Extract config file setting
                ExtractConfigFileSetting(childNode);
            }
        }

        /// <summary>
        /// Only the document's direct children reach this method, so CustomSettings or
        /// GARRALIAVersion is matched only as a top-level node, never nested deeper. Lookups inside
        /// CustomSettings find direct child elements by name.
        /// </summary>
        private void ExtractConfigFileSetting(XmlNode node)
        {
            if (node.Name == "CustomSettings")
            {
                //Extract custom settings
                BaseUrl = node.SelectSingleNode("BaseUrl")?.InnerText;
                // Debug is false when the element is missing. Otherwise bool.Parse accepts only
                // true or false text (any case, surrounding whitespace ignored) and throws
                // FormatException for anything else, such as 1.
                Debug = node.SelectSingleNode("Debug") != null && bool.Parse(node.SelectSingleNode("Debug")?.InnerText ?? "false");

                // These four are overwritten only when their element exists, so the updater paths
                // keep their defaults; BaseUrl, by contrast, becomes null when missing.
                if (node.SelectSingleNode("UpdateUrl") != null)
                {
                    UpdateUrl = node.SelectSingleNode("UpdateUrl")?.InnerText;
                }
                if (node.SelectSingleNode("DatabaseUpdaterFilePath") != null)
                {
                    DatabaseUpdaterFilePath = node.SelectSingleNode("DatabaseUpdaterFilePath")?.InnerText;
                }
                if (node.SelectSingleNode("ApplicationUpdaterFilePath") != null)
                {
                    ApplicationUpdaterFilePath = node.SelectSingleNode("ApplicationUpdaterFilePath")?.InnerText;
                }
                if (node.SelectSingleNode("PowerBIUpdaterFilePath") != null)
                {
                    PowerBIUpdaterFilePath = node.SelectSingleNode("PowerBIUpdaterFilePath")?.InnerText;
                }
            } 
            else if (node.Name == "GARRALIAVersion")
            {
                GARRALIAVersion = node.InnerText;
            }
        }
        #region Properties

        public string ConfigFilePath { get; private set; }

        public string BaseUrl { get; private set; }

        public bool Debug { get; private set; }

        public string UpdateUrl { get; private set; }

        public string GARRALIAVersion { get; private set; }

        /// <summary>
        /// The default is built from the working directory at construction time, not from where the
        /// executable lives.
        /// </summary>
        public string DatabaseUpdaterFilePath { get; private set; } = Path.Combine(Directory.GetCurrentDirectory(), "Updaters\\Database\\Renvivik.Updater.Database.GARRALIA.exe");

        public string ApplicationUpdaterFilePath { get; private set; } = Path.Combine(Directory.GetCurrentDirectory(), "Updaters\\Application\\Renvivik.Updater.Application.GARRALIA.exe");

        public string PowerBIUpdaterFilePath { get; private set; } = Path.Combine(Directory.GetCurrentDirectory(), "Updaters\\PowerBI\\Renvivik.Updater.PowerBI.GARRALIA.exe");

        #endregion

        #region Constructors
        /// <summary>
        /// Uses config.xml in the current working directory.
        /// </summary>
        public ConfigFileManager()
        {
            //Get current executing directory
            ConfigFilePath = Directory.GetCurrentDirectory() + @"\config.xml";

            LoadFromFile();
        }

        /// <summary>
        /// With fullPath false, fileName is appended to the current directory after a backslash, so
        /// settings.xml becomes the current directory followed by \settings.xml. With true,
        /// fileName is used as given.
        /// </summary>
        public ConfigFileManager(string fileName, bool fullPath = false)
        {
            //Check whether path is relative or absolute
            if (!fullPath)
            {
                //Relative, add executing directory
                ConfigFilePath = Directory.GetCurrentDirectory() + @"\" + fileName;

            }
            else
            {
                //Absolute
                ConfigFilePath = fileName;
            }

            LoadFromFile();
        }

        #endregion
    }
}
