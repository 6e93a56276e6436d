/*
 * Fetches the list of event lookups from the API "lookup/Events" endpoint.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class LookupEventManager
    {
        private readonly APIManager _apiManager;
        
        /// <summary>
        /// Returns null whenever the API status is not 200, so callers can tell a failed call from
        /// an empty list.
        /// </summary>
        public async Task<List<LookupEventModel>?> GetLookupEvents()
        {
            var lookupEvents = await _apiManager.Get<LookupEventModel>("lookup/Events");
            return lookupEvents.Status == 200 ? lookupEvents.Values : null;
        }
        
        public LookupEventManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
