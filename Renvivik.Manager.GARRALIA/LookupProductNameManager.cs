/*
 * Fetches the product name lookups from the API "lookup/productNames" endpoint.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class LookupProductNameManager
    {
        private readonly APIManager _apiManager;
        
        /// <summary>
        /// The result is null when the API status is not 200, which lets callers tell a failed
        /// request apart from an empty list.
        /// </summary>
        public async Task<List<LookupProductNameModel>?> GetLookupProductNames()
        {
            var lookupProductNames = await _apiManager.Get<LookupProductNameModel>("lookup/productNames");
            return lookupProductNames.Status == 200 ? lookupProductNames.Values : null;
        }
        
        public LookupProductNameManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
