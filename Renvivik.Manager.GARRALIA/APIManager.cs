/*
 * Wraps one process-wide HttpClient for JSON calls against the configured base URL, and also
 * downloads files. The first APIManager constructed sets up the shared client's base address,
 * Accept headers, User-Agent and five-minute timeout, and later instances reuse it unchanged. Get,
 * Post, PostSync, Put and the generic Delete read the body as text. On a success status they
 * deserialize it into APIModel<T>; otherwise they throw APIException carrying that text.
 * SetBearerToken changes headers on the shared client, so it affects every instance, while
 * DownloadPackage uses its own short-lived client with retries.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using Renvivik.Exception.GARRALIA;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class APIManager
    {
        /// <summary>
        /// Static, so the base address, headers, token and timeout set on it apply to calls from
        /// every APIManager instance.
        /// </summary>
        private static HttpClient _client;

        public async Task<APIModel<T>> Get<T>(string url)
        {
            HttpResponseMessage response = await _client.GetAsync(url);

            // The body is read before the status check so that on failure its text becomes the
            // APIException message.
            var res = response.Content.ReadAsStringAsync().Result;
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<APIModel<T>>(res);
            }
            else
            {
                throw new APIException(res);
            }
        }

        public async Task<APIModel<T>> Post<T>(string url, HttpContent content = null)
        {
            HttpResponseMessage response = await _client.PostAsync(url, content);

            var res = response.Content.ReadAsStringAsync().Result;
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<APIModel<T>>(res);
            }
            else
            {
                throw new APIException(res);
            }
        }

        /// <summary>
        /// Blocking counterpart of Post: it waits on the request and the body through Result
        /// instead of awaiting, and otherwise behaves the same.
        /// </summary>
        public APIModel<T> PostSync<T>(string url, HttpContent content = null)
        {
            Task<HttpResponseMessage> response = _client.PostAsync(url, content);

            var res = response.Result.Content.ReadAsStringAsync().Result;
            if (response.Result.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<APIModel<T>>(res);
            }
            else
            {
                throw new APIException(res);
            }
        }

        public async Task<APIModel<T>> Put<T>(string url, HttpContent content = null)
        {
            HttpResponseMessage response = await _client.PutAsync(url, content);

            var res = response.Content.ReadAsStringAsync().Result;
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<APIModel<T>>(res);
            }
            else
            {
                throw new APIException(res);
            }
        }

        #region Delete API Methods

        /// <summary>
        /// On success returns only the HTTP status code; the body is read but used only as the
        /// exception message on failure.
        /// </summary>
        public async Task<HttpStatusCode> Delete(string url)
        {
            HttpResponseMessage response = await _client.DeleteAsync(url);

            var res = response.Content.ReadAsStringAsync().Result;
            if (response.IsSuccessStatusCode)
            {
                return response.StatusCode;
            }
            else
            {
                throw new APIException(res);
            }
        }

        /// <summary>
        /// Same request as Delete(url), but deserializes the success body into APIModel&lt;T&gt;.
        /// </summary>
        public async Task<APIModel<T>> Delete<T>(string url)
        {
            HttpResponseMessage response = await _client.DeleteAsync(url);

            var res = response.Content.ReadAsStringAsync().Result;
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<APIModel<T>>(res);
            }
            else
            {
                throw new APIException(res);
            }
        }

        #endregion

        /// <summary>
        /// Sets Authorization on the shared static client, so the token goes out with later calls
        /// from every instance, but not with DownloadPackage.
        /// </summary>
        public void SetBearerToken(string bearerToken)
        {
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
        }

        public async Task DownloadPackage(string url, string destination)
        {
            var retryCount = 0;
            var delay = TimeSpan.FromSeconds(1);

            // A fresh client has no base address or default headers, so url must be absolute, and
            // no bearer token or User-Agent is sent.
            using (HttpClient httpClient = new HttpClient())
            {
                HttpResponseMessage response;

                // Up to three attempts. Each HttpRequestException, including a non-success status
                // raised by EnsureSuccessStatusCode, waits and then doubles the delay. The waits
                // are 1 s and then 2 s, and the third failure throws with the last error as inner
                // exception.
                while (true)
                {
                    try
                    {
                        response = await httpClient.GetAsync(url);
                        response.EnsureSuccessStatusCode();
                        break;
                    }
                    catch (HttpRequestException e)
                    {
                        retryCount++;
                        if (retryCount >= 3)
                        {
                            throw new HttpRequestException("Unable to download package", e);
                        }

                        await Task.Delay(delay);
                        delay = delay + delay;
                    }
                }

                // The response stream is copied into the destination file, which File.Create
                // creates or overwrites.
                using (Stream ms = await response.Content.ReadAsStreamAsync())
                using (FileStream fs = File.Create(destination))
                {
                    await ms.CopyToAsync(fs);
                    fs.Flush();
                }
            }
        }

        public APIManager(ConfigFileManager configFileManager)
        {
            // Only the first constructor configures the client; a later configFileManager with a
            // different BaseUrl has no effect.
            if (_client == null)
            {
                _client = new HttpClient
                {
                    BaseAddress = new Uri(configFileManager.BaseUrl)
                };

                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/download"));
                _client.DefaultRequestHeaders.Add("User-Agent", "GARRALIA");
                _client.Timeout = TimeSpan.FromMinutes(5);
            }
        }
    }
}
