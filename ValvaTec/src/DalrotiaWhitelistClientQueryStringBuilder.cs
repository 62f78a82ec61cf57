/*
 * Builds the whitelist request URI by appending a "whitelist" segment to entryPoint. Its query
 * holds the constructor's API client, key and version, and the caller's client id, without the
 * shop URL or feature flags the offers builder adds.
 */
using ValvaTec.Common;
using ValvaTec.Hypermedia;
using System;
using System.Collections.Specialized;
using System.Web;

namespace ValvaTec
{
    public class DalrotiaWhitelistClientQueryStringBuilder : IWhitelistClientQueryStringBuilder
    {
        private readonly string _apiClient;
        private readonly string _apiKey;
        private readonly string _version;
        public DalrotiaWhitelistClientQueryStringBuilder(string apiClient, string apiKey, string version)
        {
            _apiClient = apiClient;
            _apiKey = apiKey;
            _version = version;
        }

        /// <summary>
        /// Each call starts from a fresh empty collection, so no parameters carry over between
        /// calls on the same instance.
        /// </summary>
        public Uri Build(Uri entryPoint, string clientId)
        {
            NameValueCollection qscontent = HttpUtility.ParseQueryString(string.Empty);
            qscontent["apiclient"] = _apiClient;
            qscontent["apikey"] = _apiKey;
            qscontent["rndsnr"] = clientId;
            qscontent["av_version"] = _version;
            string querystring = qscontent.ToQueryString();

            var builder = new UriBuilder(entryPoint.Append("whitelist"));
            builder.Query += querystring;
            return builder.Uri;
        }
    }
}
