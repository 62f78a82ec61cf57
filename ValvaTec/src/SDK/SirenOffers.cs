using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JsonPath;
using ValvaTec.Hypermedia;
using ValvaTec.Hypermedia.SirenFragments;

namespace ValvaTec.SDK
{
    /// <summary>
    /// Turns an offer API answer (Siren) into BestAndOfferLists. The Siren property names are the
    /// model's member names: the answer's properties fill Product; the best offer's properties fill
    /// BestOffer, whose "Type" names the member they also fill; each list entity's properties fill
    /// its list and its sub-entities' properties the list's Items. Unknown names are skipped.
    /// </summary>
    public static class SirenOffers
    {
        /// <summary>
        /// Keys are Siren rel values. A list entity whose Relation holds none of them makes First
        /// throw InvalidOperationException.
        /// </summary>
        private static readonly Dictionary<string, Type> ListTypes = new Dictionary<string, Type>
        {
            { "offerquery-pricecomparisonlist", typeof(BestAndOfferLists.PriceComparisonList) },
            { "offerquery-similarproductlist", typeof(BestAndOfferLists.SimilarProductList) },
            { "offerquery-couponlist", typeof(BestAndOfferLists.CouponList) }
        };

        public static BestAndOfferLists ToBestAndOfferLists(OfferQueryResult result)
        {
            var offers = new BestAndOfferLists { OfferLists = new List<BestAndOfferLists.ItemList>() };
            Fill(offers.Product, result.Properties);

            if (result.BestOffer != null)
            {
                offers.Best = Fill(new BestAndOfferLists.BestOffer(), result.BestOffer.Properties);
                // The best offer's Type must name a property of BestOffer, or GetProperty gives
                // null and SetValue throws. The same properties fill both objects.
                var member = typeof(BestAndOfferLists.BestOffer).GetProperty(offers.Best.Type.ToString());
                member.SetValue(offers.Best, Fill(Activator.CreateInstance(member.PropertyType), result.BestOffer.Properties));
            }

            foreach (var entity in result.Offerlists)
            {
                var list = (BestAndOfferLists.ItemList)Fill(Activator.CreateInstance(ListTypes[entity.Relation.First(ListTypes.ContainsKey)]), entity.Properties);
                // Each list type needs an Items property holding a non-null generic list; its
                // first type argument is the item type.
                var items = (IList)list.GetType().GetProperty("Items").GetValue(list);
                var itemType = items.GetType().GetGenericArguments()[0];
                // An entity that is not an EmbeddedRepresentation adds no items.
                foreach (var item in (entity as EmbeddedRepresentation)?.Entities ?? new Entities())
                {
                    items.Add(Fill(Activator.CreateInstance(itemType), item.Properties));
                }
                offers.OfferLists.Add(list);
            }
            return offers;
        }

        private static T Fill<T>(T target, IDictionary<string, object> properties)
        {
            foreach (var member in target.GetType().GetProperties())
            {
                object value;
                // Members with no setter, names absent from the properties and null values all
                // keep their current value.
                if (member.CanWrite && properties.TryGetValue(member.Name, out value) && value != null)
                {
                    member.SetValue(target, Convert(value, member.PropertyType));
                }
            }
            return target;
        }

        private static object Convert(object value, Type type)
        {
            if (type == typeof(Uri))
                return new Uri((string)value);
            // Enum names match in any case. The value must be a string, or the cast throws.
            if (type.IsEnum)
                return Enum.Parse(type, (string)value, true);
            if (type == typeof(BestAndOfferLists.Percent))
                return BestAndOfferLists.Percent.FromProbability(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
            // Expects a list of Nodes. A non-string entry gives its AsString text, and a container
            // gives its JSON.
            if (type == typeof(string[]))
                return ((List<Node>)value).Select(n => n.AsString).ToArray();
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
