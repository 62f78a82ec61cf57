using System;
using System.Collections.Generic;

namespace ValvaTec.SDK
{
    /// <summary>
    /// One answer of an item source for a shop page: the reference product, the single best offer
    /// and the offer lists (price comparisons, similar products, coupons). A new instance has an
    /// empty Product, no Best and no OfferLists.
    /// </summary>
    public class BestAndOfferLists
    {
        public ReferenceProduct Product { get; set; } = new ReferenceProduct();
        public BestOffer Best { get; set; }
        public List<ItemList> OfferLists { get; set; }

        public enum OfferType
        {
            PriceComparison,
            SimilarProduct,
            Coupon,
            VehicleInsuranceInput
        }

        public enum AdvantageType
        {
            Wrong,
            Saving,
            UpToSaving,
            FreeShipping,
            Alert,
            Info,
            Percent,
            Absolute,
            Free,
            VehicleInsurance
        }

        public enum ItemInShopAvailibilityCode
        {
            Unknown,
            Available,
            AskAvailable,
            NotAvailable,
            Searching
        }

        /// <summary>
        /// A share such as a shop rating, kept as a probability from 0 to 1.
        /// </summary>
        public struct Percent
        {
            public double Probability { get; private set; }

            public static Percent FromProbability(double probability)
            {
                return new Percent { Probability = probability };
            }
        }

        /// <summary>
        /// The product on the shop page that the offers are compared with.
        /// </summary>
        public class ReferenceProduct
        {
            public Uri ShopUrl { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string PriceFormatted { get; set; }
            public string BestOfferTitle { get; set; }
        }

        /// <summary>
        /// Type names the one member that is filled.
        /// </summary>
        public class BestOffer
        {
            public OfferType Type { get; set; }
            public PriceComparison PriceComparison { get; set; }
            public SimilarProduct SimilarProduct { get; set; }
            public Coupon Coupon { get; set; }
            public VehicleInsuranceInput VehicleInsuranceInput { get; set; }
        }

        public abstract class ItemList
        {
            public string LinkText { get; set; }
            public string BacklinkText { get; set; }
            public string Title { get; set; }
        }

        public class PriceComparisonList : ItemList
        {
            public List<PriceComparison> Items { get; set; } = new List<PriceComparison>();
        }

        public class SimilarProductList : ItemList
        {
            public List<SimilarProduct> Items { get; set; } = new List<SimilarProduct>();
        }

        public class CouponList : ItemList
        {
            public List<Coupon> Items { get; set; } = new List<Coupon>();
        }

        /// <summary>
        /// An item offered by a shop; the Has* flags tell whether the value beside them is shown.
        /// </summary>
        public class ShopItem
        {
            public Uri Image { get; set; }
            public Uri ClickUrl { get; set; }
            public string ShopName { get; set; }
            public Uri ShopImage { get; set; }
            public bool HasShopRating { get; set; }
            public Percent ShopRating { get; set; }
            public int NumberOfShopRatings { get; set; }
            public string PriceFormatted { get; set; }
            public bool HasShippingCost { get; set; }
            public string ShippingCostFormatted { get; set; }
            public bool HasAvailability { get; set; }
            public string Availability { get; set; }
            public bool HasAvailibilityCode { get; set; }
            public ItemInShopAvailibilityCode AvailabilityCode { get; set; }
        }

        /// <summary>
        /// The same product in another shop.
        /// </summary>
        public class PriceComparison : ShopItem
        {
            public bool HasSaving { get; set; }
            public string SavingFormatted { get; set; }
        }

        /// <summary>
        /// A comparable product.
        /// </summary>
        public class SimilarProduct : ShopItem
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// A coupon: a link (ClickUrl), a code (Code) or a code to be fetched (CodeUrl), or several
        /// of them.
        /// </summary>
        public class Coupon
        {
            public bool HasTitle { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }
            public AdvantageType AdvantageType { get; set; }
            public string AdvantageFormatted { get; set; }
            public string[] Conditions { get; set; } = new string[0];
            public Uri ClickUrl { get; set; }
            public string Code { get; set; }
            public string CodeTitle { get; set; }
            public Uri CodeUrl { get; set; }
        }

        /// <summary>
        /// Asks for a vehicle registration; "[input]" in ContinuationUrl is replaced by it.
        /// </summary>
        public class VehicleInsuranceInput
        {
            public bool HasTitle { get; set; }
            public string Title { get; set; }
            public string Region { get; set; }
            public AdvantageType AdvantageType { get; set; }
            public string AdvantageFormatted { get; set; }
            public Uri ContinuationUrl { get; set; }
            public string SampleText { get; set; }
        }
    }
}
