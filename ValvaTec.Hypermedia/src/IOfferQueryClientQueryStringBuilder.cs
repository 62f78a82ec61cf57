using System;

namespace ValvaTec.Hypermedia
{
    /// <summary>
    /// Turns an entry point and the shop page options into the URI of an offer query.
    /// </summary>
    public interface IOfferQueryClientQueryStringBuilder
    {
        Uri Build(Uri entryPoint, string shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons);
    }
}
