/*
 * Builds the whitelist request URI from the entry point plus an "all" segment, with only the fixed
 * datasource parameter in its query.
 */
using System.Web;
using ValvaTec.Common;
using ValvaTec.Hypermedia;

namespace ValvaTec
{
    public class BrabezaWhitelistClientQueryStringBuilder : IWhitelistClientQueryStringBuilder
    {
        public System.Uri Build(System.Uri entryPoint, string clientId)
        {
            var queryParams = HttpUtility.ParseQueryString(string.Empty);

            queryParams["datasource"] = "billiger";

            string queryParamsString = queryParams.ToQueryString();

            // Append adds the path segment to the entry point, and the query string is attached
            // afterwards on the builder.
            var whitelistListUrisBaseBuilder = new System.UriBuilder(entryPoint.Append("all"));
            whitelistListUrisBaseBuilder.Query += queryParamsString;

            return whitelistListUrisBaseBuilder.Uri;
        }
    }
}
