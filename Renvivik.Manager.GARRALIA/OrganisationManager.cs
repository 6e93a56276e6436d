/*
 * Reads and updates organisations through the APIManager. Each call returns null unless the API
 * answers with status 200.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Renvivik.Model.GARRALIA;
using Renvivik.Exception.GARRALIA;
using Renvivik.Utilities.GARRALIA;
using System.Net.Http;

namespace Renvivik.Manager.GARRALIA
{
    public class OrganisationManager
    {
        private readonly APIManager _apiManager;

        /// <summary>
        /// The "sort=name,ASC" query asks the API for organisations ordered by name in ascending
        /// order.
        /// </summary>
        public async Task<List<OrganisationModel>?> GetOrganisations()
        {
            var organisations = await _apiManager.Get<OrganisationModel>("organisations?sort=name,ASC");
            return organisations.Status == 200 ? organisations.Values : null;
        }
        
        public async Task<List<OrganisationModel>?> GetOrganisationsForGroup(string groupId)
        {
            // The group id is inserted into the path as given, so "g1" becomes
            // "groups/g1/organisations?sort=name,ASC".
            var url = "groups/" + groupId + "/organisations?sort=name,ASC";
            var organisations = await _apiManager.Get<OrganisationModel>(url);
            return organisations.Status == 200 ? organisations.Values : null;
        }
        
        public async Task<OrganisationModel?> GetOrganisation(string organisationId)
        {
            var url = "organisations/" + organisationId;
            var organisation = await _apiManager.Get<OrganisationModel>(url);
            // A single-record request, so the Value of the response is used rather than Values.
            return organisation.Status == 200 ? organisation.Value : null;
        }
        
        /// <summary>
        /// Sends the update as a JSON PUT to "organisation" and returns the organisation from the
        /// API response. Any status other than 200 gives null.
        /// </summary>
        public async Task<OrganisationModel?> EditOrganisation(OrganisationUpdateModel organisation)
        {
            var json = JsonConvert.SerializeObject(organisation);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            var editOrganisation = await _apiManager.Put<OrganisationModel>("organisation", data);
            return editOrganisation.Status == 200 ? editOrganisation.Value : null;
        }

        public OrganisationManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
