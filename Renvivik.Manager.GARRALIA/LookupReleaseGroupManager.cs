/*
 * Reads the list of release group lookups from the API "lookup/releaseGroups" endpoint.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class LookupReleaseGroupManager
    {
        private readonly APIManager _apiManager;
        
        /// <summary>
        /// Returns the list only on status 200. Any other status gives null, which is distinct from
        /// an empty list.
        /// </summary>
        public async Task<List<LookupReleaseGroupModel>?> GetLookupReleaseGroups()
        {
            var lookupReleaseGroups = await _apiManager.Get<LookupReleaseGroupModel>("lookup/releaseGroups");
            return lookupReleaseGroups.Status == 200 ? lookupReleaseGroups.Values : null;
        }
        
        public LookupReleaseGroupManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
