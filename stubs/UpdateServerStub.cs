// Stand-in for the update server: POST /update with the JSON {"method":"getUpdateUrl","params":
// {"productId":..,"productVersion":..}} is answered with {"server":..,"filename":..} when the
// catalogue's "updates" hold a newer version for that productId, else with {"error":{..}}.
// GET /update/FILENAME serves the file of that name from the updates folder beside the stub.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ValvaTec.Stubs
{
    public class UpdateServerStub
    {
        private readonly StubServer m_Server;

        public UpdateServerStub(StubServer server)
        {
            m_Server = server;
        }

        public bool Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath;
            if (!path.StartsWith("/update"))
            {
                return false;
            }
            var updates = (m_Server.Catalogue["updates"] as JArray ?? new JArray()).OfType<JObject>();

            if (request.HttpMethod == "GET" && path.StartsWith("/update/"))
            {
                var name = path.Substring("/update/".Length);
                if (!updates.Any(u => (string)u["filename"] == name))
                {
                    StubServer.Problem(response, 404, "Not Found", name);
                    return true;
                }
                var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updates", name);
                StubServer.Write(response, 200, "application/octet-stream", File.ReadAllBytes(file));
                return true;
            }

            var query = JObject.Parse(body);
            var param = query["params"] as JObject ?? new JObject();
            Version asked;
            var newest = updates
                .Where(u => (int?)u["productId"] == (int?)param["productId"])
                .OrderByDescending(u => new Version((string)u["version"]))
                .FirstOrDefault();
            JObject answer;
            if ((string)query["method"] != "getUpdateUrl")
            {
                answer = Error(1, $"Unknown method {query["method"]}");
            }
            else if (newest == null || !Version.TryParse((string)param["productVersion"], out asked))
            {
                answer = Error(2, $"Unknown product {param["productId"]} {param["productVersion"]}");
            }
            else if (new Version((string)newest["version"]) <= asked)
            {
                answer = Error(3, $"No update: {asked} is the newest");
            }
            else
            {
                answer = new JObject { ["server"] = m_Server.BaseUrl + "update/", ["filename"] = newest["filename"] };
            }
            StubServer.Write(response, 200, "application/json", answer.ToString());
            return true;
        }

        private static JObject Error(int code, string message)
        {
            return new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } };
        }
    }
}
