/*
 * Builds the offer-query request URI by appending a "queries" segment to the entry point and
 * attaching a query string with the shop URL, client id, three feature flags and a fixed
 * datasource value.
 */
using System.Web;
using ValvaTec.Common;
using ValvaTec.Hypermedia;

namespace ValvaTec
{
    public class BrabezaOfferQueryClientQueryStringBuilder : Hypermedia.IOfferQueryClientQueryStringBuilder
    {
        public System.Uri Build(System.Uri entryPoint, string shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons)
        {
            // An empty parsed collection gives a writable name/value set, and assigning by key
            // replaces a value rather than adding a duplicate.
            var queryParams = HttpUtility.ParseQueryString(string.Empty);

            queryParams["url"] = shopUrl;
            // Each flag is written as the literal lowercase text true or false and never omitted,
            // so all three keys are present even when a feature is off.
            queryParams["pc"] = showPriceComparison ? "true" : "false"; // Price Comparison
            queryParams["sp"] = showSimilarProducts ? "true" : "false"; // Similar Products
            queryParams["c"] = showCoupons ? "true" : "false"; // Coupons
            queryParams["client_id"] = clientId;
            queryParams["datasource"] = "billiger";

            string queryParamsString = queryParams.ToQueryString();

            var offerListUrisBaseBuilder = new System.UriBuilder(entryPoint.Append("queries"));
            offerListUrisBaseBuilder.Query += queryParamsString;

            return offerListUrisBaseBuilder.Uri;
        }
    }
}
