/*
 * Fetches the event type lookups from "lookup/EventTypes". These are the records LoggingManager
 * matches against a log level's name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class LookupEventTypeManager
    {
        private readonly APIManager _apiManager;
        
        /// <summary>
        /// Any status other than 200 gives null rather than an empty list.
        /// </summary>
        public async Task<List<LookupEventTypeModel>?> GetLookupEventTypes()
        {
            var lookupEventTypes = await _apiManager.Get<LookupEventTypeModel>("lookup/EventTypes");
            return lookupEventTypes.Status == 200 ? lookupEventTypes.Values : null;
        }
        
        public LookupEventTypeManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
