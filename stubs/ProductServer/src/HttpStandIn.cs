// Stand-in part shared by stubs/ProductServer and stubs/ResultsApi (the product web API and the results REST API): a small HTTP server on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HttpStandIns
{
    /// <summary>
    /// Answers each request with the status and text that <see cref="Answer"/> gives, one request
    /// at a time.
    /// </summary>
    public abstract class HttpStandIn : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// The address with its trailing slash, e.g. http://127.0.0.1:5000/.
        /// </summary>
        public string Url { get; }

        /// <param name="port">0 takes a free port.</param>
        protected HttpStandIn(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
        }

        protected void Start()
        {
            _listener.Start();
            Task.Run(ServeAsync);
        }

        protected abstract string Answer(HttpListenerRequest request, string body, out HttpStatusCode status);

        /// <summary>
        /// JSON as written, with dates left as their text.
        /// </summary>
        protected static JToken Parse(string json) => JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        private async Task ServeAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request, body, out HttpStatusCode status) ?? string.Empty);
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
