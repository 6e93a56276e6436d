using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Xunit;

namespace Renvivik.GARRALIA.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another and hands them the same
    /// StandInFixture, so releases, attributes and folders changed here are what later tests in the
    /// collection see.
    /// </summary>
    [Collection("GARRALIA API")]
    public class DatabaseAndPowerBIUpdaterTests
    {
        /// <summary>
        /// Executable file names handed to RunUpdater; the patcher name is also the entry Package
        /// adds to each package.
        /// </summary>
        private const string DatabaseExe = "Renvivik.Updater.Database.GARRALIA.exe";
        private const string PowerBIExe = "Renvivik.Updater.PowerBI.GARRALIA.exe";
        private const string Patcher = "Renvivik.Application.DatabasePatcherConsoleApplication.exe";
        private readonly StandInFixture _api;
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own working
        /// folder (where error.txt is read) and package folder.
        /// </summary>
        private readonly string _work = StandInFixture.NewFolder();
        private readonly string _packages = StandInFixture.NewFolder();

        public DatabaseAndPowerBIUpdaterTests(StandInFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// Read at each use rather than cached, so every assertion sees the file as it stands after
        /// the latest Run.
        /// </summary>
        private string ErrorText => File.ReadAllText(Path.Combine(_work, "error.txt"));

        // The DBPatcher products on this machine's SQL Server address, where none listens, with new organisation folders
        private async Task<OrganisationModel> Prepare()
        {
            await _api.SetAttributes("p1", ("a1", "127.0.0.1", "string"));
            await _api.SetAttributes("p4", ("a1", "127.0.0.1", "string"));
            // The returned model gives the WorkingPath and BackupPath that the tests then look in.
            return await _api.UseNewFolders("o1");
        }

        private void Package(string name, bool withPatcher = true)
        {
            // Entry names mapped to their text for StandInFixture.Zip; every package has the
            // script entry, and only the patcher entry is optional.
            var files = new Dictionary<string, string> { ["Scripts/patch.sql"] = "select 1" };
            if (withPatcher)
            {
                // Leaving this out is how PackageWithoutThePatcherFailsTheRun gets a package the
                // updater cannot patch with.
                files[Patcher] = "bin:" + Patcher;
            }
            // The caller's name is used as given, extension included, e.g.
            // "DBPatcher-hotfix1.nupkg".
            StandInFixture.Zip(Path.Combine(_packages, name), files);
        }

        /// <summary>
        /// Always runs the database updater for product DBPatcher; the Power BI test calls
        /// RunUpdater itself with its own executable and product.
        /// </summary>
        private (int ExitCode, string Output, string Log) Run(string environmentId, string command) =>
            _api.RunUpdater(DatabaseExe, _work, environmentId, "DBPatcher", command, _packages);

        [Fact]
        public async Task UpgradePatchesEachDatabaseWithTrustedOrSQLLoginAndRecordsTheRelease()
        {
            var organisation = await Prepare();
            Package("DBPatcher-2026.2.nupkg");

            // For e1 the updater uses trusted authentication and starts one patcher call for each
            // database, so each database name appears with /LOGINTRUSTEDAUTH=Y.
            var (exitCode, output, log) = Run("e1", "upgrade");
            Assert.Equal(0, exitCode);
            Assert.Contains("/SERVERNAME=127.0.0.1 /DBNAMES=NorthwindMain /LOGINTRUSTEDAUTH=Y", output);
            Assert.Contains("/SERVERNAME=127.0.0.1 /DBNAMES=NorthwindArchive /LOGINTRUSTEDAUTH=Y", output);
            // the patchers' log records, written at once, are all kept
            Assert.Contains("NorthwindMain Using Windows authentication", log);
            Assert.Contains("NorthwindArchive Using Windows authentication", log);
            // An empty environment folder under WorkingPath shows the run's working folders were
            // removed once patching ended.
            Assert.Empty(Directory.GetDirectories(Path.Combine(organisation.WorkingPath, "Northwind Live")));
            Assert.Contains("DBPatcher: environment Northwind Live upgrade successfully completed", log);
            // p1's ReleaseId reads 2 only after a successful run; the missing-patcher test shows a
            // failed run leaves it at 1.
            Assert.Equal(2, (await new ProductManager(_api.SystemManager.APIManager).GetProduct("p1")).ReleaseId);

            (exitCode, output, log) = Run("e2", "upgrade");
            Assert.Equal(0, exitCode);
            // Lower-case hex of the SHA-256 of the password: each byte b becomes b.ToString("x2"),
            // so 10 gives "0a" and 255 gives "ff". The output must carry this hash and the log
            // must not carry the clear text.
            var passwordHash = string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Cloud-Pa55")).Select(b => b.ToString("x2")));
            // e2 logs in with a SQL user instead of trusted authentication, so the patcher gets a
            // user name and the hashed password.
            Assert.Contains("/DBNAMES=NorthwindCloud /LOGINUSERNAME=garralia /LOGINPASSWORD=sha256:" + passwordHash, output);
            Assert.Contains("NorthwindCloud Using SQL authentication", log);
            Assert.DoesNotContain("Cloud-Pa55", log);
        }

        [Fact]
        public async Task HotfixAppliesEveryPackageToEveryDatabaseBeforeTheRunEnds()
        {
            var organisation = await Prepare();
            Package("DBPatcher-hotfix1.nupkg");
            Package("DBPatcher-hotfix2.nupkg");

            var (exitCode, output, log) = Run("e1", "hotfix");
            Assert.Equal(0, exitCode);
            // Two packages applied to each of e1's two databases gives 2 × 2 = 4 patch requests in
            // the output.
            Assert.Equal(4, Regex.Matches(output, "Database patcher asked to patch").Count);
            Assert.Contains("hotfix successfully completed", log);
            // each run's cleanup has happened before the program ended
            Assert.Empty(Directory.GetDirectories(Path.Combine(organisation.WorkingPath, "Northwind Live")));
        }

        [Fact]
        public async Task PackageWithoutThePatcherFailsTheRun()
        {
            await Prepare();
            var productManager = new ProductManager(_api.SystemManager.APIManager);
            // Sets p1 to release 1 first, so that the last check can show the failed run did not
            // record a new release.
            await productManager.EditProductRelease(new ProductUpdateReleaseModel("p1", 1));
            Package("DBPatcher-2026.2.nupkg", withPatcher: false);
            Assert.NotEqual(0, Run("e1", "upgrade").ExitCode);
            Assert.Contains("DBPatcher: Database patcher failed", ErrorText);
            Assert.Equal(1, (await productManager.GetProduct("p1")).ReleaseId);
            var logs = await _api.SystemManager.LoggingManager.GetEnvironmentDatabaseLogs("e1");
            // The failure also reaches the environment's database logs as an entry of event type
            // Error naming the database.
            Assert.Contains(logs, l => l.Description.StartsWith("Error in DBPatcher: Unable to patch and cleanup NorthwindMain") && l.EventTypeDescription == "Error");
        }

        [Fact]
        public async Task RollbackLooksForTheNewestBackupFileBeforeConnecting()
        {
            var organisation = await Prepare();
            // An environment backup folder with no DBPatcher files in it is enough to make
            // rollback stop at the restore-file lookup.
            var backupFolder = Path.Combine(organisation.BackupPath, "Northwind Live", "202612010900");
            Directory.CreateDirectory(backupFolder);
            Assert.NotEqual(0, Run("e1", "rollback").ExitCode);
            Assert.Contains("DBPatcher: Unable to find a restore file", ErrorText);

            Directory.CreateDirectory(Path.Combine(backupFolder, "DBPatcher"));
            // Only NorthwindMain has a backup file here, and the run still stops at the lookup.
            File.WriteAllText(Path.Combine(backupFolder, "DBPatcher", "NorthwindMain_backup_20261201090000.bak"), "backup");
            // each of the product's databases needs its own backup
            Assert.NotEqual(0, Run("e1", "rollback").ExitCode);
            Assert.Contains("DBPatcher: Unable to find a restore file", ErrorText);

            // With both databases' files present, the lookup passes and the run fails later, at
            // connecting, with a rollback-failed log line.
            File.WriteAllText(Path.Combine(backupFolder, "DBPatcher", "NorthwindArchive_backup_20261201090000.bak"), "backup");
            var (exitCode, _, log) = Run("e1", "rollback");
            Assert.NotEqual(0, exitCode);
            Assert.DoesNotContain("Unable to find a restore file", ErrorText);
            Assert.Contains("DBPatcher: environment Northwind Live rollback failed", log);
        }

        [Fact]
        public async Task CheckTestsTheOrganisationFoldersThenTheDatabase()
        {
            await Prepare();
            // The organisation folders are usable, so check goes on to the database, where nothing
            // answers at 127.0.0.1.
            var (exitCode, _, log) = Run("e1", "check");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("DBPatcher: Database connection failed.", log);

            var file = Path.Combine(_work, "a-file");
            File.WriteAllText(file, "");
            // A backup path placed under an existing file cannot be created, while the working
            // path stays on _work.
            await new OrganisationManager(_api.SystemManager.APIManager).EditOrganisation(new OrganisationUpdateModel("o1", Path.Combine(file, "backup"), _work));
            (exitCode, _, log) = Run("e1", "check");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("DBPatcher: BackupFolderError: Unable to create or locate backup folder", log);
            // Only the log text from BackupFolderError onward is searched, because the earlier
            // run's connection failure may still be in the log; no connection attempt may follow
            // the folder failure.
            Assert.DoesNotContain("Database connection failed", log.Substring(log.IndexOf("BackupFolderError")));
        }

        [Fact]
        public async Task PowerBICheckReachesTheSignInWithDecryptedAttributes()
        {
            await _api.UseNewFolders("o1");
            // For e1 the Power BI updater gets its attributes decrypted and gets as far as signing
            // in, where acquiring a token fails.
            var (exitCode, _, log) = _api.RunUpdater(PowerBIExe, _work, "e1", "PowerBI", "check", _packages);
            Assert.NotEqual(0, exitCode);
            Assert.Contains("PowerBI: Power BI login error", ErrorText);
            Assert.Contains("Error acquiring token", ErrorText);
            Assert.Contains("PowerBI: environment Northwind Live check failed", log);

            (exitCode, _, _) = _api.RunUpdater(PowerBIExe, _work, "e3", "PowerBI", "check", _packages);
            Assert.NotEqual(0, exitCode);
            // For e3 the run fails earlier, at reading the Power BI attributes.
            Assert.Contains("Get Power BI Attributes error", ErrorText);
        }
    }
}
