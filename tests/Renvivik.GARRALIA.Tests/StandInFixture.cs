using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Xunit;

namespace Renvivik.GARRALIA.Tests
{
    /// <summary>
    /// Every test class marked with this collection name shares one StandInFixture instance, and so
    /// one API process.
    /// </summary>
    [CollectionDefinition("GARRALIA API")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }

    // Starts the API stand-in with a config.xml and token.json in a folder of its own, as the README does
    public class StandInFixture : IDisposable
    {
        /// <summary>
        /// The same URL goes into config.xml and into the API's --url, so clients and server agree.
        /// </summary>
        public const string BaseUrl = "http://127.0.0.1:5090/";
        private readonly Process _api;

        public static string Bin(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

        public static string NewFolder()
        {
            // The "N" format drops hyphens, so each call gives a fresh folder under the temp
            // path's garralia-tests folder.
            var folder = Path.Combine(Path.GetTempPath(), "garralia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The initializer runs before the constructor body, so Folder already exists when the
        /// constructor writes into it.
        /// </summary>
        public string Folder { get; } = NewFolder();
        public string ConfigFilePath => Path.Combine(Folder, "config.xml");
        public string PackagesFolder => Path.Combine(Folder, "packages");
        public SystemManager SystemManager { get; }

        public StandInFixture()
        {
            Directory.CreateDirectory(PackagesFolder);
            File.WriteAllText(ConfigFilePath, $"<CustomSettings><BaseUrl>{BaseUrl}</BaseUrl><Debug>false</Debug></CustomSettings>");
            _api = Process.Start(new ProcessStartInfo("mono", $"\"{Bin("GARRALIA.API.exe")}\" --url {BaseUrl} --token-file \"{Path.Combine(Folder, "token.json")}\" --packages \"{PackagesFolder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the API prints its first line, so nothing below calls it before it is
            // listening.
            _api.StandardOutput.ReadLine(); // listening
            // Keeps draining the API's output in the background so a full pipe cannot stall the
            // server.
            Task.Run(() => _api.StandardOutput.ReadToEnd());
            SystemManager = new SystemManager(new ConfigFileManager(ConfigFilePath, true), Path.Combine(Folder, "tests.log"));
        }

        public void Dispose()
        {
            _api.Kill();
        }

        // Runs a program as a user does: mono X.exe args, in its own working folder, with stubs/ on PATH
        public (int ExitCode, string Output) Run(string exe, string workFolder, params string[] args)
        {
            // Each argument is wrapped in quotes, so a value containing spaces stays a single
            // argument.
            var startInfo = new ProcessStartInfo("mono", $"\"{Bin(exe)}\" " + string.Join(" ", args.Select(a => $"\"{a}\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = workFolder
            };
            // Prepending the stubs folder makes its commands win over same-named programs further
            // down PATH.
            var stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            startInfo.EnvironmentVariables["PATH"] = stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            using (var process = Process.Start(startInfo))
            {
                // Reading all output before WaitForExit avoids waiting on a child that is blocked
                // writing to a full pipe.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        // An updater run with the parameters its help lists
        public (int ExitCode, string Output, string Log) RunUpdater(string exe, string workFolder, string environmentId, string productName, string command, string packagesFolder, params string[] more)
        {
            var log = Path.Combine(workFolder, "updater.log");
            // The release id is fixed at 2, and any extra switches in more are appended after
            // these.
            var args = new[]
            {
                "/CONFIGFILEPATH=" + ConfigFilePath, "/ENVIRONMENTID=" + environmentId, "/PRODUCTNAME=" + productName,
                "/RELEASEID=2", "/PACKAGEFILEFOLDERPATH=" + packagesFolder, "/COMMAND=" + command, "/LOGFILEPATH=" + log
            };
            var (exitCode, output) = Run(exe, workFolder, args.Concat(more).ToArray());
            // The log is read as UTF-16, and an empty string is returned when the updater never
            // created it.
            return (exitCode, output, File.Exists(log) ? File.ReadAllText(log, Encoding.Unicode) : "");
        }

        // Points an organisation at new backup and working folders
        public async Task<OrganisationModel> UseNewFolders(string organisationId)
        {
            var root = NewFolder();
            // Backup and working become sibling subfolders of one new root.
            var update = new OrganisationUpdateModel(organisationId, Path.Combine(root, "backup"), Path.Combine(root, "working"));
            return await new OrganisationManager(SystemManager.APIManager).EditOrganisation(update);
        }

        public async Task<ProductModel> SetAttributes(string productId, params (string LookupAttributeId, string Value, string Type)[] attributes)
        {
            var upsert = new ProductUpsertAttributeModel(productId, attributes.Select(a => new ProductAttributeUpsertModel(a.LookupAttributeId, a.Value, a.Type)).ToList());
            return await new ProductManager(SystemManager.APIManager).EditProductAttributes(productId, upsert);
        }

        public static void Zip(string package, Dictionary<string, string> files)
        {
            var source = NewFolder();
            foreach (var file in files)
            {
                var path = Path.Combine(source, file.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // A value such as "bin:tool.exe" copies Bin("tool.exe") into the package, while
                // any other value is written as the file's text. Keys may contain subfolders.
                if (file.Value.StartsWith("bin:"))
                {
                    File.Copy(Bin(file.Value.Substring(4)), path);
                }
                else
                {
                    File.WriteAllText(path, file.Value);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(package));
            // Entry names are relative to source, and the call throws if package already exists.
            System.IO.Compression.ZipFile.CreateFromDirectory(source, package);
        }
    }
}
