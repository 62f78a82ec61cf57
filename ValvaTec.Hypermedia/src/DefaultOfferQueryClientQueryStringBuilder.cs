using System;
using System.Linq;
using System.Web;
using ValvaTec.Common;

namespace ValvaTec.Hypermedia
{
    /// <summary>
    /// Builds the offer query URI from the entry point: "queries" is appended as a path segment and
    /// the four options go into the query string.
    /// </summary>
    public class DefaultOfferQueryClientQueryStringBuilder : IOfferQueryClientQueryStringBuilder
    {
        public Uri Build(Uri entryPoint,string shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts,bool showCoupons)
        {
            // Parsing an empty string yields an HttpValueCollection, which URL-encodes the values
            // when it is turned back into a string.
            var queryStringParams = HttpUtility.ParseQueryString(String.Empty);
            queryStringParams["url"] = shopUrl;
            queryStringParams["pc"] = showPriceComparison ? "true" : "false";
            queryStringParams["sp"] = showSimilarProducts ? "true" : "false";
            queryStringParams["c"] = showCoupons ? "true" : "false";
            var queryString = queryStringParams.ToQueryString();

            var uriBuilder = new UriBuilder(entryPoint.Append("queries"));
            // Any query already on the entry point is kept, so the built parameters come after it.
            uriBuilder.Query = uriBuilder.Query + queryString;
            return uriBuilder.Uri;
        }
    }
}
