/*
 * Calls the managers directly against the fixture's API and checks what they return or throw, with
 * no forms involved. Each test builds its managers from the shared APIManager. Changes made to
 * products and releases are visible to other classes in the collection, and the products this
 * class creates are deleted again. TokenFile writes token.json contents with a chosen expiry so
 * that a fresh SystemManager can judge it. UpdaterModel is checked on raw command-line arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Renvivik.Exception.GARRALIA;
using Renvivik.Manager.GARRALIA;
using Renvivik.Model.GARRALIA;
using Xunit;

namespace Renvivik.GARRALIA.Tests
{
    // The manager calls, through the API stand-in
    [Collection("GARRALIA API")]
    public class ManagerTests
    {
        private readonly StandInFixture _api;
        private APIManager APIManager => _api.SystemManager.APIManager;

        public ManagerTests(StandInFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// Builds a three-part token: a fixed first part, the payload JSON in base64url form ('='
        /// padding trimmed, '+' to '-', '/' to '_'), and a dummy last part; only exp, in Unix
        /// seconds, varies.
        /// </summary>
        private static string TokenFile(long exp)
        {
            var payload = JsonConvert.SerializeObject(new { userId = "u1", username = "deployer", exp });
            var token = "e30." + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload)).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".x";
            return JsonConvert.SerializeObject(new { token, refreshToken = "r" });
        }

        [Fact]
        public void TokenIsValidOnlyWhileItsExpiryIsAhead()
        {
            // The fixture's own SystemManager has a valid token and a logging manager.
            Assert.True(_api.SystemManager.IsValidToken);
            Assert.NotNull(_api.SystemManager.LoggingManager);

            var folder = StandInFixture.NewFolder();
            var config = Path.Combine(folder, "config.xml");
            File.Copy(_api.ConfigFilePath, config);
            // The copied config sits in a new folder with no token.json, so its SystemManager has
            // no valid token.
            Assert.False(new SystemManager(new ConfigFileManager(config, true)).IsValidToken);

            // An expiry one minute in the past is refused as well.
            File.WriteAllText(Path.Combine(folder, "token.json"), TokenFile(DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeSeconds()));
            Assert.False(new SystemManager(new ConfigFileManager(config, true)).IsValidToken);

            // With the fixture's token copied next to the config, the token is valid, so the token
            // is read from the config's folder.
            File.Copy(Path.Combine(_api.Folder, "token.json"), Path.Combine(folder, "token.json"), true);
            Assert.True(new SystemManager(new ConfigFileManager(config, true)).IsValidToken);
        }

        [Fact]
        public async Task GroupsAndTheirOrganisationsSortedByName()
        {
            var groups = await new GroupManager(APIManager).GetGroups();
            // Single requires the API to have exactly one group; its organisations come back
            // sorted by name.
            var organisations = await new OrganisationManager(APIManager).GetOrganisationsForGroup(groups.Single().Id);
            Assert.Equal(new[] { "Alder Clinics", "Northwind Health" }, organisations.Select(o => o.Name));
        }

        [Fact]
        public async Task EnvironmentReleaseIsTheLastRecordedForItsProducts()
        {
            var productManager = new ProductManager(APIManager);
            // Setting p5 to release 1 makes 1 (named 2026.1) the latest release recorded for e3's
            // products.
            await productManager.EditProductRelease(new ProductUpdateReleaseModel("p5", 1));
            var release = await new EnvironmentManager(APIManager).GetEnvironmentsRelease("e3");
            Assert.Equal(1, release.Release.Id);
            Assert.Equal("2026.1", release.Release.Name);
        }

        [Fact]
        public async Task ProductsEditedInBulkAndDeleted()
        {
            var productManager = new ProductManager(APIManager);
            var first = await productManager.NewProduct(new ProductInsertModel("pn3", "e3", true));
            var second = await productManager.NewProduct(new ProductInsertModel("pn1", "e3", true));
            // Created with name pn1, the product gets five attributes.
            Assert.Equal(5, second.ProductAttributes.Count);

            // The edits go in under the key "products"; the second product moves from pn1 to pn2.
            var edits = new Dictionary<string, List<ProductUpdateModel>>
            {
                ["products"] = new List<ProductUpdateModel> { new ProductUpdateModel(first.Id, "pn3", "e3", false), new ProductUpdateModel(second.Id, "pn2", "e3", false) }
            };
            var edited = await productManager.EditProducts(edits);
            Assert.All(edited, p => Assert.False(p.BackupFlag));
            // pn2 reads back as WebPortal; with three attributes after the edit, changing the name
            // changes the product's attribute set.
            Assert.Equal("WebPortal", (await productManager.GetProduct(second.Id)).LookupProductName.Code);
            // edited comes back in the order the edits were sent, so index 1 is the second
            // product.
            Assert.Equal(3, edited[1].ProductAttributes.Count);

            await productManager.DeleteProduct(first.Id);
            await productManager.DeleteProduct(second.Id);
            var remaining = await productManager.GetProducts("g1", "o2", "e3");
            // After both deletes, neither product is among e3's products.
            Assert.DoesNotContain(remaining, p => p.Id == first.Id || p.Id == second.Id);
        }

        [Fact]
        public async Task LookupStatuses()
        {
            var statuses = await new LookupStatusManager(APIManager).GetLookupStatuses();
            Assert.Equal(new[] { "Active", "Retired" }, statuses.Select(s => s.Description));
        }

        [Fact]
        public async Task ReleasePackagesListedDownloadedAndOldFoldersDeleted()
        {
            // A file added to the fixture's packages folder is listed for release 1, ahead of the
            // DBPatcher package.
            File.WriteAllText(Path.Combine(_api.PackagesFolder, "WebPortal-2026.1.zip"), "portal package");
            var packageManager = new PackageManager(APIManager);
            var packages = await packageManager.GetPackagesForRelease(1);
            Assert.Equal(new[] { "WebPortal-2026.1.zip", "DBPatcher-2026.1.nupkg" }, packages.Select(p => p.FileName));

            var releaseFolder = StandInFixture.NewFolder();
            var destination = Path.Combine(releaseFolder, "2026.1");
            // The file is downloaded into the folder named after the release, under its own file
            // name.
            await packageManager.DownloadPackageFile(packages[0], destination);
            Assert.Equal("portal package", File.ReadAllText(Path.Combine(destination, "WebPortal-2026.1.zip")));

            packageManager.DeleteOlderReleases(releaseFolder, 1);
            Assert.True(Directory.Exists(destination));
            // The lone release folder survives with 1 and is removed with 0, so the number acts as
            // a count of folders to keep.
            packageManager.DeleteOlderReleases(releaseFolder, 0);
            Assert.False(Directory.Exists(destination));
        }

        [Fact]
        public async Task UniversalLogonRefusedWithoutDBPatcher()
        {
            // Group g1 has no DBPatcher product, so configuring universal logon throws
            // GroupException before anything else.
            var error = await Assert.ThrowsAsync<GroupException>(() => new GroupManager(APIManager).CheckAndConfigureUniversalLogon("g1", null));
            Assert.Equal("DBPatcher not set", error.Message);
        }

        [Fact]
        public async Task APIErrorSurfacesWithTheServersMessage()
        {
            // An unknown environment id surfaces as APIException carrying the server's not-found
            // message.
            var error = await Assert.ThrowsAsync<APIException>(() => new EnvironmentManager(APIManager).GetEnvironment("e404"));
            Assert.Contains("environments e404 not found", error.Message);
        }

        [Fact]
        public async Task DBPatcherDetailsHaveTheDecryptedPassword()
        {
            // e2's details come back with the SQL password decrypted; e3 has no DBPatcher product,
            // so its details are null.
            var details = await new ProductManager(APIManager).GetDBPatcherDetails("g1", "o1", "e2");
            Assert.Equal("cloud-sql", details.DatabaseServer);
            Assert.Equal("Cloud-Pa55", details.SQLUserPassword);
            Assert.Null(await new ProductManager(APIManager).GetDBPatcherDetails("g1", "o2", "e3"));
        }

        [Fact]
        public void UpdaterArgumentsAreCaseInsensitiveAndCommandDefaultsToUpgrade()
        {
            // Argument names match whatever their case; /SKIPUPGRADE with no value sets its flag;
            // with no command given, Command is "upgrade".
            var parameters = new UpdaterModel(new[] { "/environmentid=e1", "/ReleaseId=7", "/SKIPUPGRADE" });
            Assert.Equal(("e1", 7, "upgrade", true, false), (parameters.EnvironmentId, parameters.ReleaseId, parameters.Command, parameters.ShouldSkipUpgrade, parameters.HelpFlag));
            // A lone "/?" sets LogToConsoleFlag.
            Assert.True(new UpdaterModel(new[] { "/?" }).LogToConsoleFlag);
        }
    }
}
