using System;
using System.Linq;
using System.Net;
using ValvaTec.Hypermedia;

namespace ValvaTec.SDK
{
    /// <summary>
    /// What an item source answered for a shop page: the offers, the HTTP status and whether the
    /// answer came from the cache.
    /// </summary>
    public class ItemSourceAnswer
    {
        public BestAndOfferLists Offers { get; set; }
        public int Status { get; set; }
        public bool Cached { get; set; }
    }

    /// <summary>
    /// Answers a shop page with offers. Blocks; a failed query throws (a ProblemException for an
    /// API problem).
    /// </summary>
    public interface IItemSource
    {
        ItemSourceAnswer GetOffers(Uri shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons);
    }

    /// <summary>
    /// A Dalrotia- or Brabeza-style offer API, queried through OfferQueryClient with the config's
    /// resolver and query-string builder. A pre-filled resolver cache answers through the same path.
    /// </summary>
    public class ApiItemSource : IItemSource
    {
        private readonly OfferQueryClient _client;

        public ApiItemSource(ItemSource.ConfigSet config)
        {
            _client = new OfferQueryClient(config.Resolver, config.QueryStringBuilder, config.OfferApiUrl);
        }

        public ItemSourceAnswer GetOffers(Uri shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons)
        {
            var result = _client.GetOffers(shopUrl.AbsoluteUri, clientId, showPriceComparison, showSimilarProducts, showCoupons);
            return new ItemSourceAnswer
            {
                Offers = SirenOffers.ToBestAndOfferLists(result),
                // A cache hit carries no status; it was stored from a 200 answer.
                Status = result.Info.FromCache ? (int)HttpStatusCode.OK : (int)result.Info.StatusCode,
                Cached = result.Info.FromCache
            };
        }
    }

    /// <summary>
    /// The item source of the names with no API config (Test, Ciuvo, Mock...): a DomainModelTestData
    /// set, the one whose name the page URL contains (the longest such name), else Complete.
    /// </summary>
    public class TestDataItemSource : IItemSource
    {
        public ItemSourceAnswer GetOffers(Uri shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons)
        {
            var set = typeof(DomainModelTestData).GetNestedTypes()
                .Where(t => shopUrl.AbsoluteUri.IndexOf(t.Name, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderByDescending(t => t.Name.Length)
                .FirstOrDefault() ?? typeof(DomainModelTestData.Complete);
            return new ItemSourceAnswer { Offers = (BestAndOfferLists)Activator.CreateInstance(set), Status = (int)HttpStatusCode.OK };
        }
    }
}
