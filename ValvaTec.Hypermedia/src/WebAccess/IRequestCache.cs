/*
 * Stores response bodies per URI with an expiry, so repeated resolves can skip the network.
 */
using System;

namespace ValvaTec.Hypermedia.WebAccess
{
    public interface IRequestCache
    {
        bool TryGetFromCache(Uri url, out string response);
        void SetIntoCache(Uri url, string response, TimeSpan maxAge);
        TimeSpan GetCacheDuration(Uri url);
    }
}
