// Stand-in for the results REST API (where the program exports saved analyses), on 127.0.0.1.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using HttpStandIns;
using Newtonsoft.Json.Linq;

namespace ResultsApi
{
    /// <summary>
    /// A POST whose headers carry every configured credential (header name and value) is added to
    /// the received file (a JSON array of the bodies) and answered with the status "Success"; any
    /// other gets 401 and the status "Unauthorized".
    /// </summary>
    public class ResultsServer : HttpStandIn
    {
        private readonly string _receivedFile;
        private readonly IDictionary<string, string> _credentials;

        public ResultsServer(string receivedFile, IDictionary<string, string> credentials, int port = 0) : base(port)
        {
            _receivedFile = receivedFile;
            _credentials = credentials;
            Start();
        }

        protected override string Answer(HttpListenerRequest request, string body, out HttpStatusCode status)
        {
            status = _credentials.All(c => request.Headers[c.Key] == c.Value) ? HttpStatusCode.OK : HttpStatusCode.Unauthorized;
            if (status == HttpStatusCode.OK)
            {
                var received = File.Exists(_receivedFile) ? (JArray)Parse(File.ReadAllText(_receivedFile)) : new JArray();
                received.Add(Parse(body));
                File.WriteAllText(_receivedFile, received.ToString());
            }
            return new JObject { ["origin"] = "ResultsApi", ["status"] = status == HttpStatusCode.OK ? "Success" : "Unauthorized", ["code"] = (int)status }.ToString();
        }
    }
}
