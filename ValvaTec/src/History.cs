/*
 * Remembers URLs that were suspended, with the UTC time of their latest suspension. IsSuspended
 * reports true only while that time is within HistorySuspendUrlDurationSec. Resume forgets the URL
 * immediately. Suspend and IsSuspended first trim the store to HistoryMaxLength by evicting the
 * oldest entries. All access to the dictionary is serialized by locking on it.
 */
using ValvaTec.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ValvaTec
{
    public class History
    {
        private class Item
        {
            public Uri Url { get; set; }
            public DateTime AccessTime { get; set; }
        }

        private readonly Dictionary<Uri, Item> _items = new Dictionary<Uri, Item>();

        private void Cleanup()
        {
            lock (_items)
            {
                if (_items.Count <= Global.Config.HistoryMaxLength)
                {
                    return;
                }

                // Ordered by time; two suspends within one clock tick may share a time.
                var list = _items.Values.OrderBy(item => item.AccessTime).ToList();

                // With a maximum of 3 and 5 entries, the two oldest entries are removed.
                while (list.Count > Global.Config.HistoryMaxLength)
                {
                    var oldest = list.First();

                    _items.Remove(oldest.Url);
                    list.Remove(oldest);
                }
            }
        }

        public void Suspend(Uri url)
        {
            // Trimming happens before the add, so after this call the store can hold one entry
            // over the maximum until the next trim.
            Cleanup();

            Log.Info($"{url.AbsoluteUri}", "Suspend");
            lock (_items)
            {
                if (!_items.ContainsKey(url))
                {
                    var item = new Item { Url = url };
                    _items.Add(url, item);
                }
                // Suspending a URL that is already stored refreshes its time. That restarts its
                // window and makes it the newest entry for eviction.
                _items[url].AccessTime = DateTime.UtcNow;
            }
        }

        public void Resume(Uri url)
        {
            Log.Info($"{url.AbsoluteUri}", "Resume");
            lock (_items)
            {
                if (_items.ContainsKey(url))
                {
                    _items.Remove(url);
                }
            }
        }

        public bool IsSuspended(Uri url)
        {
            Cleanup();

            lock (_items)
            {
                if (_items.ContainsKey(url))
                {
                    // With a duration of 60 and a suspension at time T, this is true up to T plus
                    // 60 seconds inclusive. An expired entry stays stored until Resume or eviction
                    // removes it, but reports false.
                    if (_items[url].AccessTime.AddSeconds(Global.Config.HistorySuspendUrlDurationSec) >= DateTime.UtcNow)
                    {
                        Log.Verbose($"{url.AbsoluteUri}", "IsSuspended");
                        return true;
                    }
                }
            }

            return false;
        } 
    }
}
