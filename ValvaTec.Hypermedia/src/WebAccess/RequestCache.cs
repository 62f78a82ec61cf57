/*
 * In-memory cache of response bodies keyed by URI, each with an absolute expiry time. All access
 * goes through a lock on the dictionary. Lookups sometimes sweep out every expired entry, and an
 * expired entry found by a lookup is removed at once.
 */
using System;
using System.Collections.Generic;

namespace ValvaTec.Hypermedia.WebAccess
{
    public class RequestCache : IRequestCache
    {
        readonly Dictionary<Uri, CacheEntry> m_Cache = new Dictionary<Uri, CacheEntry>();
        /// <summary>
        /// Starts a day in the past, so the first lookup always sweeps.
        /// </summary>
        private DateTimeOffset m_LastCleanup = DateTimeOffset.Now.AddDays(-1);
        private readonly TimeSpan m_MaxCleanupDelay = TimeSpan.FromMinutes(1);
        /// <summary>
        /// The sweep also runs early once there are more than 50 entries, e.g. 51 entries trigger
        /// it even ten seconds after the last sweep.
        /// </summary>
        private readonly int m_MaxCleanupCacheEntries = 50;

        public bool TryGetFromCache(Uri url, out string response)
        {
            lock (m_Cache)
            {
                DoSmartCleanup();
                CacheEntry entry;
                if(m_Cache.TryGetValue(url, out entry))
                {
                    if(entry.IsValidFromDate())
                    {
                        response = entry.Content;
                        return true;
                    }
                    // An expired hit is removed and reported as a miss with an empty string.
                    m_Cache.Remove(url);
                }
            }
            response = string.Empty;
            return false;
        }

        public void SetIntoCache(Uri url, string response, TimeSpan maxAge)
        {
            lock (m_Cache)
            {
                // Overwrites any existing entry; a zero maxAge gives an entry that is valid only
                // at the instant it was stored.
                m_Cache[url] = new CacheEntry
                {
                    ExpirationDate = DateTimeOffset.Now.Add(maxAge),
                    Content = response
                };
            }
        }

        public TimeSpan GetCacheDuration(Uri url)
        {
            lock (m_Cache)
            {
                CacheEntry entry;
                if (m_Cache.TryGetValue(url, out entry))
                {
                    // Returns the remaining time, e.g. about 30 seconds for an expiry 30 seconds
                    // away; it is negative for an expired entry not yet swept and zero when the
                    // URI is absent.
                    return entry.ExpirationDate - DateTimeOffset.Now;
                }
            }
            return TimeSpan.Zero;
        }

        private void DoSmartCleanup()
        {
            // Monitor locks are re-entrant, so taking the lock again when called from
            // TryGetFromCache does not deadlock.
            lock (m_Cache)
            {
                if (DateTimeOffset.Now - m_LastCleanup > m_MaxCleanupDelay || m_Cache.Count > m_MaxCleanupCacheEntries)
                {
                    m_LastCleanup = DateTimeOffset.Now;
                    var expiredEntries = new List<Uri>();
                    foreach (var cacheEntry in m_Cache)
                    {
                        if (!cacheEntry.Value.IsValidFromDate())
                        {
                            expiredEntries.Add(cacheEntry.Key);
                        }
                    }
                    // Keys are collected first because removing from a Dictionary while
                    // enumerating it throws.
                    foreach (var url in expiredEntries)
                    {
                        m_Cache.Remove(url);
                    }
                }
            }
        }
        class CacheEntry
        {
            public DateTimeOffset ExpirationDate { get; set; }
            public string Content { get; set; }

            public bool IsValidFromDate()
            {
                // The comparison is inclusive: an entry is still valid at its exact expiry
                // instant.
                return DateTimeOffset.Now <= ExpirationDate;
            }
        }
    }
}
