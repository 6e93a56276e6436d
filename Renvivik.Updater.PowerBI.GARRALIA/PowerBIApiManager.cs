/*
 * Wraps Power BI REST calls behind one authenticated HttpClient. The constructor stores the tenant
 * and user credentials and logs in at once. GetAuthUserCredential gets a token from Microsoft
 * identity with the username and password flow. GetAuthUserToken turns that token into an
 * Authorization header value, and InitialiseHttpClient sets that header and the API base address
 * on the shared client. Get, GetOne, Post, Patch and Delete then reuse that client: they
 * deserialize successful JSON bodies with Json.NET and otherwise throw APIException carrying the
 * raw response body.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Identity.Client;

using Renvivik.Utilities.GARRALIA;
using Renvivik.Exception.GARRALIA;
using Renvivik.Model.GARRALIA;

using Newtonsoft.Json;

namespace Renvivik.Updater.PowerBI.GARRALIA
{
    public class PowerBIApiManager
    {
        private const string PBI_API_URL_BASE = "https://api.powerbi.com/v1.0/myorg/";
        private const string DEFAULT_AUTHORITY_URI = "https://login.microsoftonline.com/";
        private const string GATEWAY_MGMT_ACCESS_SCOPE = "https://analysis.windows.net/powerbi/api/.default";

        private const string DEFAULT_POWER_BI_REDIRECT_URI = "urn:ietf:wg:oauth:2.0:oob";
        private const string DEFAULT_GATEWAY_MGMT_APPLICATION_ID = "YOUR_APPLICATION_ID";

        private readonly string _pbiTenantId;
        private readonly string _pbiUsername;
        private readonly string _pbiPassword;
        private string _authToken;
        private HttpClient _client;

        private async Task<AuthenticationResult> GetAuthUserCredential()
        {
            string authorityUri = DEFAULT_AUTHORITY_URI + _pbiTenantId;

            AuthenticationResult authResult;
            try
            {
                // Initiate an authentication request when using the username/password credentials.
                IPublicClientApplication publicClient = PublicClientApplicationBuilder.Create(DEFAULT_GATEWAY_MGMT_APPLICATION_ID)
                    .WithAuthority(new Uri(authorityUri), true)
                    .WithRedirectUri(DEFAULT_POWER_BI_REDIRECT_URI)
                    .Build();

                // The .default scope requests the permissions already granted to the application
                // for the Power BI API.
                var scopes = new List<string>() { GATEWAY_MGMT_ACCESS_SCOPE };

                var accessTokenRequest = publicClient.AcquireTokenByUsernamePassword(scopes, _pbiUsername, _pbiPassword);

                authResult = await accessTokenRequest.ExecuteAsync();


            }
            catch (AggregateException ex)
            {
                // For an aggregate failure, the innermost exception is read as an MSAL service
                // error so that its HTTP status code and response body go into the message.
                var getBaseEx = ex.GetBaseException();
                MsalServiceException inex = (MsalServiceException)getBaseEx;
                string msg = "Error acquiring token. Usually this is due to an invalid password. Details: " + inex.StatusCode + ": " + inex.ResponseBody;
                throw new APIException(msg);
            }
            catch (System.Exception ex)
            {
                string msg = "Error acquiring token. Usually this is due to an invalid password. Details: " + ex;
                
                throw new APIException(msg);
            }
            return authResult;
        }

        private string GetAuthUserToken()
        {
            string authToken = "";

            var task = GetAuthUserCredential();
            // Blocks until the token request finishes; an APIException thrown inside reaches the
            // caller wrapped in an AggregateException.
            task.Wait();

            // A null result leaves the empty string, which LoginToPowerBI treats as a failed
            // login.
            if (task.Result != null)
            {
                // MSAL builds the header value as the token type followed by the access token,
                // ready to use as the Authorization header.
                authToken = task.Result.CreateAuthorizationHeader();
            }
                
            return authToken;
        }

        private void InitialiseHttpClient()
        {
            //Due to a security update in the Microsoft .Net environment we need to specify force the use TLS1.2
            //If this isn't happening by default and is not actioned older versions of PowerBI will break on the call for a Key
            System.Net.ServicePointManager.SecurityProtocol =
                System.Net.SecurityProtocolType.Tls12;

            _client = new HttpClient();
            _client.BaseAddress = new Uri(PBI_API_URL_BASE);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The header is fixed when the client is built and is sent with every request this
            // instance makes; the shown code does not renew it.
            _client.DefaultRequestHeaders.Add("Authorization", _authToken);
        }

        private void LoginToPowerBI()
        {
            _authToken = GetAuthUserToken();

            // The client is only created after a non-empty token, so the public request methods
            // can rely on _client being set once construction succeeds.
            if (!StringX.IIsNullOrEmpty(_authToken, true))
            {
                InitialiseHttpClient();
            }
            else
            {
                throw new APIException("Unable to authenticate to Power BI");
            }
        }

        public async Task<PowerBIApiModel<T>> Get<T>(string url)
        {

            HttpResponseMessage response = await _client.GetAsync(url);

            string res = response.Content.ReadAsStringAsync().Result;

            if (response.IsSuccessStatusCode)
            {

                return JsonConvert.DeserializeObject<PowerBIApiModel<T>>(res);

            }

            throw new APIException(res);

        }

        /// <summary>
        /// Same flow as Get, but the JSON body is deserialized straight into T.
        /// </summary>
        public async Task<T> GetOne<T>(string url)
        {

            HttpResponseMessage response = await _client.GetAsync(url);

            string res = response.Content.ReadAsStringAsync().Result;

            if (response.IsSuccessStatusCode)
            {

                return JsonConvert.DeserializeObject<T>(res);

            }

            throw new APIException(res);
            
        }

        /// <summary>
        /// A null content sends the POST with no body.
        /// </summary>
        public async Task<T> Post<T>(string url, HttpContent content = null)
        {

            HttpResponseMessage response = await _client.PostAsync(url, content);

            string res = response.Content.ReadAsStringAsync().Result;

            if (response.IsSuccessStatusCode)
            {

                return JsonConvert.DeserializeObject<T>(res);

            }

            throw new APIException(res);

        }

        public async Task<T> Patch<T>(string url, HttpContent content = null)
        {

            // The PATCH request is built by hand and sent through SendAsync, so the client's
            // default Accept and Authorization headers still apply.
            var method = new HttpMethod("PATCH");
            var request = new HttpRequestMessage(method, url);
            request.Content = content;

            HttpResponseMessage response = await _client.SendAsync(request);

            string res = response.Content.ReadAsStringAsync().Result;

            if (response.IsSuccessStatusCode)
            {

                return JsonConvert.DeserializeObject<T>(res);

            }

            throw new APIException(res);

        }

        public async Task Delete(string url)
        {

            HttpResponseMessage response = await _client.DeleteAsync(url);

            // The body is read only to serve as the exception message when the status is not a
            // success.
            string res = response.Content.ReadAsStringAsync().Result;


            if (!response.IsSuccessStatusCode)
            {

                throw new APIException(res);

            }

        }

        /// <summary>
        /// Login runs inside the constructor, so a failed authentication surfaces as an exception
        /// from new and no instance is returned.
        /// </summary>
        public PowerBIApiManager(string tenantId, string username, string password)
        {
            _pbiTenantId = tenantId;
            _pbiUsername = username;
            _pbiPassword = password;

            LoginToPowerBI();
        }


    }
}
