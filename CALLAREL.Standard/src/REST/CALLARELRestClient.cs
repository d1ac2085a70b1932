/*
 * Posts a RestContainer as JSON to a configured endpoint and reports whether the response status
 * matches a localized success text. The constructor builds one RestClient from the configured
 * request URL, and every post reuses it until Dispose releases it. Each post stamps the container
 * with the API reference and a static version, serializes it indented, adds up to three headers
 * with decrypted values, and reads the deserialized response. The async variant runs the same
 * synchronous post on a thread-pool task.
 */
using JALDATIX.Standard.Helpers;
using Newtonsoft.Json;
using RestSharp;
using CALLAREL.DataModel.REST.Responses;
using CALLAREL.DataModel.Serializables;
using CALLAREL.Localization;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.REST
{
    public class CALLARELRestClient : ISCSRestClient, IDisposable
    {
        private RestClient _client;

        private RestApiConfiguration _apiConfig;

        public CALLARELRestClient(RestApiConfiguration apiConfig)
        {
            _apiConfig = apiConfig;

            RestClientOptions options = new RestClientOptions(_apiConfig.RequestUrl)
            {
            };

            _client = new RestClient(options);
        }

        public Task<bool> PostRestContainerAsync(RestContainer container)
        {
            return Task.Run(() =>
            {
                return PostRestContainer(container);
            });
        }

        public bool PostRestContainer(RestContainer container)
        {
            // The container is changed in place before serialization, so these values appear in
            // the JSON that is sent.
            container.SetApiReference(_apiConfig.ApiReference);
            container.SetJsonVersion(CALLARELStaticVersion.Version);

            JsonSerializer serializer = new JsonSerializer();
            serializer.Converters.Add(new Newtonsoft.Json.Converters.JavaScriptDateTimeConverter());
            serializer.NullValueHandling = NullValueHandling.Include;

            string jsonResult = JsonConvert.SerializeObject(container, Newtonsoft.Json.Formatting.Indented);

            RestRequest request = new RestRequest();

            // A pair becomes a header only when its ContainsBoth check passes, so pairs that fail
            // it are skipped.
            AddHeaders(request, _apiConfig.User);
            AddHeaders(request, _apiConfig.Password);
            AddHeaders(request, _apiConfig.Token);

            request.AddStringBody(jsonResult, DataFormat.Json);

            // Data is null when the response can't be deserialized, and the null-conditional check
            // below then returns false.
            RestApiResponse result = _client.ExecutePost<RestApiResponse>(request).Data;

            // Both sides are lowered, so the status casing doesn't matter.
            if (result?.Status != null && result.Status.ToLower().Equals(LB.TransmissionSuccess.ToLower()))
            {
                return true;
            }

            return false;
        }

        private void AddHeaders(RestRequest request, RestKeyValuePair keyValue)
        {
            if (keyValue.ContainsBoth)
            {
                // The stored value goes through DecryptString before it becomes the header value.
                request.AddHeader(keyValue.Key, EncryptionHelper.DecryptString(keyValue.Value));
            }
        }

        public void Dispose()
        {
            _client?.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
