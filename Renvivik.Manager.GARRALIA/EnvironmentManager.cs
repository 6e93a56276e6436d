/*
 * Maps environment operations onto REST paths relative to the shared APIManager base address. Each
 * method returns the payload only when the Status inside the returned APIModel matches the
 * expected code: 200 for reads and edits, 201 for creation. Any other Status gives null. A
 * non-success HTTP response does not reach these checks, because APIManager throws APIException
 * first.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using Renvivik.Model.GARRALIA;
using Renvivik.Exception.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class EnvironmentManager
    {
        private readonly APIManager _apiManager;

        public async Task<List<EnvironmentModel>> GetEnvironmentsForOrganisation(string groupId, string organisationId)
        {
            var url = "groups/" + groupId + "/organisations/" + organisationId;

            // Values holds the list; for example, groupId g1 and organisationId o1 request
            // groups/g1/organisations/o1.
            var environments = await _apiManager.Get<EnvironmentModel>(url);

            //Check status is 200
            return environments.Status == 200 ? environments.Values : null;
        }

        public async Task<EnvironmentModel> GetEnvironment(string environmentId)
        {
            var url = "environments/" + environmentId;

            var environment = await _apiManager.Get<EnvironmentModel>(url);

            //Check status is 200
            return environment.Status == 200 ? environment.Value : null;
        }

        /// <summary>
        /// The model is serialized to JSON and posted to environment; a Status of 200 still gives
        /// null here, because only 201 counts as created.
        /// </summary>
        public async Task<EnvironmentModel> NewEnvironment(EnvironmentInsertModel environment)
        {
            var json = JsonConvert.SerializeObject(environment);
            var data = new StringContent(json, Encoding.UTF8, "application/json");

            var newEnvironment = await _apiManager.Post<EnvironmentModel>("environment", data);

            //Check status is 201
            return newEnvironment.Status == 201 ? newEnvironment.Value : null;
        }

        public async Task<EnvironmentModel> EditEnvironment(EnvironmentUpdateModel environment)
        {
            var json = JsonConvert.SerializeObject(environment);
            var data = new StringContent(json, Encoding.UTF8, "application/json");

            // Edits PUT to the same environment path that creation posts to.
            var editEnvironment = await _apiManager.Put<EnvironmentModel>("environment", data);

            //Check status is 200
            return editEnvironment.Status == 200 ? editEnvironment.Value : null;
        }


        public async Task<EnvironmentReleaseModel> GetEnvironmentsRelease(string environmentId)
        {
            // For example, environmentId e7 requests environments/e7/release.
            var url = "environments/" + environmentId + "/release";

            var environmentRelease = await _apiManager.Get<EnvironmentReleaseModel>(url);

            //Check status is 200
            return environmentRelease.Status == 200 ? environmentRelease.Value : null;
        }

        #region Constructors
        public EnvironmentManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }

        #endregion
    }
}
