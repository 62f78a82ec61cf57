/*
 * Builds the offers request URI by appending an "offers" segment to entryPoint and adding query
 * parameters. The API client, key and version come from the constructor. The client id, the shop
 * URL and three feature flags come from each call.
 */
using ValvaTec.Common;
using ValvaTec.Hypermedia;
using System;
using System.Collections.Specialized;
using System.Web;

namespace ValvaTec
{
    public class DalrotiaOfferQueryClientQueryStringBuilder : IOfferQueryClientQueryStringBuilder
    {
        private readonly string _apiClient;
        private readonly string _apiKey;
        private readonly string _version;
        public DalrotiaOfferQueryClientQueryStringBuilder(string apiClient, string apiKey, string version)
        {
            _apiClient = apiClient;
            _apiKey = apiKey;
            _version = version;
        }

        public Uri Build(Uri entryPoint, string shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons)
        {
            NameValueCollection qscontent = HttpUtility.ParseQueryString(string.Empty);
            qscontent["apiclient"] = _apiClient;
            qscontent["apikey"] = _apiKey;
            qscontent["rndsnr"] = clientId;
            qscontent["av_version"] = _version;
            qscontent["url"] = shopUrl;
            // The flags are written as lowercase "true" and "false" rather than bool.ToString's
            // "True" and "False".
            qscontent["pc"] = showPriceComparison ? "true" : "false";
            qscontent["sp"] = showSimilarProducts ? "true" : "false";
            qscontent["c"] = showCoupons ? "true" : "false";
            string querystring = qscontent.ToQueryString();

            var builder = new UriBuilder(entryPoint.Append("offers"));
            builder.Query += querystring;
            return builder.Uri;
        }
    }
}
