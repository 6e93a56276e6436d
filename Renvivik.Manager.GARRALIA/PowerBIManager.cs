/*
 * Reads Power BI dashboard lookups and Power BI attributes for a release through the APIManager.
 * Each call returns null on any status other than 200.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class PowerBIManager
    {
        private readonly APIManager _apiManager;
        
        public async Task<List<LookupPowerBIDashboardModel>?> GetEnvironmentDashboards(string environmentId, int releaseId)
        {
            // The release id is formatted into the path, so environment "e1" with release 3
            // requests "environments/e1/releases/3/powerBI".
            var url = string.Format("environments/{0}/releases/{1}/powerBI", environmentId, releaseId);
            var dashboards = await _apiManager.Get<LookupPowerBIDashboardModel>(url);
            return dashboards.Status == 200 ? dashboards.Values : null;
        }
        
        /// <summary>
        /// Builds the full group, organisation, environment, product and release path. The ids are
        /// inserted in the same order as the parameters, and a single record is returned.
        /// </summary>
        public async Task<PowerBIModel?> GetPowerBIAttributes(string groupId, string organisationId, string environmentId, string productId, int releaseId)
        {
            var url = string.Format("groups/{0}/organisations/{1}/environments/{2}/products/{3}/releases/{4}/powerBI", groupId, organisationId, environmentId, productId, releaseId);
            var powerBI = await _apiManager.Get<PowerBIModel>(url);
            return powerBI.Status == 200 ? powerBI.Value : null;
        }
        
        public PowerBIManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
