/*
 * Turns client lifecycle, lookup, clickout, pause and crash information into analytics events:
 * each public method builds an event through the factory, fills its properties and queues it with
 * the inherited AddEvent. Only startup, first run, the daily heartbeat, crash reports and shutdown
 * call SendPendingEvents themselves; the other events stay queued until a later send or the
 * CheckPendingEvents call that FrequentEvent makes on each run. FrequentEvent is the periodic
 * driver, and it shares _lastDailyEventTime with DailyEvent to decide when a heartbeat is due.
 * Crash reports are flattened from JSON into one property per line, capped per attribute and
 * truncated per value using the limits in ConfigSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValvaTec.Common;
using JsonPath;
using ValvaTec.SDK;
using System.Threading;

namespace ValvaTec
{
    /// <summary>
    /// Sends analytics events; every event name gets Config.EventNamePrefix prepended.
    /// </summary>
    public class DalrotiaStyleMixPanelRuntimeDataSink : MixPanelClient, IRuntimeDataSink
    {
        /// <summary>
        /// Written only by DailyEvent and compared against the current time in FrequentEvent.
        /// </summary>
        private DateTime _lastDailyEventTime = DateTime.MinValue;

        /// <summary>
        /// The constructor hands this same object to the base class and to the event factory;
        /// assigning a new ConfigSet later changes only what this class reads, since those two were
        /// built with the original.
        /// </summary>
        public ConfigSet Config { get; set; }

        /// <summary>
        /// Created once from the config and used for every event this class builds.
        /// </summary>
        readonly DalrotiaMixPanelEventFactory _eventFactory;

        /// <summary>
        /// ShutdownSleepSec and TimeSource, read below, are inherited from the base ConfigSet
        /// rather than declared here.
        /// </summary>
        public class ConfigSet : MixPanelClient.ConfigSet
        {
            /// <summary>
            /// Just under a day, 23 to 24 hours at random, so heartbeats from many clients do not
            /// line up.
            /// </summary>
            public double MaxDailyEventDelaySec { get; set; } = 3600 * 24 - 3600 * new Random().NextDouble();
            /// <summary>
            /// Empty by default, so event names such as "Start" or "Heartbeat" are sent unchanged.
            /// </summary>
            public string EventNamePrefix { get; set; } = "";
            /// <summary>
            /// Fallback cap for crash report attributes that have no entry in
            /// MaxCrashReportListLinesByAttribute.
            /// </summary>
            public int MaxCrashReportListLines { get; set; } = 30;
            /// <summary>
            /// Per-attribute line caps for crash reports; attributes not listed fall back to
            /// MaxCrashReportListLines.
            /// </summary>
            public Dictionary<string, int> MaxCrashReportListLinesByAttribute { get; set; } = new Dictionary<string, int>()
            {
                { "Config", 80 },
                { "LogLines", 80 },
                { "ExceptionMessages", 10 },
                { "StackTrace", 25 },
                { "StackMethods", 25 },
            };
            /// <summary>
            /// Each crash report value longer than this is cut and ends in "...".
            /// </summary>
            public int MaxCrashReportValueLength { get; set; } = 200;
        }

        public DalrotiaStyleMixPanelRuntimeDataSink(ConfigSet config) : base(config)
        {
            Config = config;
            _eventFactory = new DalrotiaMixPanelEventFactory(config);
        }

        /// <summary>
        /// Dictionary lookups are case-sensitive: "StackTrace" gets 25 and "stacktrace" gets the
        /// default 30.
        /// </summary>
        int GetLineLimitByAttribute(string key)
        {
            int lineLimit = Config.MaxCrashReportListLines;
            if (Config.MaxCrashReportListLinesByAttribute.ContainsKey(key))
            {
                lineLimit = Config.MaxCrashReportListLinesByAttribute[key];
            }

            return lineLimit;
        }

        /// <summary>
        /// Persisted events are loaded before the Start event is queued, so the send that follows
        /// includes them.
        /// </summary>
        public void StartupEvent()
        {
            LoadEventsFromPersistentStorage_NotYet();
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Start");
            AddEvent(e);
            // Sent right away, unlike request and result events, which only queue.
            SendPendingEvents();
        }

        public void ShutdownEvent()
        {
            // Quit is queued first so the final send includes it, and the events are saved only
            // after that send and the sleep.
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Quit");
            AddEvent(e);
            // Waits only when something was actually sent, giving the send time to finish before
            // the process exits.
            if (SendPendingEvents() > 0)
            {
                // For example ShutdownSleepSec 1.5 gives a 1500 ms sleep.
                int minimumDelayMilliseconds = (int)(Config.ShutdownSleepSec * 1000.0);
                Thread.Sleep(minimumDelayMilliseconds);
            }
            SaveEventsToPersistentStorage_NotYet();
        }

        /// <summary>
        /// Sent at once, like StartupEvent, rather than waiting for a later batch.
        /// </summary>
        public void FirstRunEvent()
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "FirstRun");
            AddEvent(e);
            SendPendingEvents();
        }

        /// <summary>
        /// Queued without sending; the previous version comes from global config, not from a
        /// parameter.
        /// </summary>
        public void UpdateEvent()
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Update Success");
            e.Properties["Client Previous Version"] = Global.Config.PreviousVersion;
            AddEvent(e);
        }

        /// <summary>
        /// Reads the pause and feature flags from Global.Config at send time, unlike PausedEvent,
        /// which receives them as arguments.
        /// </summary>
        public void DailyEvent()
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Heartbeat");
            FillPausedAndFeaturesProperties(e, Global.Config.Paused, Global.Config.PausedHalfDay, Global.Config.PausedOneDay, Global.Config.PausedPermanently, Global.Config.ShowPriceComparison, Global.Config.ShowSimilarProducts, Global.Config.ShowCoupons);
            AddEvent(e);
            // Resets the heartbeat timer; the first FrequentEvent fires a heartbeat at once
            // because the timer starts at DateTime.MinValue.
            _lastDailyEventTime = Config.TimeSource.Now();
            SendPendingEvents();
        }

        /// <summary>
        /// Meant to be called repeatedly; how often it runs sets how late a heartbeat can be, since
        /// the due check happens only here.
        /// </summary>
        public void FrequentEvent()
        {
            // With the default delay, a heartbeat goes out roughly once a day, checked each time
            // FrequentEvent runs.
            if ((Config.TimeSource.Now() - _lastDailyEventTime).TotalSeconds > Config.MaxDailyEventDelaySec)
            {
                DailyEvent();
            }
            // Runs on every call, whether or not a heartbeat was due.
            CheckPendingEvents();
        }

        /// <summary>
        /// The status goes in as a string and the duration as a long, so 123.9 is sent as 123.
        /// </summary>
        public void WhitelistLoadedEvent(double requestDuration, int responseStatus, int entryCount)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Whitelist Loaded");
            e.Properties["Response Status"] = responseStatus.ToString();
            e.Properties["Request Duration"] = (long)requestDuration;
            e.Properties["Entry Count"] = entryCount;
            AddEvent(e);
        }

        /// <summary>
        /// The first request is reported under the event name "Signup" instead of "Request".
        /// </summary>
        public void FirstRequestEvent(string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Signup");
            FillContextProperties(e, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser);
            AddEvent(e);
        }

        public void RequestEvent(string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Request");
            FillContextProperties(e, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser);
            AddEvent(e);
        }

        public void ExtractionSuccessfulEvent(string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Extraction Successful");
            FillContextProperties(e, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser);
            AddEvent(e);
        }

        /// <summary>
        /// The Result event is queued for every response, empty or not; sending happens later.
        /// </summary>
        public void ResultEvent(int responseStatus,
            bool responseCached,
            double requestDuration,
            string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser,
            BestAndOfferLists.OfferType resultBestItemType,
            bool resultBestItemHasImage,
            int resultItemsPriceComparisonCount,
            double resultItemsPriceComparisonPriceCheapest,
            int resultItemsSimilarProductsCount,
            int resultItemsCouponsCount)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Result");
            FillResultEvent(e, responseStatus, responseCached, requestDuration, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser, resultBestItemType, resultBestItemHasImage, resultItemsPriceComparisonCount, resultItemsPriceComparisonPriceCheapest, resultItemsSimilarProductsCount, resultItemsCouponsCount);
            AddEvent(e);

            // A second PositiveResult event is added only when at least one offer list is
            // non-empty, alongside the plain Result event.
            if (resultItemsPriceComparisonCount > 0 || resultItemsSimilarProductsCount > 0 || resultItemsCouponsCount > 0)
            {
                var eP = _eventFactory.MakeEvent(Config.EventNamePrefix + "PositiveResult");
                FillResultEvent(eP, responseStatus, responseCached, requestDuration, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser, resultBestItemType, resultBestItemHasImage, resultItemsPriceComparisonCount, resultItemsPriceComparisonPriceCheapest, resultItemsSimilarProductsCount, resultItemsCouponsCount);
                AddEvent(eP);
            }
        }

        /// <summary>
        /// Shared by Result and PositiveResult, so both carry identical properties.
        /// </summary>
        void FillResultEvent(Event e,
            int responseStatus,
            bool responseCached,
            double requestDuration,
            string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser,
            BestAndOfferLists.OfferType resultBestItemType,
            bool resultBestItemHasImage,
            int resultItemsPriceComparisonCount,
            double resultItemsPriceComparisonPriceCheapest,
            int resultItemsSimilarProductsCount,
            int resultItemsCouponsCount)
        {
            // Same conversions as WhitelistLoadedEvent: status as text, duration with the fraction
            // dropped.
            e.Properties["Response Status"] = responseStatus.ToString();
            e.Properties["Response Cached"] = responseCached;
            e.Properties["Request Duration"] = (long)requestDuration;
            FillContextProperties(e, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser);
            e.Properties["Result Best Item Type"] = OfferType2EventValue(resultBestItemType);
            e.Properties["Result Best Item HasImage"] = resultBestItemHasImage;
            e.Properties["Result Items Price Comparison Count"] = resultItemsPriceComparisonCount;
            // A cheapest price of zero or less is left out rather than sent as 0.
            if (resultItemsPriceComparisonPriceCheapest > 0) e.Properties["Result Items Price Comparison Price Cheapest"] = resultItemsPriceComparisonPriceCheapest;
            e.Properties["Result Items Similar Products Count"] = resultItemsSimilarProductsCount;
            e.Properties["Result Items Coupons Count"] = resultItemsCouponsCount;
        }

        /// <summary>
        /// Carries the Result properties without the response fields and the image flag.
        /// </summary>
        public void ImpressionEvent(string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser,
            BestAndOfferLists.OfferType resultBestItemType,
            int resultItemsPriceComparisonCount,
            double resultItemsPriceComparisonPriceCheapest,
            int resultItemsSimilarProductsCount,
            int resultItemsCouponsCount)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Impression");
            FillContextProperties(e, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser);
            e.Properties["Result Best Item Type"] = OfferType2EventValue(resultBestItemType);
            e.Properties["Result Items Price Comparison Count"] = resultItemsPriceComparisonCount;
            if (resultItemsPriceComparisonPriceCheapest > 0) e.Properties["Result Items Price Comparison Price Cheapest"] = resultItemsPriceComparisonPriceCheapest;
            e.Properties["Result Items Similar Products Count"] = resultItemsSimilarProductsCount;
            e.Properties["Result Items Coupons Count"] = resultItemsCouponsCount;
            AddEvent(e);
        }

        /// <summary>
        /// Empty strings and non-positive prices are omitted, so those property keys are absent
        /// instead of blank.
        /// </summary>
        private void FillContextProperties(Event e, string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser)
        {
            if (!string.IsNullOrEmpty(contextRegion)) e.Properties["Context Region"] = contextRegion;
            if (!string.IsNullOrEmpty(contextDomain)) e.Properties["Context Domain"] = contextDomain;
            if (contextPrice > 0) e.Properties["Context Price"] = contextPrice;
            if (!string.IsNullOrEmpty(contextCurrency)) e.Properties["Context Currency"] = contextCurrency;
            if (!string.IsNullOrEmpty(contextBrowser)) e.Properties["Context Browser"] = contextBrowser;
        }

        /// <summary>
        /// Item Position is set for every offer type, including coupons.
        /// </summary>
        public void ClickoutEvent(BestAndOfferLists.OfferType offerType, double savingPercent, string shopName, double offerPrice, string offerCurrency, int itemPosition)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Clickout");
            e.Properties["Type"] = OfferType2EventValue(offerType);
            // The saving percent is sent even when it is 0, for example when the formatted saving
            // could not be parsed.
            if (offerType == BestAndOfferLists.OfferType.PriceComparison) e.Properties["Saving Percent"] = savingPercent;
            // Shop name, price and currency apply only to price comparison and similar products,
            // never to coupons.
            if (offerType == BestAndOfferLists.OfferType.PriceComparison || offerType == BestAndOfferLists.OfferType.SimilarProduct) if (!string.IsNullOrEmpty(shopName)) e.Properties["Shop Name"] = shopName;
            // Unlike shop name and currency, the price is set even when it is 0.
            if (offerType == BestAndOfferLists.OfferType.PriceComparison || offerType == BestAndOfferLists.OfferType.SimilarProduct) e.Properties["Price"] = offerPrice;
            if (offerType == BestAndOfferLists.OfferType.PriceComparison || offerType == BestAndOfferLists.OfferType.SimilarProduct) if (!string.IsNullOrEmpty(offerCurrency)) e.Properties["Currency"] = offerCurrency;
            e.Properties["Item Position"] = itemPosition;
            AddEvent(e);
        }

        /// <summary>
        /// The isPaused flag alone chooses between the two event names; both carry the same
        /// properties.
        /// </summary>
        public void PausedEvent(bool isPaused, bool isPausedHalfDay, bool isPausedOneDay, bool isPausedPermanently, bool isPriceComparison, bool isSimilarProducts, bool isCoupons)
        {
            if (isPaused) ClientDeactivatedEvent(isPaused, isPausedHalfDay, isPausedOneDay, isPausedPermanently, isPriceComparison, isSimilarProducts, isCoupons);
            else ClientActivatedEvent(isPaused, isPausedHalfDay, isPausedOneDay, isPausedPermanently, isPriceComparison, isSimilarProducts, isCoupons);
        }

        public void ClientDeactivatedEvent(bool isPaused, bool isPausedHalfDay, bool isPausedOneDay, bool isPausedPermanently, bool isPriceComparison, bool isSimilarProducts, bool isCoupons)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "ClientDeactivated");
            FillPausedAndFeaturesProperties(e, isPaused, isPausedHalfDay, isPausedOneDay, isPausedPermanently, isPriceComparison, isSimilarProducts, isCoupons);
            AddEvent(e);
        }

        public void ClientActivatedEvent(bool isPaused, bool isPausedHalfDay, bool isPausedOneDay, bool isPausedPermanently, bool isPriceComparison, bool isSimilarProducts, bool isCoupons)
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "ClientActivated");
            FillPausedAndFeaturesProperties(e, isPaused, isPausedHalfDay, isPausedOneDay, isPausedPermanently, isPriceComparison, isSimilarProducts, isCoupons);
            AddEvent(e);
        }

        /// <summary>
        /// Flattens the crash JSON into one property per line, named from the root key plus the
        /// item key or a three-digit index.
        /// </summary>
        public void CrashReportEvent(string json)
        {
            // this produces transient objects, but never mind

            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "CrashReport");

            // The payload is read as a dictionary at the root; only values that are dictionaries
            // or lists become properties, and all other root values are skipped.
            var payload = new Node(json);
            foreach (var rootItem in payload.AsDictionary)
            {
                if (rootItem.Value.IsDictionary)
                {
                    // For example, "Config" allows 80 entries, while an unlisted key such as
                    // "Environment" falls back to 30.
                    int lineLimit = GetLineLimitByAttribute(rootItem.Key);

                    int no = 0;
                    foreach (var item in rootItem.Value.AsDictionary)
                    {
                        // Property names join the root key and the item key, for example "Config
                        // Timeout".
                        e.Properties[string.Format("{0} {1}", rootItem.Key, item.Key)] = item.Value.AsString.Truncate(Config.MaxCrashReportValueLength, "...");
                        no++;
                        // Stops after lineLimit entries and records how many were skipped; with
                        // 100 entries and limit 80 it writes "... 20 more omitted", with 80 nothing.
                        if (no >= lineLimit && no < rootItem.Value.AsDictionary.Count)
                        {
                            // The omitted count uses lineLimit because exactly lineLimit entries
                            // have been written by this point.
                            e.Properties[string.Format("{0} more", rootItem.Key)] = string.Format("... {0} more omitted", rootItem.Value.AsDictionary.Count - lineLimit);
                            break; 
                        }
                    }
                }

                // Removes lines from the middle so both the first and the last lines survive; with
                // limit 25 and 40 lines, 15 are removed starting at index 12 and one marker goes
                // there, giving 26 properties.
                if (rootItem.Value.IsList)
                {
                    int lineLimit = GetLineLimitByAttribute(rootItem.Key);
                    int lineLimitMid = lineLimit / 2;

                    // Copied to a new list so the removals do not alter the parsed payload.
                    var lines = rootItem.Value.AsList.ToArray().ToList();
                    int removedNo = 0;
                    while (lines.Count > lineLimit)
                    {
                        // Each removal at the same index shifts the later lines down, so lines are
                        // dropped from the middle onward until the count equals lineLimit.
                        lines.RemoveAt(lineLimitMid);
                        removedNo++;
                    }
                    if (removedNo > 0)
                    {
                        // The marker adds one line, so a trimmed list yields lineLimit + 1
                        // properties.
                        lines.Insert(lineLimitMid, new Node(Node.Type.String, string.Format("... {0} lines removed ...", removedNo)));
                    }

                    int no = 0;
                    foreach (var item in lines)
                    {
                        // The D3 index keeps property names sorting in list order up to 999 lines.
                        e.Properties[rootItem.Key + " " + no.ToString("D3")] = item.AsString.Truncate(Config.MaxCrashReportValueLength, "...");
                        no++;
                    }
                }
            }

            AddEvent(e);
            // Sent at once instead of waiting for the next periodic check.
            SendPendingEvents();
        }

        /// <summary>
        /// Paused Type is derived from the pause flags; the three feature flags are copied as they
        /// are.
        /// </summary>
        private void FillPausedAndFeaturesProperties(Event e, bool isPaused, bool isPausedHalfDay, bool isPausedOneDay, bool isPausedPermanently, bool isPriceComparison, bool isSimilarProducts, bool isCoupons)
        {
            e.Properties["Paused"] = isPaused;
            e.Properties["Paused Type"] = GetPausedTypeAsEventValue(isPaused, isPausedHalfDay, isPausedOneDay, isPausedPermanently);
            e.Properties["Activated Items Price Comparison"] = isPriceComparison;
            e.Properties["Activated Items Similar Products"] = isSimilarProducts;
            e.Properties["Activated Items Coupons"] = isCoupons;
        }

        /// <summary>
        /// Any type not listed here becomes an empty string in the event.
        /// </summary>
        private string OfferType2EventValue(BestAndOfferLists.OfferType type)
        {
            switch (type)
            {
                case BestAndOfferLists.OfferType.PriceComparison: return "pricecomparison";
                case BestAndOfferLists.OfferType.SimilarProduct: return "similarproduct";
                case BestAndOfferLists.OfferType.Coupon: return "coupon";
                default: return "";
            }
        }

        /// <summary>
        /// The half-day flag is checked first, so if several flags are set, "12h" takes precedence
        /// over "24h" and "permanently".
        /// </summary>
        private string GetPausedTypeAsEventValue(bool isPaused, bool isPausedHalfDay, bool isPausedOneDay, bool isPausedPermanently)
        {
            // A pause with none of the three duration flags set is reported as "unknown".
            if (isPaused)
            {
                if (isPausedHalfDay) return "12h";
                else if (isPausedOneDay) return "24h";
                else if (isPausedPermanently) return "permanently";
            }
            else return "none";
            return "unknown";
        }
    }
}
