using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
    /// <summary>
    /// Receives usage events; each method reports one kind of event with its measured context.
    /// </summary>
    public interface IRuntimeDataSink
    {
        void StartupEvent();

        void ShutdownEvent();

        void FirstRunEvent();

        void UpdateEvent();

        void DailyEvent();

        void FrequentEvent();

        /// <summary>
        /// requestDuration and responseStatus describe the whitelist download; entryCount is how
        /// many entries it yielded.
        /// </summary>
        void WhitelistLoadedEvent(double requestDuration, int responseStatus, int entryCount);

        /// <summary>
        /// Same context fields as RequestEvent, raised for the first request only.
        /// </summary>
        void FirstRequestEvent(
            string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser);

        void RequestEvent(
            string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser);

        void ExtractionSuccessfulEvent(
            string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser);

        /// <summary>
        /// The context block matches RequestEvent, so a result can be matched to its request by
        /// those fields.
        /// </summary>
        void ResultEvent(
            int responseStatus,
            bool responseCached,
            double requestDuration,

            string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser,

            OfferType resultBestItemType,
            bool resultBestItemHasImage,

            int resultItemsPriceComparisonCount,
            double resultItemsPriceComparisonPriceCheapest,
            int resultItemsSimilarProductsCount,
            int resultItemsCouponsCount);

        void ImpressionEvent(
            string contextRegion,
            string contextDomain,
            double contextPrice,
            string contextCurrency,
            string contextBrowser,

            OfferType resultBestItemType,

            int resultItemsPriceComparisonCount,
            double resultItemsPriceComparisonPriceCheapest,
            int resultItemsSimilarProductsCount,
            int resultItemsCouponsCount);

        void ClickoutEvent(
            OfferType offerType,
            double savingPercent,
            string shopName,
            double offerPrice,
            string offerCurrency,
            int itemPosition);

        /// <summary>
        /// Reports the pause durations alongside which offer kinds are enabled.
        /// </summary>
        void PausedEvent(
            bool isPaused,
            bool isPausedHalfDay,
            bool isPausedOneDay,
            bool isPausedPermanently,

            bool isPriceComparison,
            bool isSimilarProducts,
            bool isCoupons);

        /// <summary>
        /// The crash report is passed through as a prebuilt JSON string.
        /// </summary>
        void CrashReportEvent(string json);
    }
}
