/*
 * Drives the application updater executable for one product through the shared fixture and checks
 * its exit code, its error.txt, its log text and the files in two deployment folders. The commands
 * covered are check, backup, rollback, hotfix and upgrade, plus one unknown command. A test calls
 * Prepare first, to store the product attributes and the organisation folders, and then calls Run
 * for each command. The help theory also runs the database and Power BI updaters, but with no
 * token at all. The class belongs to a named xUnit collection, so its tests do not run in parallel
 * with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Xunit;

namespace Renvivik.GARRALIA.Tests
{
    [Collection("GARRALIA API")]
    public class ApplicationUpdaterTests
    {
        /// <summary>
        /// The default executable for Run. The help theory passes its own executable name instead.
        /// </summary>
        private const string Exe = "Renvivik.Updater.Application.GARRALIA.exe";
        private readonly StandInFixture _api;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own working, packages
        /// and path folders from NewFolder.
        /// </summary>
        private readonly string _work = StandInFixture.NewFolder();
        private readonly string _packages = StandInFixture.NewFolder();
        private readonly string[] _paths = { StandInFixture.NewFolder(), StandInFixture.NewFolder() };

        public ApplicationUpdaterTests(StandInFixture api)
        {
            _api = api;
        }

        // The web portal product of Northwind Live deployed to two folders, with new organisation folders
        private async Task<OrganisationModel> Prepare(string defaultDirectoryPath = null)
        {
            // Attribute a5 gets both paths joined by ';', and a6 gets the given directory or the
            // first path. Passing a directory outside the paths makes check fail.
            await _api.SetAttributes("p2", ("a5", string.Join(";", _paths), "string"), ("a6", defaultDirectoryPath ?? _paths[0], "string"));
            return await _api.UseNewFolders("o1");
        }

        /// <summary>
        /// Every run uses environment e1, product WebPortal and this test's packages folder. Extra
        /// switches such as /SKIPUPGRADE go in through more.
        /// </summary>
        private (int ExitCode, string Output, string Log) Run(string command, params string[] more) =>
            _api.RunUpdater(Exe, _work, "e1", "WebPortal", command, _packages, more);

        /// <summary>
        /// The updaters write their refusal or failure text to error.txt in the working folder, so
        /// read it only after a failing run.
        /// </summary>
        private string ErrorText => File.ReadAllText(Path.Combine(_work, "error.txt"));

        [Theory]
        [InlineData("Renvivik.Updater.Application.GARRALIA.exe", "Invalid token file")]
        [InlineData("Renvivik.Updater.Database.GARRALIA.exe", "Invalid token file")]
        [InlineData("Renvivik.Updater.PowerBI.GARRALIA.exe", "Unable to log on or invalid token file")]
        public void UpdaterPrintsHelpAndRefusesWithoutValidToken(string exe, string refusal)
        {
            // /? does not exit with 0, yet its output still lists the switches.
            var (helpExit, help) = _api.Run(exe, _work, "/?");
            Assert.NotEqual(0, helpExit);
            Assert.Contains("/CONFIGFILEPATH={Configuration file path}", help);

            var config = Path.Combine(_work, "config.xml");
            // The config is copied into the working folder, but no token file is provided. Each
            // updater must therefore refuse, and the Power BI one does so with its own wording.
            File.Copy(_api.ConfigFilePath, config);
            var (exitCode, _) = _api.Run(exe, _work, "/CONFIGFILEPATH=" + config, "/ENVIRONMENTID=e1", "/PRODUCTNAME=WebPortal", "/RELEASEID=1", "/COMMAND=check");
            Assert.NotEqual(0, exitCode);
            Assert.Contains(refusal, ErrorText);
        }

        [Fact]
        public async Task CheckCreatesTheFoldersAndRefusesADefaultDirectoryOutsideThePaths()
        {
            // The second path is removed so the test can show that check creates it again.
            Directory.Delete(_paths[1]);
            var organisation = await Prepare();
            var (exitCode, _, log) = Run("check");
            Assert.Equal(0, exitCode);
            Assert.True(Directory.Exists(organisation.BackupPath) && Directory.Exists(organisation.WorkingPath) && Directory.Exists(_paths[1]));
            Assert.Contains("WebPortal: environment Northwind Live check started", log);
            Assert.Contains("check successfully completed", log);

            await Prepare("/elsewhere");
            (exitCode, _, log) = Run("check");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("Error in Default Directory Path check", log);
        }

        [Fact]
        public async Task BackupThenRollbackRestoresEachPath()
        {
            var organisation = await Prepare();
            File.WriteAllText(Path.Combine(_paths[0], "app.config"), "first");
            File.WriteAllText(Path.Combine(_paths[1], "app.config"), "second");

            // Rollback before any backup fails because no backup folder exists yet.
            var (exitCode, _, log) = Run("rollback");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("WebPortal: Unable to locate backup folder", ErrorText);

            Assert.Equal(0, Run("backup").ExitCode);
            // Each backup is a folder under BackupPath, then the environment name, then a 12-digit
            // stamp. Inside it, each path gets a numbered subfolder, so WebPortal_2 holds the
            // second path.
            var backup = Directory.GetDirectories(Path.Combine(organisation.BackupPath, "Northwind Live")).Single();
            Assert.Matches(@"\d{12}$", backup);
            Assert.Equal("second", File.ReadAllText(Path.Combine(backup, "WebPortal_2", "app.config")));

            // Spoiling the first path shows that rollback restores it from the backup.
            File.WriteAllText(Path.Combine(_paths[0], "app.config"), "broken");
            (exitCode, _, log) = Run("rollback");
            Assert.Equal(0, exitCode);
            Assert.Equal("first", File.ReadAllText(Path.Combine(_paths[0], "app.config")));
            Assert.Contains("rollback successfully completed", log);
        }

        [Fact]
        public async Task HotfixCopiesEveryPackageOfTheProduct()
        {
            await Prepare();
            var (exitCode, _, _) = Run("hotfix");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("WebPortal: Unable to locate product hotfix for WebPortal", ErrorText);

            // Packages are chosen by the product prefix in their name. Both the .zip and the
            // .nupkg are unpacked into every path, keeping folders such as lib. Other-hotfix.zip
            // is skipped.
            StandInFixture.Zip(Path.Combine(_packages, "WebPortal-hotfix1.zip"), new Dictionary<string, string> { ["fix1.txt"] = "one" });
            StandInFixture.Zip(Path.Combine(_packages, "WebPortal-hotfix2.nupkg"), new Dictionary<string, string> { ["lib/fix2.txt"] = "two" });
            StandInFixture.Zip(Path.Combine(_packages, "Other-hotfix.zip"), new Dictionary<string, string> { ["other.txt"] = "no" });
            Assert.Equal(0, Run("hotfix").ExitCode);
            foreach (var path in _paths)
            {
                Assert.Equal("one", File.ReadAllText(Path.Combine(path, "fix1.txt")));
                Assert.Equal("two", File.ReadAllText(Path.Combine(path, "lib", "fix2.txt")));
                Assert.False(File.Exists(Path.Combine(path, "other.txt")));
            }
        }

        [Fact]
        public async Task UpgradeDeploysRunsTheDeploymentScriptsAndRecordsTheRelease()
        {
            await Prepare();
            // The package carries a checksum file and a bindeploy folder with the deployment
            // scripts executable.
            StandInFixture.Zip(Path.Combine(_packages, "WebPortal-2026.2.zip"), new Dictionary<string, string>
            {
                ["index.html"] = "2026.2",
                ["checksum.sha256"] = "0a1b  index.html",
                ["bindeploy/.newArgsFormat"] = "",
                ["bindeploy/Renvivik.SynProductsDeploymentScripts.exe"] = "bin:Renvivik.SynProductsDeploymentScripts.exe"
            });

            // With /SKIPUPGRADE the run exits with 2 and deploys nothing.
            Assert.Equal(2, Run("upgrade", "/SKIPUPGRADE").ExitCode);
            Assert.False(File.Exists(Path.Combine(_paths[0], "index.html")));

            var (exitCode, _, log) = Run("upgrade");
            Assert.Equal(0, exitCode);
            foreach (var path in _paths)
            {
                Assert.Equal("2026.2", File.ReadAllText(Path.Combine(path, "index.html")));
                Assert.Equal("0a1b  index.html", File.ReadAllText(Path.Combine(path, "checksum.sha256")));
            }
            // The log must show the SQL password only as its lowercase SHA-256 hex with a sha256:
            // prefix, never in plain text.
            var passwordHash = string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Patch-Pa55")).Select(b => b.ToString("x2")));
            Assert.Contains("--sqlUserName garralia --sqlUserPassword sha256:" + passwordHash, log);
            Assert.DoesNotContain("Patch-Pa55", log);
            // After the upgrade, the release stored for product p2 must be 2.
            var product = await new ProductManager(_api.SystemManager.APIManager).GetProduct("p2");
            Assert.Equal(2, product.ReleaseId);
        }

        [Fact]
        public async Task UnknownCommandFailsAndIsLoggedToTheAPI()
        {
            await Prepare();
            // deploy is not a known command, so it fails with Invalid command.
            var (exitCode, _, log) = Run("deploy");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("Invalid command", ErrorText);
            Assert.Contains("WebPortal: environment Northwind Live deploy failed", log);

            var logs = await _api.SystemManager.LoggingManager.GetEnvironmentDatabaseLogs("e1");
            // Last picks the most recent entry ending in deploy failed. Its event, type and user
            // must match the job error recorded by this run.
            var failed = logs.Last(l => l.Description.EndsWith("deploy failed"));
            Assert.Equal(("Job error", "Error", "deployer"), (failed.EventDescription, failed.EventTypeDescription, failed.Username));
        }
    }
}
