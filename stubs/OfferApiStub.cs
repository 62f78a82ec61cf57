// Stand-in for the offer API. Dalrotia style: GET .../offers and .../whitelist; Brabeza style:
// GET .../queries and .../all. The answer is Siren computed from the request and the catalogue:
// the whitelist entries (class WhitelistEntry, property "Regex"), or for the `url` parameter the
// first catalogue offer whose "match" it contains, with the lists that `pc`, `sp` and `c` ask for:
// the answer's properties are its "Product" (plus "ShopUrl"), entity "offerquery-bestoffer" has its
// "Best", each "offerquery-…list" entity its list's texts with one sub-entity per item. The
// property names are those of the program's BestAndOfferLists model. A POST to .../queries with
// {"shopUrl":…} (the offer answer's "query" action) answers 201 with the Location of that query. "{base}" in the catalogue becomes this
// server's address. An offer's "maxAgeSec" is sent as Cache-Control max-age.
using System;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ValvaTec.Stubs
{
    public class OfferApiStub
    {
        private readonly StubServer m_Server;
        private int m_OfferRequests;

        public OfferApiStub(StubServer server)
        {
            m_Server = server;
        }

        /// <summary>How many offer queries reached the stub.</summary>
        public int OfferRequests => m_OfferRequests;

        public bool Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            JObject siren;
            if (request.HttpMethod == "POST" && path.EndsWith("/queries"))
            {
                var shopUrl = (string)JObject.Parse(body)["shopUrl"];
                response.AddHeader("Location", $"{request.Url.GetLeftPart(UriPartial.Path)}?url={Uri.EscapeDataString(shopUrl)}&pc=true&sp=true&c=true");
                StubServer.Write(response, 201, "text/plain", "");
                return true;
            }
            if (path.EndsWith("/offers") || path.EndsWith("/queries"))
            {
                Interlocked.Increment(ref m_OfferRequests);
                var url = request.QueryString["url"];
                if (string.IsNullOrEmpty(url))
                {
                    StubServer.Problem(response, 400, "Bad Request", "url missing");
                    return true;
                }
                var offer = m_Server.Catalogue["offers"].Children<JObject>()
                    .FirstOrDefault(x => url.IndexOf((string)x["match"], StringComparison.OrdinalIgnoreCase) >= 0);
                siren = Offers(request, offer);
                if (offer?["maxAgeSec"] != null)
                {
                    response.AddHeader("Cache-Control", "max-age=" + (int)offer["maxAgeSec"]);
                }
            }
            else if (path.EndsWith("/whitelist") || path.EndsWith("/all"))
            {
                siren = Whitelist(request);
            }
            else
            {
                return false;
            }
            var text = siren.ToString().Replace("{base}", m_Server.BaseUrl);
            StubServer.Write(response, 200, "application/vnd.siren+json", text);
            return true;
        }

        private static JObject Offers(HttpListenerRequest request, JObject offer)
        {
            var entities = new JArray();
            var siren = new JObject
            {
                ["class"] = new JArray("offerquery"),
                ["properties"] = new JObject { ["ShopUrl"] = request.QueryString["url"] },
                ["entities"] = entities,
                ["links"] = new JArray(new JObject { ["rel"] = new JArray("self"), ["href"] = request.Url.AbsoluteUri }),
                ["actions"] = new JArray(new JObject
                {
                    ["name"] = "query",
                    ["method"] = "POST",
                    ["href"] = request.Url.GetLeftPart(UriPartial.Path).Replace("/offers", "/queries"),
                    ["type"] = "application/json",
                    ["fields"] = new JArray(new JObject { ["name"] = "shopUrl", ["type"] = "text" })
                })
            };
            if (offer == null)
            {
                return siren;
            }
            siren["properties"] = offer["Product"]?.DeepClone() ?? new JObject();
            siren["properties"]["ShopUrl"] = request.QueryString["url"];
            if (offer["Best"] != null)
            {
                entities.Add(new JObject
                {
                    ["class"] = new JArray("bestoffer"),
                    ["rel"] = new JArray("offerquery-bestoffer"),
                    ["properties"] = offer["Best"].DeepClone()
                });
            }
            AddList(entities, request, "pc", offer["PriceComparisonList"], "offerquery-pricecomparisonlist");
            AddList(entities, request, "sp", offer["SimilarProductList"], "offerquery-similarproductlist");
            AddList(entities, request, "c", offer["CouponList"], "offerquery-couponlist");
            return siren;
        }

        private static void AddList(JArray entities, HttpListenerRequest request, string flag, JToken list, string relation)
        {
            if (list == null || request.QueryString[flag] != "true")
            {
                return;
            }
            var properties = (JObject)list.DeepClone();
            var items = properties["Items"] as JArray ?? new JArray();
            properties.Remove("Items");
            entities.Add(new JObject
            {
                ["class"] = new JArray(relation.Substring("offerquery-".Length)),
                ["rel"] = new JArray(relation),
                ["properties"] = properties,
                ["entities"] = new JArray(items.Select(x => new JObject
                {
                    ["class"] = new JArray("item"),
                    ["rel"] = new JArray("item"),
                    ["properties"] = x.DeepClone()
                }))
            });
        }

        private JObject Whitelist(HttpListenerRequest request)
        {
            return new JObject
            {
                ["class"] = new JArray("whitelist"),
                ["entities"] = new JArray(m_Server.Catalogue["whitelist"].Select(x => new JObject
                {
                    ["class"] = new JArray("WhitelistEntry"),
                    ["rel"] = new JArray("item"),
                    ["properties"] = new JObject { ["Regex"] = x.DeepClone() }
                })),
                ["links"] = new JArray(new JObject { ["rel"] = new JArray("self"), ["href"] = request.Url.AbsoluteUri })
            };
        }
    }
}
