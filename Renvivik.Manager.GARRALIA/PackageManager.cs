/*
 * Looks up release packages through the API, downloads their files into local folders, and prunes
 * old release folders by creation time. Callers list a release's packages with
 * GetPackagesForRelease and pass each model to DownloadPackageFile. That method fetches the
 * package again by id to get its presigned URL before APIManager does the transfer. Lookups that
 * do not return status 200 give null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class PackageManager
    {
        public string HotfixRootFolder { get; private set; } = "hotfix";
        public string ReleaseRootFolder { get; private set; } = "release";
        private readonly APIManager _apiManager;

        private async Task<PackageModel> GetPackageFile(string packageId)
        {
            var url = "packages/" + packageId;
            var package = await _apiManager.Get<PackageModel>(url);
            return package.Status == 200 ? package.Value : null;
        }

        public async Task<List<PackageModel>> GetPackagesForRelease(int releaseId)
        {
            var url = string.Format("releases/{0}/packages", releaseId);
            var packages = await _apiManager.Get<PackageModel>(url);
            return packages.Status == 200 ? packages.Values : null;
        }

        public void DeleteOlderReleases(string releaseFolder, int days) // removes release folders which are older than 'n' days
        {
            var folders = Directory.GetDirectories(releaseFolder); // assumes releaseFolder contains release to remove only
            foreach (var folder in folders)
            {
                var dirInfo = new DirectoryInfo(folder);
                // With days = 7, a folder created eight days ago falls before now minus seven days
                // and is deleted with all its contents; days = 0 removes every folder created
                // before this moment.
                if (dirInfo.CreationTime < DateTime.Now.AddDays(-days))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        public async Task DownloadPackageFile(PackageModel package, string destinationFolderPath)
        {
            if (!Directory.Exists(destinationFolderPath))
            {
                Directory.CreateDirectory(destinationFolderPath);
            }

            var packageFilepath = Path.Combine(destinationFolderPath, package.FileName);
            // If a file with the same name already exists it is kept and no request is made, so an
            // existing file is never replaced.
            if (!File.Exists(packageFilepath))
            {
                // Any failure in the lookup or the transfer is rethrown as a plain Exception that
                // carries only the original message, so the original exception type and stack
                // trace are lost.
                try
                {
                    var packageFile = await GetPackageFile(package.Id);
                    await _apiManager.DownloadPackage(packageFile.PresignedUrl, packageFilepath);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("Error downloading package file: " + ex.Message);
                }
            }
        }

        public PackageManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
