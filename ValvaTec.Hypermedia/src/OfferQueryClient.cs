/*
 * Fetches offers for a shop. GetUri lets the injected builder combine the entry point, shop URL,
 * client id and three feature flags into one URI, and GetOffers resolves that URI synchronously
 * into an OfferQueryResult.
 */
using System;
using ValvaTec.Hypermedia.WebAccess;

namespace ValvaTec.Hypermedia
{
    public class OfferQueryClient : HypermediaClient
    {
        private readonly IOfferQueryClientQueryStringBuilder m_Builder;
        private readonly Uri m_EntryPoint;

        

        public OfferQueryClient(ISirenResolver resolver,IOfferQueryClientQueryStringBuilder builder,Uri entryPoint) : base(resolver)
        {
            m_Builder = builder;
            m_EntryPoint = entryPoint;
        }


        public OfferQueryClient(ISirenResolver resolver, Uri entryPoint) : this(resolver,new DefaultOfferQueryClientQueryStringBuilder(),entryPoint)
        {
            m_EntryPoint = entryPoint;
        }

        public OfferQueryResult GetOffers(string shopUrl, string clientId,bool showPriceComparison,bool showSimilarProducts,bool showCoupons)
        {
            var uri = GetUri(shopUrl, clientId, showPriceComparison, showSimilarProducts, showCoupons);
            // Blocks until the resolver finishes; a failed request or an unwrappable response
            // surfaces as a ProblemException from HypermediaObjectResolver.
            return uri.Resolve(m_Resolver, s => new OfferQueryResult(s));
        }

        /// <summary>
        /// Builds the same URI GetOffers would request, without sending anything.
        /// </summary>
        public Uri GetUri(string shopUrl, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons)
        {
            return m_Builder.Build(m_EntryPoint,shopUrl, clientId, showPriceComparison, showSimilarProducts,showCoupons);
        }
    }
}
