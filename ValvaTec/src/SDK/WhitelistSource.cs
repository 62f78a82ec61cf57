using System;
using System.Linq;
using System.Text.RegularExpressions;
using ValvaTec.Common;
using ValvaTec.Hypermedia;

namespace ValvaTec.SDK
{
    /// <summary>
    /// Loads the allowed shop sites of an offer API through WhitelistQueryClient into a
    /// WhitelistModel and matches pages against it. Each entry's "Regex" property is its URL
    /// pattern; UrlRegex takes its domain from the pattern.
    /// </summary>
    public static class WhitelistSource
    {
        /// <summary>
        /// Blocks; a failed query throws a ProblemException. info is the answer's HTTP info.
        /// </summary>
        public static WhitelistModel Load(WhiteList.ConfigSet config, string clientId, out HttpInfo info)
        {
            var result = new WhitelistQueryClient(config.Resolver, config.QueryStringBuilder, config.WhitelistApiUrl).GetAll(clientId);
            var model = new WhitelistModel();
            foreach (var entry in result.WhitelistEntries)
            {
                var regex = (string)entry.Properties["Regex"];
                model.List.Add(new WhitelistEntry { Regex = regex, Domain = UrlRegex.ExtractDomainFromRegex(regex) });
            }
            info = result.Info;
            return model;
        }

        /// <summary>
        /// The first entry whose pattern matches the page URL (ignoring case), or null.
        /// </summary>
        public static WhitelistEntry Match(WhitelistModel whitelist, Uri url)
        {
            return whitelist.List.FirstOrDefault(e => Regex.IsMatch(url.AbsoluteUri, e.Regex, RegexOptions.IgnoreCase));
        }
    }
}
