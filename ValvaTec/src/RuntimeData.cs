/*
 * Wraps another IRuntimeDataSink so that reporting an event can never throw into the caller. Every
 * event method forwards its arguments unchanged to the current Sink inside a try block. Any
 * exception from the sink is caught, logged as a warning and then discarded. When Sink is null,
 * each call does nothing. No state is kept apart from the Sink reference, and the methods can be
 * called in any order.
 */
using System;
using System.Web;
using System.Runtime.CompilerServices;
using ValvaTec.Common;
using ValvaTec.SDK;

namespace ValvaTec
{
    public class RuntimeData : IRuntimeDataSink
    {
        /// <summary>
        /// Read afresh on every event call, so assigning a new sink, or null, takes effect from the
        /// next call on. Null simply turns all forwarding into a no-op.
        /// </summary>
        public IRuntimeDataSink Sink { get; set; }

        /// <summary>
        /// A null sink is accepted here without a check, because each method guards with the
        /// null-conditional call.
        /// </summary>
        public RuntimeData(IRuntimeDataSink sink)
        {
            Sink = sink;
        }

        /// <summary>
        /// CallerMemberName fills action with the name of the forwarding method, so a failure
        /// inside ClickoutEvent is logged with the source "RuntimeData.ClickoutEvent". Only the
        /// exception message is logged, not its type or stack trace.
        /// </summary>
        private void HandleException(Exception ex, [CallerMemberName]string action = "")
        {
            Log.Warning(ex.Message, String.Format("RuntimeData.{0}", action));
        }

        /// <summary>
        /// The lifecycle events carry no data; the catch covers only what the sink itself throws
        /// during the call.
        /// </summary>
        public void StartupEvent()
        {
            try { Sink?.StartupEvent(); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void ShutdownEvent()
        {
            try { Sink?.ShutdownEvent(); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void FirstRunEvent()
        {
            try { Sink?.FirstRunEvent(); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void UpdateEvent()
        {
            try { Sink?.UpdateEvent(); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void DailyEvent()
        {
            try { Sink?.DailyEvent(); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void FrequentEvent()
        {
            try { Sink?.FrequentEvent(); }
            catch (Exception ex) { HandleException(ex); }
        }

        /// <summary>
        /// The data events do no validation or conversion here, so any range checks on durations,
        /// statuses or counts are left to the sink.
        /// </summary>
        public void WhitelistLoadedEvent(double requestDuration, int responseStatus, int entryCount)
        {
            try { Sink?.WhitelistLoadedEvent(requestDuration, responseStatus, entryCount); }
            catch (Exception ex) { HandleException(ex); }
        }
        /// <summary>
        /// FirstRequestEvent, RequestEvent and ExtractionSuccessfulEvent share the same five
        /// context arguments and pass them on in the same order.
        /// </summary>
        public void FirstRequestEvent(string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser)
        {
            try { Sink?.FirstRequestEvent(contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void RequestEvent(string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser)
        {
            try { Sink?.RequestEvent(contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void ExtractionSuccessfulEvent(string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser)
        {
            try { Sink?.ExtractionSuccessfulEvent(contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser); }
            catch (Exception ex) { HandleException(ex); }
        }
        /// <summary>
        /// The fourteen arguments are passed positionally, so if the interface signature is
        /// reordered, this call must be kept in step with it.
        /// </summary>
        public void ResultEvent(int responseStatus, bool responseCached, double requestDuration, string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser, BestAndOfferLists.OfferType resultBestItemType, bool resultBestItemHasImage, int resultItemsPriceComparisonCount, double resultItemsPriceComparisonPriceCheapest, int resultItemsSimilarProductsCount, int resultItemsCouponsCount)
        {
            try { Sink?.ResultEvent(responseStatus, responseCached, requestDuration, contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser, resultBestItemType, resultBestItemHasImage, resultItemsPriceComparisonCount, resultItemsPriceComparisonPriceCheapest, resultItemsSimilarProductsCount, resultItemsCouponsCount); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void ImpressionEvent(string contextRegion, string contextDomain, double contextPrice, string contextCurrency, string contextBrowser, BestAndOfferLists.OfferType resultBestItemType, int resultItemsPriceComparisonCount, double resultItemsPriceComparisonPriceCheapest, int resultItemsSimilarProductsCount, int resultItemsCouponsCount)
        {
            try { Sink?.ImpressionEvent(contextRegion, contextDomain, contextPrice, contextCurrency, contextBrowser, resultBestItemType, resultItemsPriceComparisonCount, resultItemsPriceComparisonPriceCheapest, resultItemsSimilarProductsCount, resultItemsCouponsCount); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void ClickoutEvent(BestAndOfferLists.OfferType offerType, double savingPercent, string shopName, double offerPrice, string offerCurrency, int itemPosition)
        {
            try { Sink?.ClickoutEvent(offerType, savingPercent, shopName, offerPrice, offerCurrency, itemPosition); }
            catch (Exception ex) { HandleException(ex); }
        }
        public void PausedEvent(bool isPaused, bool isPausedHalfDay, bool isPausedOneDay, bool isPausedPermanently, bool isPriceComparison, bool isSimilarProducts, bool isCoupons)
        {
            try { Sink?.PausedEvent(isPaused, isPausedHalfDay, isPausedOneDay, isPausedPermanently, isPriceComparison, isSimilarProducts, isCoupons); }
            catch (Exception ex) { HandleException(ex); }
        }
        /// <summary>
        /// The JSON text goes to the sink as it is. If the sink fails, the report is dropped and
        /// only the warning remains.
        /// </summary>
        public void CrashReportEvent(String json)
        {
            try { Sink?.CrashReportEvent(json); }
            catch (Exception ex) { HandleException(ex); }
        }
    }
}
