// Stand-in for the product web API (the server the program updates its products from), on 127.0.0.1 with the products of a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using HttpStandIns;
using Newtonsoft.Json.Linq;

namespace ProductServer
{
    /// <summary>
    /// The products file is a JSON array of products as 024's EProductDto writes them (LastUpdated
    /// in UTC), read on each request. POST auth/token {"access_code"} answers a token as plain text,
    /// 401 for another code; the others want "Authorization: Bearer &lt;token&gt;" (else 401):
    /// productsource/checkupdate {"last_update"} answers {"has_updates"} (is a product's LastUpdated
    /// later?), productsource/getproducts answers the file's array.
    /// </summary>
    public class ProductWebApi : HttpStandIn
    {
        private readonly string _productsFile;
        private readonly string _accessCode;
        private readonly HashSet<string> _tokens = new HashSet<string>();

        public ProductWebApi(string productsFile, string accessCode, int port = 0) : base(port)
        {
            _productsFile = productsFile;
            _accessCode = accessCode;
            Start();
        }

        protected override string Answer(HttpListenerRequest request, string body, out HttpStatusCode status)
        {
            status = HttpStatusCode.OK;
            string path = request.Url.AbsolutePath.Trim('/');
            if (path == "auth/token")
            {
                if ((string)Parse(body)["access_code"] != _accessCode)
                {
                    status = HttpStatusCode.Unauthorized;
                    return null;
                }
                string token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                return token;
            }

            if (!_tokens.Contains((request.Headers["Authorization"] ?? string.Empty).Replace("Bearer ", string.Empty)))
            {
                status = HttpStatusCode.Unauthorized;
                return null;
            }
            switch (path)
            {
                case "productsource/checkupdate":
                    DateTime lastUpdate = ToUtc((string)Parse(body)["last_update"]);
                    bool hasUpdates = Parse(File.ReadAllText(_productsFile)).Any(product => ToUtc((string)product["LastUpdated"]) > lastUpdate);
                    return new JObject { ["has_updates"] = hasUpdates }.ToString();
                case "productsource/getproducts":
                    return File.ReadAllText(_productsFile);
                default:
                    status = HttpStatusCode.NotFound;
                    return null;
            }
        }

        private static DateTime ToUtc(string date) => DateTime.Parse(date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }
}
