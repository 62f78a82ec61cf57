/*
 * Json.NET payload for one shop URL, serialized under the lower-case key, e.g. {"shopUrl":"x"}.
 */
using Newtonsoft.Json;
using ValvaTec.Hypermedia.WebAccess;

namespace ValvaTec.Hypermedia
{
    [JsonObject]
    public class OfferQuery
    {
        public OfferQuery(string shopUrl)
        {
            ShopUrl = shopUrl;
        }

        [JsonProperty(PropertyName = "shopUrl")]
        public string ShopUrl { get; set; }
    }
}
