/*
 * Fetches the status lookups from the API "lookup/statuses" endpoint.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class LookupStatusManager
    {
        private readonly APIManager _apiManager;
        
        /// <summary>
        /// A status other than 200 gives null, so a failed request differs from an empty list.
        /// </summary>
        public async Task<List<LookupStatusModel>?> GetLookupStatuses()
        {
            var lookupStatus = await _apiManager.Get<LookupStatusModel>("lookup/statuses");
            return lookupStatus.Status == 200 ? lookupStatus.Values : null;
        }
        
        public LookupStatusManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
