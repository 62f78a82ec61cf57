/*
 * Picks the offer-related sub-entities out of an offer query Siren response by their rel values.
 */
using System;
using System.Linq;
using ValvaTec.Hypermedia.SirenFragments;

namespace ValvaTec.Hypermedia
{
    public class OfferQueryResult : HypermediaObject
    {
        public OfferQueryResult(Siren siren) : base(siren)
        {
            // Takes the first entity whose rel list holds this exact value, or null when none
            // does.
            BestOffer = Siren.Entities.FromRelation("offerquery-bestoffer").FirstOrDefault();

            Offerlists = new Entities();
            // Keeps document order, and the checks are or-ed, so an entity carrying two of the
            // list rels is still added once.
            foreach (var e in Siren.Entities)
            {
                var relation = e.Relation;
                if (relation.Contains("offerquery-pricecomparisonlist") ||
                    relation.Contains("offerquery-similarproductlist")||
                    relation.Contains("offerquery-couponlist"))
                {
                    Offerlists.Add(e);
                }
            }
        }

        public Entity BestOffer { get; }
        public Entities Offerlists { get; }

    }
}
