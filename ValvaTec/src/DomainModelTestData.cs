/*
 * Builds fixed, in-memory sample offer data around one reference product, with one nested subclass
 * of BestAndOfferLists for each display scenario. Each scenario's constructor fills the inherited
 * Product, Best and OfferLists from literals, so a caller gets a fully populated instance just by
 * creating the scenario type. No data is loaded or computed, apart from a few saving strings made
 * by concatenating a number with a currency or percent sign. The scenarios differ in which offer
 * kind is the best offer, which lists follow it and in what order, and whether the list collection
 * is empty or left unset. Each instantiation builds its own object graph, so separate instances
 * never share mutable objects.
 */
using System;
using System.Collections.Generic;
using ValvaTec.SDK;

#pragma warning disable 1591

namespace ValvaTec
{
    /// <summary>
    /// A static container that cannot be instantiated. Each nested class is reached as
    /// DomainModelTestData.Name and is a separate scenario with its own constructor. All of the
    /// scenarios derive from BestAndOfferLists, so any of them can be passed wherever that base
    /// type is expected. A caller switches scenarios by choosing a different nested type, not by
    /// setting options. The Complete type is the only one that adds members beyond what the base
    /// type offers.
    /// </summary>
    public static class DomainModelTestData
    {
        /// <summary>
        /// The fullest scenario: a price-comparison best offer plus all three list kinds. It is the
        /// only scenario that also exposes its lists through typed properties, so a caller can
        /// reach them without searching OfferLists and casting. The same list objects appear in
        /// OfferLists, in the order price comparisons, similar products, coupons.
        /// </summary>
        public class Complete : BestAndOfferLists
        {
            /// <summary>
            /// A get-only auto property, so it can be assigned only in the constructor below. It
            /// holds the five-item price-comparison list that also becomes the first entry of
            /// OfferLists.
            /// </summary>
            public PriceComparisonList PriceComparisons { get; }
            /// <summary>
            /// A get-only property holding the two similar products. The constructor reads it into
            /// the second slot of OfferLists.
            /// </summary>
            public SimilarProductList SimilarProducts { get; }
            /// <summary>
            /// A get-only property holding the four coupons. The constructor reads it into the
            /// third slot of OfferLists.
            /// </summary>
            public CouponList Coupons { get; }

            /// <summary>
            /// The order matters. The three typed lists are built first, then Product and Best, and
            /// OfferLists last, because OfferLists reads the three properties. Moving the
            /// OfferLists assignment above the list assignments would put the properties' unset
            /// values into the collection instead of the lists.
            /// </summary>
            public Complete()
            {
                // The counts in LinkText and Title are typed out by hand, not derived from Items.
                // "5" matches the five entries below, so adding or removing an entry means editing
                // both strings. Across the five entries, the availability codes include
                // NotAvailable, Available, Searching and Unknown. The second entry has a null
                // Image, so this one list also covers an offer without a picture.
                PriceComparisons = new PriceComparisonList
                {
                    LinkText = "Alle 5 Kaufangebote anzeigen",
                    BacklinkText = "Zurück zur Übersicht",
                    Title = "5 Kaufangebote",
                    Items = new List<PriceComparison>
                    {
                        new PriceComparison
                        {
                            // SavingFormatted is int 6 concatenated with "%", which yields the
                            // string "6%". Against the reference price of 95,00 € set on Product
                            // further down, this offer's 88,95 € is 6,05 € lower, about 6.4 %. The
                            // literal 6 is written by hand, so changing either price does not
                            // update it.
                            Image = new Uri("https://img.offers.example/dynimg/DVWTf0q8Dg-5PBjyTPWnc7WCdSs3NqHZXDrU21LmKOZAF4c0q9hDHUhEluUMA-zn6Ot4FibiP_aS7LO8aECqmgfU3Q_jQMiPiI4TmRkgeNX/553379618.jpg"),
                            HasSaving = true,
                            SavingFormatted = 6 + "%",
                            ClickUrl = new Uri("https://www.plus.de/Western-Digital-HDD-EXT-WD-2-5-Elements-Portable-2-TB/Festplatten-extern/Multimedia/p-1526197002?RefID=PSM_806_1526197002"),
                            ShopName = "plus.de",
                            ShopImage = new Uri("https://img.offers.example/shops/x/6054.gif"),
                            HasShopRating = true,
                            ShopRating = Percent.FromProbability(0.9199999999999999),
                            NumberOfShopRatings = 187,
                            PriceFormatted = "88,95 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 0,00 €",
                            HasAvailability = true,
                            Availability = "5 Werktage",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.NotAvailable
                        },
                        new PriceComparison
                        {
                            Image = null,
                            HasSaving = true,
                            SavingFormatted = 6.11 + "€",
                            ClickUrl = new Uri("https://www.bueromarkt-ag.de/festplatte_westerndigital_elements_portable,p-06266,l-billiger,pd-b2c.html?vpid=a76f27a385187540feeae76039d2232b"),
                            ShopName = "bueromarkt-ag.de",
                            ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                            HasShopRating = true,
                            ShopRating = Percent.FromProbability(1),
                            NumberOfShopRatings = 45,
                            PriceFormatted = "88,89 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 0,00 €",
                            HasAvailability = true,
                            Availability = "sofort lieferbar",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.Available
                        },
                        new PriceComparison
                        {
                            Image = new Uri("https://www.ppcmate.com/wp-content/uploads/2017/04/transparent-traffic-ppcmate.png"),
                            HasSaving = true,
                            SavingFormatted = 6 + "€",
                            ClickUrl = new Uri("http://www.redcoon.de/B472138-WD-Elements-Portable-2TB-Black_Mobil-bis-25?refId=billigerlist&rbtc=big|pf|B472138||p|cpc|&xtor=CS1-39&isRfa=1"),
                            ShopName = "redcoon",
                            ShopImage = new Uri("https://img.offers.example/shops/x/581.gif"),
                            HasShopRating = true,
                            ShopRating = Percent.FromProbability(0.8),
                            NumberOfShopRatings = 2680,
                            PriceFormatted = "89,00 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 1,99€",
                            HasAvailability = true,
                            Availability = "auf Lager",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.Searching
                        },
                        new PriceComparison
                        {
                            Image = new Uri("https://dummyimage.com/100x100/0000ff/ffffff.png&text=100x100"),
                            HasSaving = true,
                            SavingFormatted = 6.11-2.22+"€",
                            ClickUrl = new Uri("http://www.1deins.de/?artikelId=HDEXT200WD209"),
                            ShopName = "1deins.de",
                            ShopImage = new Uri("https://img.offers.example/shops/x/2254.gif"),
                            HasShopRating = true,
                            ShopRating = Percent.FromProbability(0.25),
                            NumberOfShopRatings = 5,
                            PriceFormatted = "91,11 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 7,90€",
                            HasAvailability = true,
                            Availability = "lagernd",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.Unknown
                        },
                        new PriceComparison
                        {
                            Image = new Uri("https://dummyimage.com/50x50/ff0000/ffffff.png&text=50x50"),
                            HasSaving = true,
                            SavingFormatted = 6.11-2.31+"€",
                            ClickUrl = new Uri("https://direkt.jacob.de/Festplatten/externe-HDD-2-5-Zoll/WD-Elements-Portable-WDBU6Y0020BBK-WDBU6Y0020BBK-EESN-artnr-1633422.html?ref=132"),
                            ShopName = "JACOB",
                            ShopImage = new Uri("https://img.offers.example/shops/x/5440.gif"),
                            HasShopRating = true,
                            ShopRating = Percent.FromProbability(0.1),
                            NumberOfShopRatings = 73,
                            PriceFormatted = "91,11 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 0,00 €",
                            HasAvailability = true,
                            Availability = "Sofort lieferbar",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.Available
                        }
                    }
                };
                // Two similar products follow. Their initializers set no HasSaving or
                // SavingFormatted, unlike the price-comparison entries, so those stay at the
                // type's defaults. The count "2" in LinkText and Title is literal and matches the
                // two entries.
                SimilarProducts = new SimilarProductList
                {
                    LinkText = "2 vergleichbare Angebote anzeigen",
                    BacklinkText = "Zur Übersicht",
                    Title = "2 vergleichbare Angebote",
                    Items = new List<SimilarProduct>
                    {
                        new SimilarProduct()
                        {
                            // HasShopRating is false, yet ShopRating (0.99) and
                            // NumberOfShopRatings (123) are still filled in. The flag and the
                            // values are set independently, so the data itself does not keep them
                            // consistent.
                            Name = "SEAGATE Expansion Portable Rescue Edition",
                            Image = new Uri("http://thumbs4.ebaystatic.com/m/mZOsMPbpqEevb-ojk9VFW_w/140.jpg"),
                            ClickUrl = new Uri("http://www.ebay.de/itm/like/282358849523?clk_rvr_id=1169086497773&vectorid=229487&lgeo=1&item=282358849523&rmvSB=true"),
                            ShopName = "ebay",
                            ShopImage = new Uri("https://ciuvo.com/media/merchants/ebayn.gif"),
                            HasShopRating = false,
                            ShopRating = Percent.FromProbability(0.99),
                            NumberOfShopRatings = 123,
                            PriceFormatted = "82,00 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 0,00 €",
                            HasAvailability = true,
                            Availability = "In Stock",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.Available
                        },
                        new SimilarProduct()
                        {
                            Name = "Festplatte Toshiba Canvio BASICS,2,5 Zoll, extern, USB 3.0, 2TB",
                            Image = new Uri("https://img.offers.example/dynimg/ZKPjZvGZP62lIInZcqtdEO0cBfX28Ans3DrU21LmKOZAF4c0q9hDHUkenSPimO7AwFzJqygtnYHgZxvNfd19NR48i0bs9M6VrAPdmo2hPAJ/443915674.jpg"),
                            ClickUrl = new Uri("https://www.bueromarkt-ag.de/festplatte_toshiba_canvio_basics,p-hdtb320,l-billiger,pd-b2c.html?vpid=c007fad37130763f6baedbf6a02b8f27"),
                            ShopName = "bueromarkt-ag.de",
                            ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                            HasShopRating = false,
                            ShopRating = Percent.FromProbability(0),
                            NumberOfShopRatings = 45,
                            PriceFormatted = "78,92 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 0,00 €",
                            HasAvailability = true,
                            Availability = "sofort lieferbar",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.NotAvailable
                        }
                    }
                };
                // The four coupons each set a different combination of optional fields. The first
                // has HasTitle false with no Title, an empty Conditions array and a ClickUrl. The
                // second has a title, three conditions and a ClickUrl. The third has Code and
                // CodeTitle but no ClickUrl. The fourth has CodeTitle and CodeUrl, no ClickUrl and
                // no AdvantageFormatted, with AdvantageType.Free.
                Coupons = new CouponList
                {
                    LinkText = "4 Gutscheine für Amazon",
                    BacklinkText = "Zurück zur Übersicht",
                    Title = "4 Gutscheine",
                    Items= new List<Coupon>
                    {
                        new Coupon{HasTitle = false, Description= "No title: Melde dich für den kostenlosen Conrad Gutschein an. Den Gutschein gibt es nach der Newsletterbestätigung per E-Mail.", AdvantageType=AdvantageType.Percent , AdvantageFormatted = "50%", Conditions=new string[0], ClickUrl=new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031") },
                        new Coupon{HasTitle = true, Title = "Normal clickout to web", Description= "Gutscheincode im Warenkorb in das Gutschein Feld eintragen. Auf den Button klicken. Gilt anschließend für alle Bestellungen mit demselben Kundenkonto ab einem Einaufswert von 10€.", AdvantageType=AdvantageType.Percent , AdvantageFormatted = "10 €", Conditions=new [] {"Nur gültig bei Standardlieferung","Nur gültig für Neukunden", "Mindestbestellwert: 14,00 €"}, ClickUrl=new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031") },
                        new Coupon{HasTitle = true, Title = "Clickout with code - a long wrapping title", Description= "Geschenkgutscheine gibt's in den Werten 10 Euro, 25 Euro, 50 Euro, 100 Euro. Einfach in der Suchleiste Gutschein eingeben, Wert aussuchen, bestellen.", AdvantageType=AdvantageType.Absolute , AdvantageFormatted = "5€", Conditions=new [] {"Für alle Bücher","Ab 20€ pro Einkauf"}, Code="12345", CodeTitle = "Coupon code included"},
                        new Coupon{HasTitle = true, Title = "Clickout with requested code", Description= "Melde dich für den kostenlosen Conrad Gutschein an. Den Gutschein gibt es nach der Newsletterbestätigung per E-Mail.", AdvantageType=AdvantageType.Free , Conditions=new [] {"Für alle Bücher","Ab 20€ pro Einkauf"}, CodeTitle = "Coupon code requested by HTTP", CodeUrl=new Uri("https://api.dealservice.example/siren/v1/deals/ovisto/3128")}
                    }
                };
                // The reference product that every offer here is measured against, priced at
                // "95,00 €" as a preformatted string. Its BestOfferTitle is long and is described
                // in its own text as a title meant to wrap. Name, Description and ShopUrl are the
                // same across the product-based scenarios, but each constructor builds its own
                // ReferenceProduct.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €", BestOfferTitle="Besserer Preis verfügbar und ein langer Titel der umbrechen soll."};
                // Type is set to OfferType.PriceComparison, and the matching PriceComparison
                // property carries the payload. The SimilarProduct, Coupon and
                // VehicleInsuranceInput payloads are left unset. The saving "24%" fits the prices:
                // 95,00 − 71,95 = 23,05, and 23,05 / 95,00 ≈ 24.3 %, shown as 24. HasShopRating is
                // not assigned here, unlike in the list entries, so it keeps the type's default
                // while ShopRating is still given.
                Best = new BestOffer
                {
                    Type = OfferType.PriceComparison,
                    PriceComparison = new PriceComparison
                    {
                        Image = new Uri("https://img.offers.example/dynimg/LzMwCP4OH5_D7fyEjQRY4h6Ib0g7kvXmXDrU21LmKOZAF4c0q9hDHUdllFqcVu7FMLYa903chaf6oNlRqujT1yFVX8cPdWLQbBTFUMENhsz/374212153.jpg"),
                        HasSaving = true,
                        SavingFormatted = 24 + "%",
                        ClickUrl = new Uri("http://ciuvo.com/go/amazonde-b00d0l5bh8/WpEMZzSnadYp5_15ZbHKSFjuRgs/K5fTze31?p=K5fTze31.K5fTze31&ref=0"),
                        ShopName = "bueromarkt-ag.de",
                        ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                        ShopRating = Percent.FromProbability(0.8400000000000001),
                        NumberOfShopRatings = 45,
                        PriceFormatted = "71,95 €",
                        HasShippingCost = true,
                        ShippingCostFormatted = "+ 0,00 €",
                        HasAvailability = true,
                        Availability = "verfügbar",
                        HasAvailibilityCode = true,
                        AvailabilityCode = ItemInShopAvailibilityCode.Available
                    }
                };
                // The three properties assigned above become the collection in a fixed order. This
                // works only because they were set earlier in the constructor.
                OfferLists = new List<ItemList>
                {
                    PriceComparisons,
                    SimilarProducts,
                    Coupons
                };
            }
        }

        /// <summary>
        /// A scenario whose OfferLists holds a single price-comparison list, with a
        /// price-comparison best offer. Unlike Complete, it has no typed list properties, so the
        /// list is reachable only through OfferLists.
        /// </summary>
        public class OnlyPriceComparisons : BestAndOfferLists
        {
            /// <summary>
            /// The inherited members are set in the order Product, Best, OfferLists. Nothing reads
            /// another member, so here the order carries no dependency.
            /// </summary>
            public OnlyPriceComparisons()
            {
                // The same reference product as Complete at 95,00 €, but with a shorter
                // BestOfferTitle. That allows a comparison of the non-wrapping case against
                // Complete's long title.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €", BestOfferTitle="Noch ein besserer Preis!"};
                // The best offer at "88,89 €" carries the saving 6.11 + "€". That is 95,00 − 88,89
                // = 6,11. The double becomes text through its ToString, which follows the current
                // culture. Under a German culture the result is "6,11€"; under the invariant
                // culture it is "6.11€".
                Best = new BestOffer
                {
                    Type = OfferType.PriceComparison,
                    PriceComparison = new PriceComparison
                    {
                        Image = new Uri("https://img.offers.example/dynimg/LzMwCP4OH5_D7fyEjQRY4h6Ib0g7kvXmXDrU21LmKOZAF4c0q9hDHUdllFqcVu7FMLYa903chaf6oNlRqujT1yFVX8cPdWLQbBTFUMENhsz/374212153.jpg"),
                        HasSaving = true,
                        SavingFormatted = 6.11 + "€",
                        ClickUrl = new Uri("http://ciuvo.com/go/amazonde-b00d0l5bh8/WpEMZzSnadYp5_15ZbHKSFjuRgs/K5fTze31?p=K5fTze31.K5fTze31&ref=0"),
                        ShopName = "bueromarkt-ag.de",
                        ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                        ShopRating = Percent.FromProbability(0.8400000000000001),
                        NumberOfShopRatings = 45,
                        PriceFormatted = "88,89 €",
                        HasShippingCost = true,
                        ShippingCostFormatted = "+ 0,00 €",
                        HasAvailability = true,
                        Availability = "verfügbar",
                        HasAvailibilityCode = true,
                        AvailabilityCode = ItemInShopAvailibilityCode.NotAvailable
                    }
                };
                // The collection holds exactly one entry, a PriceComparisonList. No
                // similar-product or coupon list exists in this scenario.
                OfferLists = new List<ItemList>
                {
                    new PriceComparisonList
                    {
                        // The literal "3" in LinkText and Title matches the three entries in
                        // Items. It has to be updated by hand if entries change.
                        LinkText = "Alle 3 Kaufangebote anzeigen",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "3 Kaufangebote",
                        Items = new List<PriceComparison>
                        {
                            new PriceComparison
                            {
                                // Apart from AvailabilityCode, which is Searching here instead of
                                // NotAvailable, this entry carries the same values as the 88,95 €
                                // offer in Complete. It is a separate instance, so editing one
                                // scenario never changes the other.
                                Image = new Uri("https://img.offers.example/dynimg/DVWTf0q8Dg-5PBjyTPWnc7WCdSs3NqHZXDrU21LmKOZAF4c0q9hDHUhEluUMA-zn6Ot4FibiP_aS7LO8aECqmgfU3Q_jQMiPiI4TmRkgeNX/553379618.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6 + "%",
                                ClickUrl = new Uri("https://www.plus.de/Western-Digital-HDD-EXT-WD-2-5-Elements-Portable-2-TB/Festplatten-extern/Multimedia/p-1526197002?RefID=PSM_806_1526197002"),
                                ShopName = "plus.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/6054.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.9199999999999999),
                                NumberOfShopRatings = 187,
                                PriceFormatted = "88,95 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "5 Werktage",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Searching
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/jyAJ0oYeBSZ9LrPb6v4mFAnoVXAR2GuSnDrU21LmKOZAF4c0q9hDHX7k5UOHd3vnxEGxq9cW4ZemuIxCXjI2NJtIaw3lXPLQNByKVjl4Dfd/694204584.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6 + "€",
                                ClickUrl = new Uri("http://www.redcoon.de/B472138-WD-Elements-Portable-2TB-Black_Mobil-bis-25?refId=billigerlist&rbtc=big|pf|B472138||p|cpc|&xtor=CS1-39&isRfa=1"),
                                ShopName = "redcoon",
                                ShopImage = new Uri("https://img.offers.example/shops/x/581.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.8),
                                NumberOfShopRatings = 2680,
                                PriceFormatted = "89,00 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 1,99€",
                                HasAvailability = true,
                                Availability = "auf Lager",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Unknown
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/r8dM30dl6UsFMx-rTfU7YpykvAI2ndsnnDrU21LmKOZAF4c0q9hDHVETGKNGzGkcGF_nOjB48qHuDGY3szHpJ-kIdNeU7e8C7q2VWUDEOFp/660913462.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6.11-2.22+"€",
                                ClickUrl = new Uri("http://www.1deins.de/?artikelId=HDEXT200WD209"),
                                ShopName = "1deins.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/2254.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.25),
                                NumberOfShopRatings = 5,
                                PriceFormatted = "91,11 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 7,90€",
                                HasAvailability = true,
                                Availability = "lagernd",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The offer lists contain only coupons, yet the best offer is a price comparison. The
        /// scenario therefore pairs a price-comparison header with coupon-only lists.
        /// </summary>
        public class OnlyCoupons : BestAndOfferLists
        {
            /// <summary>
            /// Product, Best and OfferLists are assigned in turn, and none depends on another.
            /// </summary>
            public OnlyCoupons()
            {
                // This reference product sets no BestOfferTitle, unlike the two scenarios above.
                // That property therefore keeps whatever default ReferenceProduct gives it.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €"};
                // A price-comparison best offer at 88,89 € with the 6,11 € saving (95,00 − 88,89).
                // Its AvailabilityCode is Searching, unlike the other scenarios that reuse this
                // offer.
                Best = new BestOffer
                {
                    Type = OfferType.PriceComparison,
                    PriceComparison = new PriceComparison
                    {
                        Image = new Uri("https://img.offers.example/dynimg/LzMwCP4OH5_D7fyEjQRY4h6Ib0g7kvXmXDrU21LmKOZAF4c0q9hDHUdllFqcVu7FMLYa903chaf6oNlRqujT1yFVX8cPdWLQbBTFUMENhsz/374212153.jpg"),
                        HasSaving = true,
                        SavingFormatted = 6.11 + "€",
                        ClickUrl = new Uri("http://ciuvo.com/go/amazonde-b00d0l5bh8/WpEMZzSnadYp5_15ZbHKSFjuRgs/K5fTze31?p=K5fTze31.K5fTze31&ref=0"),
                        ShopName = "bueromarkt-ag.de",
                        ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                        ShopRating = Percent.FromProbability(0.8400000000000001),
                        NumberOfShopRatings = 45,
                        PriceFormatted = "88,89 €",
                        HasShippingCost = true,
                        ShippingCostFormatted = "+ 0,00 €",
                        HasAvailability = true,
                        Availability = "verfügbar",
                        HasAvailibilityCode = true,
                        AvailabilityCode = ItemInShopAvailibilityCode.Searching
                    }
                };
                // A single CouponList is the only entry in the collection.
                OfferLists = new List<ItemList>
                {
                    new CouponList
                    {
                        // "3" in LinkText and Title matches the three coupons. All three have
                        // titles and ClickUrls, and none carries a Code or CodeUrl. The third uses
                        // AdvantageType.Free with no AdvantageFormatted.
                        LinkText = "3 Gutscheine für Amazon",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "3 Gutscheine",
                        Items = new List<Coupon>
                        {
                            new Coupon { HasTitle = true, Title="1 Jahr Gratisversand für 14,95 €", Description = "Gutscheincode im Warenkorb in das Gutschein Feld eintragen. Auf den Button klicken. Gilt anschließend für alle Bestellungen mit demselben Kundenkonto ab einem Einaufswert von 10€.", AdvantageType = AdvantageType.Percent, AdvantageFormatted = "10 €", Conditions= new [] {"Nur gültig bei Standardlieferung", "Nur gültig für Neukunden", "Mindestbestellwert: 14,00 €"}, ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")},
                            new Coupon { HasTitle = true, Title="Ab 10€ Geschenkgutschein", Description = "Geschenkgutscheine gibt's in den Werten 10 Euro, 25 Euro, 50 Euro, 100 Euro. Einfach in der Suchleiste Gutschein eingeben, Wert aussuchen, bestellen.", AdvantageType = AdvantageType.Absolute, AdvantageFormatted = "5€", Conditions= new [] {"Für alle Bücher", "Ab 20€ pro Einkauf"}, ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")},
                            new Coupon { HasTitle = true, Title="5,55€ Rabatt für Newslettteranmeldung", Description = "Melde dich für den kostenlosen Conrad Gutschein an. Den Gutschein gibt es nach der Newsletterbestätigung per E-Mail.", AdvantageType = AdvantageType.Free, Conditions= new [] {"Für alle Bücher", "Ab 20€ pro Einkauf"}, ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")}
                        }
                    }
                };
            }
        }

        /// <summary>
        /// A scenario with a price-comparison best offer followed by two lists: price comparisons
        /// first, then similar products. There are no coupons.
        /// </summary>
        public class PriceComparisonsAndSimilarProducts : BestAndOfferLists
        {
            /// <summary>
            /// The constructor only assigns inherited members, in the order Product, Best,
            /// OfferLists.
            /// </summary>
            public PriceComparisonsAndSimilarProducts()
            {
                // A reference product without BestOfferTitle, the same as in the coupon-only
                // scenario.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €"};
                // ShippingCostFormatted holds the text "inkl. Versand" rather than an amount like
                // "+ 0,00 €". The field is free text, so it is not always a number. The saving is
                // again 95,00 − 88,89 = 6,11, and AvailabilityCode is Unknown.
                Best = new BestOffer
                {
                    Type = OfferType.PriceComparison,
                    PriceComparison = new PriceComparison
                    {
                        Image = new Uri("https://img.offers.example/dynimg/LzMwCP4OH5_D7fyEjQRY4h6Ib0g7kvXmXDrU21LmKOZAF4c0q9hDHUdllFqcVu7FMLYa903chaf6oNlRqujT1yFVX8cPdWLQbBTFUMENhsz/374212153.jpg"),
                        HasSaving = true,
                        SavingFormatted = 6.11 + "€",
                        ClickUrl = new Uri("http://ciuvo.com/go/amazonde-b00d0l5bh8/WpEMZzSnadYp5_15ZbHKSFjuRgs/K5fTze31?p=K5fTze31.K5fTze31&ref=0"),
                        ShopName = "bueromarkt-ag.de",
                        ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                        ShopRating = Percent.FromProbability(0.8400000000000001),
                        NumberOfShopRatings = 45,
                        PriceFormatted = "88,89 €",
                        HasShippingCost = true,
                        ShippingCostFormatted = "inkl. Versand",
                        HasAvailability = true,
                        Availability = "verfügbar",
                        HasAvailibilityCode = true,
                        AvailabilityCode = ItemInShopAvailibilityCode.Unknown
                    }
                };
                // The list order is price comparisons, then similar products. Consumers that walk
                // OfferLists see them in that order.
                OfferLists = new List<ItemList>
                {
                    new PriceComparisonList
                    {
                        // "4" in LinkText and Title matches the four price-comparison entries
                        // below.
                        LinkText = "Alle 4 Kaufangebote anzeigen",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "4 Kaufangebote",
                        Items = new List<PriceComparison>
                        {
                            new PriceComparison
                            {
                                // The 88,95 € offer with the hand-written 6% saving (95,00 − 88,95
                                // = 6,05, about 6.4 %). It is NotAvailable, while the three offers
                                // after it are Available.
                                Image = new Uri("https://img.offers.example/dynimg/DVWTf0q8Dg-5PBjyTPWnc7WCdSs3NqHZXDrU21LmKOZAF4c0q9hDHUhEluUMA-zn6Ot4FibiP_aS7LO8aECqmgfU3Q_jQMiPiI4TmRkgeNX/553379618.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6 + "%",
                                ClickUrl = new Uri("https://www.plus.de/Western-Digital-HDD-EXT-WD-2-5-Elements-Portable-2-TB/Festplatten-extern/Multimedia/p-1526197002?RefID=PSM_806_1526197002"),
                                ShopName = "plus.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/6054.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.9199999999999999),
                                NumberOfShopRatings = 187,
                                PriceFormatted = "88,95 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "5 Werktage",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.NotAvailable
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/jyAJ0oYeBSZ9LrPb6v4mFAnoVXAR2GuSnDrU21LmKOZAF4c0q9hDHX7k5UOHd3vnxEGxq9cW4ZemuIxCXjI2NJtIaw3lXPLQNByKVjl4Dfd/694204584.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6 + "€",
                                ClickUrl = new Uri("http://www.redcoon.de/B472138-WD-Elements-Portable-2TB-Black_Mobil-bis-25?refId=billigerlist&rbtc=big|pf|B472138||p|cpc|&xtor=CS1-39&isRfa=1"),
                                ShopName = "redcoon",
                                ShopImage = new Uri("https://img.offers.example/shops/x/581.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.8),
                                NumberOfShopRatings = 2680,
                                PriceFormatted = "89,00 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 1,99€",
                                HasAvailability = true,
                                Availability = "auf Lager",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/r8dM30dl6UsFMx-rTfU7YpykvAI2ndsnnDrU21LmKOZAF4c0q9hDHVETGKNGzGkcGF_nOjB48qHuDGY3szHpJ-kIdNeU7e8C7q2VWUDEOFp/660913462.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6.11-2.22+"€",
                                ClickUrl = new Uri("http://www.1deins.de/?artikelId=HDEXT200WD209"),
                                ShopName = "1deins.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/2254.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.25),
                                NumberOfShopRatings = 5,
                                PriceFormatted = "91,11 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 7,90€",
                                HasAvailability = true,
                                Availability = "lagernd",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/tuds64zCRLZS5B9lbePzeJiOAy40lBeC3DrU21LmKOZAF4c0q9hDHVtvwi8gYw7xrGltNoIRl07Ow68PxfkLChhHLxYr_A4rkDjEOyQM_HM/540587806.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6.11-2.31+"€",
                                ClickUrl = new Uri("https://direkt.jacob.de/Festplatten/externe-HDD-2-5-Zoll/WD-Elements-Portable-WDBU6Y0020BBK-WDBU6Y0020BBK-EESN-artnr-1633422.html?ref=132"),
                                ShopName = "JACOB",
                                ShopImage = new Uri("https://img.offers.example/shops/x/5440.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.1),
                                NumberOfShopRatings = 73,
                                PriceFormatted = "91,11 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "Sofort lieferbar",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            }
                        }
                    },
                    new SimilarProductList
                    {
                        LinkText = "2 vergleichbare Angebote anzeigen",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "2 vergleichbare Angebote",
                        Items = new List<SimilarProduct>
                        {
                            new SimilarProduct()
                            {
                                // The two similar products appear here in the reverse order from
                                // Complete, with the 78,92 € item first. Both set HasShopRating
                                // false while still giving ShopRating and a rating count.
                                Name = "Festplatte Toshiba Canvio BASICS,2,5 Zoll, extern, USB 3.0, 2TB",
                                Image = new Uri("https://img.offers.example/dynimg/ZKPjZvGZP62lIInZcqtdEO0cBfX28Ans3DrU21LmKOZAF4c0q9hDHUkenSPimO7AwFzJqygtnYHgZxvNfd19NR48i0bs9M6VrAPdmo2hPAJ/443915674.jpg"),
                                ClickUrl = new Uri("https://www.bueromarkt-ag.de/festplatte_toshiba_canvio_basics,p-hdtb320,l-billiger,pd-b2c.html?vpid=c007fad37130763f6baedbf6a02b8f27"),
                                ShopName = "bueromarkt-ag.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                                HasShopRating = false,
                                ShopRating = Percent.FromProbability(0),
                                NumberOfShopRatings = 45,
                                PriceFormatted = "78,92 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "sofort lieferbar",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new SimilarProduct()
                            {
                                Name = "SEAGATE Expansion Portable Rescue Edition",
                                Image = new Uri("http://thumbs4.ebaystatic.com/m/mZOsMPbpqEevb-ojk9VFW_w/140.jpg"),
                                ClickUrl = new Uri("http://www.ebay.de/itm/like/282358849523?clk_rvr_id=1169086497773&vectorid=229487&lgeo=1&item=282358849523&rmvSB=true"),
                                ShopName = "ebay",
                                ShopImage = new Uri("https://ciuvo.com/media/merchants/ebayn.gif"),
                                HasShopRating = false,
                                ShopRating = Percent.FromProbability(0.99),
                                NumberOfShopRatings = 123,
                                PriceFormatted = "82,00 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "In Stock",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// A scenario whose best offer is a similar product rather than a price comparison. After
        /// it come all three list kinds, with the similar-product list first.
        /// </summary>
        public class SimilarProductAsBest : BestAndOfferLists
        {
            /// <summary>
            /// Product, Best and OfferLists are assigned in turn, and none reads another.
            /// </summary>
            public SimilarProductAsBest()
            {
                // The reference product has its own BestOfferTitle, which describes similar
                // products as the headline.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €", BestOfferTitle="Tolle ähnliche Produkte!"};
                // Type is OfferType.SimilarProduct, so the payload goes in the SimilarProduct
                // property, and PriceComparison stays unset. A SimilarProduct sets no saving
                // fields, so the best offer here carries no saving text.
                Best = new BestOffer
                {
                    Type = OfferType.SimilarProduct,
                    SimilarProduct = new SimilarProduct()
                    {
                        Name = "Festplatte Toshiba Canvio BASICS,2,5 Zoll, extern, USB 3.0, 2TB",
                        Image = new Uri("https://img.offers.example/dynimg/ZKPjZvGZP62lIInZcqtdEO0cBfX28Ans3DrU21LmKOZAF4c0q9hDHUkenSPimO7AwFzJqygtnYHgZxvNfd19NR48i0bs9M6VrAPdmo2hPAJ/443915674.jpg"),
                        ClickUrl = new Uri("https://www.bueromarkt-ag.de/festplatte_toshiba_canvio_basics,p-hdtb320,l-billiger,pd-b2c.html?vpid=c007fad37130763f6baedbf6a02b8f27"),
                        ShopName = "bueromarkt-ag.de",
                        ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                        HasShopRating = false,
                        ShopRating = Percent.FromProbability(0),
                        NumberOfShopRatings = 45,
                        PriceFormatted = "78,92 €",
                        HasShippingCost = true,
                        ShippingCostFormatted = "+ 0,00 €",
                        HasAvailability = true,
                        Availability = "sofort lieferbar",
                        HasAvailibilityCode = true,
                        AvailabilityCode = ItemInShopAvailibilityCode.Available
                    }
                };
                // The lists are ordered similar products, price comparisons, coupons. This differs
                // from Complete's order, so any consumer depending on list position sees a
                // different layout.
                OfferLists = new List<ItemList>
                {
                    new SimilarProductList
                    {
                        // The singular wording and the "1" in Title match the single entry. This
                        // is the only list in the file with one item.
                        LinkText = "Vergleichbares Angebot anzeigen",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "1 vergleichbares Angebot",
                        Items = new List<SimilarProduct>
                        {
                            new SimilarProduct()
                            {
                                // The same values as the best offer above, but as a separate
                                // instance built with its own new. Changing the best offer does
                                // not change this list entry.
                                Name = "Festplatte Toshiba Canvio BASICS,2,5 Zoll, extern, USB 3.0, 2TB",
                                Image = new Uri("https://img.offers.example/dynimg/ZKPjZvGZP62lIInZcqtdEO0cBfX28Ans3DrU21LmKOZAF4c0q9hDHUkenSPimO7AwFzJqygtnYHgZxvNfd19NR48i0bs9M6VrAPdmo2hPAJ/443915674.jpg"),
                                ClickUrl = new Uri("https://www.bueromarkt-ag.de/festplatte_toshiba_canvio_basics,p-hdtb320,l-billiger,pd-b2c.html?vpid=c007fad37130763f6baedbf6a02b8f27"),
                                ShopName = "bueromarkt-ag.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                                HasShopRating = false,
                                ShopRating = Percent.FromProbability(0),
                                NumberOfShopRatings = 45,
                                PriceFormatted = "78,92 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "sofort lieferbar",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            }
                        }
                    },
                    new PriceComparisonList
                    {
                        LinkText = "Alle 3 Kaufangebote anzeigen",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "3 Kaufangebote",
                        Items = new List<PriceComparison>
                        {
                            new PriceComparison
                            {
                                // Three price comparisons follow, without the 88,95 € offer used
                                // in other scenarios. The first is 89,00 € with "6€", from int 6
                                // plus "€", which matches 95,00 − 89,00 = 6.
                                Image = new Uri("https://img.offers.example/dynimg/jyAJ0oYeBSZ9LrPb6v4mFAnoVXAR2GuSnDrU21LmKOZAF4c0q9hDHX7k5UOHd3vnxEGxq9cW4ZemuIxCXjI2NJtIaw3lXPLQNByKVjl4Dfd/694204584.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6 + "€",
                                ClickUrl = new Uri("http://www.redcoon.de/B472138-WD-Elements-Portable-2TB-Black_Mobil-bis-25?refId=billigerlist&rbtc=big|pf|B472138||p|cpc|&xtor=CS1-39&isRfa=1"),
                                ShopName = "redcoon",
                                ShopImage = new Uri("https://img.offers.example/shops/x/581.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.8),
                                NumberOfShopRatings = 2680,
                                PriceFormatted = "89,00 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 1,99€",
                                HasAvailability = true,
                                Availability = "auf Lager",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/r8dM30dl6UsFMx-rTfU7YpykvAI2ndsnnDrU21LmKOZAF4c0q9hDHVETGKNGzGkcGF_nOjB48qHuDGY3szHpJ-kIdNeU7e8C7q2VWUDEOFp/660913462.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6.11-2.22+"€",
                                ClickUrl = new Uri("http://www.1deins.de/?artikelId=HDEXT200WD209"),
                                ShopName = "1deins.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/2254.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.25),
                                NumberOfShopRatings = 5,
                                PriceFormatted = "91,11 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 7,90€",
                                HasAvailability = true,
                                Availability = "lagernd",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/tuds64zCRLZS5B9lbePzeJiOAy40lBeC3DrU21LmKOZAF4c0q9hDHVtvwi8gYw7xrGltNoIRl07Ow68PxfkLChhHLxYr_A4rkDjEOyQM_HM/540587806.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6.11-2.31+"€",
                                ClickUrl = new Uri("https://direkt.jacob.de/Festplatten/externe-HDD-2-5-Zoll/WD-Elements-Portable-WDBU6Y0020BBK-WDBU6Y0020BBK-EESN-artnr-1633422.html?ref=132"),
                                ShopName = "JACOB",
                                ShopImage = new Uri("https://img.offers.example/shops/x/5440.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.1),
                                NumberOfShopRatings = 73,
                                PriceFormatted = "91,11 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "Sofort lieferbar",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            }
                        }
                    },
                    new CouponList
                    {
                        LinkText = "2 Gutscheine für Amazon",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "2 Gutscheine",
                        Items = new List<Coupon>
                        {
                            new Coupon { HasTitle = true, Title="Ab 10€ Geschenkgutschein", Description = "Geschenkgutscheine gibt's in den Werten 10 Euro, 25 Euro, 50 Euro, 100 Euro. Einfach in der Suchleiste Gutschein eingeben, Wert aussuchen, bestellen.", AdvantageType = AdvantageType.Absolute, AdvantageFormatted = "5€", Conditions= new [] {"Für alle Bücher", "Ab 20€ pro Einkauf"}, ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")},
                            new Coupon { HasTitle = true, Title="5,55€ Rabatt für Newslettteranmeldung", Description = "Melde dich für den kostenlosen Conrad Gutschein an. Den Gutschein gibt es nach der Newsletterbestätigung per E-Mail.", AdvantageType = AdvantageType.Free, Conditions= new [] {"Für alle Bücher", "Ab 20€ pro Einkauf"}, ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")}
                        }
                    }
                };
            }
        }

        /// <summary>
        /// A scenario whose best offer is a coupon. After it come coupon, price-comparison and
        /// similar-product lists, in that order.
        /// </summary>
        public class CouponAsBest : BestAndOfferLists
        {
            /// <summary>
            /// The constructor assigns Product, Best and OfferLists, and none depends on another.
            /// </summary>
            public CouponAsBest()
            {
                // A reference product without BestOfferTitle.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €"};
                // Type is OfferType.Coupon, with the payload in the Coupon property. This coupon
                // has a title, two conditions and a ClickUrl, and no Code or CodeUrl.
                Best = new BestOffer
                {
                    Type = OfferType.Coupon,
                    Coupon = new Coupon
                    {
                        HasTitle = true,
                        Title="Ab 10€ Geschenkgutschein",
                        Description="Geschenkgutscheine gibt's in den Werten 10 Euro, 25 Euro, 50 Euro, 100 Euro. Einfach in der Suchleiste Gutschein eingeben, Wert aussuchen, bestellen.",
                        AdvantageType= AdvantageType.Free,
                        AdvantageFormatted="10%",
                        Conditions= new [] { "Für alle Bücher", "Ab 20€ pro Einkauf"},
                        ClickUrl= new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")
                    }
                };
                // The coupon list comes first, then price comparisons, then similar products. That
                // is the reverse of Complete's order for the first and last lists.
                OfferLists = new List<ItemList>
                {
                    new CouponList
                    {
                        // "3" matches the three coupons. The first has HasTitle false and an empty
                        // Conditions array, so the list covers a coupon without a title and
                        // without conditions.
                        LinkText = "3 Gutscheine für Amazon",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "3 Gutscheine",
                        Items = new List<Coupon>
                        {
                            new Coupon { HasTitle = false, Description="Auf der Startseite wird dir über der Suchleiste die Kategorie Technik-Sale angezeigt. Der Rabatt wird automatisch abgezogen. kein Gutescheincode notwendig.", AdvantageType = AdvantageType.Percent, AdvantageFormatted = "50%", Conditions= new string[0], ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031") },
                            new Coupon { HasTitle = true, Title="Ab 10€ Geschenkgutschein", Description = "Geschenkgutscheine gibt's in den Werten 10 Euro, 25 Euro, 50 Euro, 100 Euro. Einfach in der Suchleiste Gutschein eingeben, Wert aussuchen, bestellen.", AdvantageType = AdvantageType.Percent, AdvantageFormatted = "ab 10€", Conditions= new [] {"Für alle Bücher", "Ab 20€ pro Einkauf"}, ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")},
                            new Coupon { HasTitle = true, Title="5,55€ Rabatt für Newslettteranmeldung", Description = "Melde dich für den kostenlosen Conrad Gutschein an. Den Gutschein gibt es nach der Newsletterbestätigung per E-Mail.", AdvantageType = AdvantageType.Free, Conditions= new [] {"Für alle Bücher", "Ab 20€ pro Einkauf"}, ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")}
                        }
                    },
                    new PriceComparisonList
                    {
                        LinkText = "Alle 4 Kaufangebote anzeigen",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "4 Kaufangebote",
                        Items = new List<PriceComparison>
                        {
                            new PriceComparison
                            {
                                // The first entry has ShopRating from Percent.FromProbability(1),
                                // the top of the 0 to 1 range that the rating arguments in this
                                // file span. The lowest is 0 in the similar-product entries. Its
                                // saving 6.11 + "€" matches 95,00 − 88,89 = 6,11, and its
                                // formatting follows the current culture.
                                Image = new Uri("https://img.offers.example/dynimg/LzMwCP4OH5_D7fyEjQRY4h6Ib0g7kvXmXDrU21LmKOZAF4c0q9hDHUdllFqcVu7FMLYa903chaf6oNlRqujT1yFVX8cPdWLQbBTFUMENhsz/374212153.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6.11 + "€",
                                ClickUrl = new Uri("https://www.bueromarkt-ag.de/festplatte_westerndigital_elements_portable,p-06266,l-billiger,pd-b2c.html?vpid=a76f27a385187540feeae76039d2232b"),
                                ShopName = "bueromarkt-ag.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(1),
                                NumberOfShopRatings = 45,
                                PriceFormatted = "88,89 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "sofort lieferbar",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/DVWTf0q8Dg-5PBjyTPWnc7WCdSs3NqHZXDrU21LmKOZAF4c0q9hDHUhEluUMA-zn6Ot4FibiP_aS7LO8aECqmgfU3Q_jQMiPiI4TmRkgeNX/553379618.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6 + "%",
                                ClickUrl = new Uri("https://www.plus.de/Western-Digital-HDD-EXT-WD-2-5-Elements-Portable-2-TB/Festplatten-extern/Multimedia/p-1526197002?RefID=PSM_806_1526197002"),
                                ShopName = "plus.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/6054.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.9199999999999999),
                                NumberOfShopRatings = 187,
                                PriceFormatted = "88,95 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "5 Werktage",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.NotAvailable
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/jyAJ0oYeBSZ9LrPb6v4mFAnoVXAR2GuSnDrU21LmKOZAF4c0q9hDHX7k5UOHd3vnxEGxq9cW4ZemuIxCXjI2NJtIaw3lXPLQNByKVjl4Dfd/694204584.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6 + "€",
                                ClickUrl = new Uri("http://www.redcoon.de/B472138-WD-Elements-Portable-2TB-Black_Mobil-bis-25?refId=billigerlist&rbtc=big|pf|B472138||p|cpc|&xtor=CS1-39&isRfa=1"),
                                ShopName = "redcoon",
                                ShopImage = new Uri("https://img.offers.example/shops/x/581.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.8),
                                NumberOfShopRatings = 2680,
                                PriceFormatted = "89,00 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 1,99€",
                                HasAvailability = true,
                                Availability = "auf Lager",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new PriceComparison
                            {
                                Image = new Uri("https://img.offers.example/dynimg/r8dM30dl6UsFMx-rTfU7YpykvAI2ndsnnDrU21LmKOZAF4c0q9hDHVETGKNGzGkcGF_nOjB48qHuDGY3szHpJ-kIdNeU7e8C7q2VWUDEOFp/660913462.jpg"),
                                HasSaving = true,
                                SavingFormatted = 6.11-2.22+"€",
                                ClickUrl = new Uri("http://www.1deins.de/?artikelId=HDEXT200WD209"),
                                ShopName = "1deins.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/2254.gif"),
                                HasShopRating = true,
                                ShopRating = Percent.FromProbability(0.25),
                                NumberOfShopRatings = 5,
                                PriceFormatted = "91,11 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 7,90€",
                                HasAvailability = true,
                                Availability = "lagernd",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            }
                        }
                    },
                    new SimilarProductList
                    {
                        LinkText = "2 vergleichbare Angebote anzeigen",
                        BacklinkText = "Zurück zur Übersicht",
                        Title = "2 vergleichbare Angebote",
                        Items = new List<SimilarProduct>
                        {
                            new SimilarProduct()
                            {
                                // The similar-product list here uses the same order as Complete,
                                // with the 82,00 € item first. That item again has HasShopRating
                                // false while ShopRating and its count are set.
                                Name = "SEAGATE Expansion Portable Rescue Edition",
                                Image = new Uri("http://thumbs4.ebaystatic.com/m/mZOsMPbpqEevb-ojk9VFW_w/140.jpg"),
                                ClickUrl = new Uri("http://www.ebay.de/itm/like/282358849523?clk_rvr_id=1169086497773&vectorid=229487&lgeo=1&item=282358849523&rmvSB=true"),
                                ShopName = "ebay",
                                ShopImage = new Uri("https://ciuvo.com/media/merchants/ebayn.gif"),
                                HasShopRating = false,
                                ShopRating = Percent.FromProbability(0.99),
                                NumberOfShopRatings = 123,
                                PriceFormatted = "82,00 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "In Stock",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            },
                            new SimilarProduct()
                            {
                                Name = "Festplatte Toshiba Canvio BASICS,2,5 Zoll, extern, USB 3.0, 2TB",
                                Image = new Uri("https://img.offers.example/dynimg/ZKPjZvGZP62lIInZcqtdEO0cBfX28Ans3DrU21LmKOZAF4c0q9hDHUkenSPimO7AwFzJqygtnYHgZxvNfd19NR48i0bs9M6VrAPdmo2hPAJ/443915674.jpg"),
                                ClickUrl = new Uri("https://www.bueromarkt-ag.de/festplatte_toshiba_canvio_basics,p-hdtb320,l-billiger,pd-b2c.html?vpid=c007fad37130763f6baedbf6a02b8f27"),
                                ShopName = "bueromarkt-ag.de",
                                ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                                HasShopRating = false,
                                ShopRating = Percent.FromProbability(0),
                                NumberOfShopRatings = 45,
                                PriceFormatted = "78,92 €",
                                HasShippingCost = true,
                                ShippingCostFormatted = "+ 0,00 €",
                                HasAvailability = true,
                                Availability = "sofort lieferbar",
                                HasAvailibilityCode = true,
                                AvailabilityCode = ItemInShopAvailibilityCode.Available
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// A scenario with only a price-comparison best offer and an empty list collection.
        /// </summary>
        public class OnlyBestPriceComparison : BestAndOfferLists
        {
            /// <summary>
            /// The constructor sets all three inherited members. OfferLists is set explicitly, not
            /// left at its default.
            /// </summary>
            public OnlyBestPriceComparison()
            {
                // The reference product has a BestOfferTitle of its own.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €", BestOfferTitle="Besserer Preis hier..."};
                // A price-comparison best offer at 88,89 € with the 6,11 € saving (95,00 − 88,89),
                // which is Available. HasShopRating is not assigned, so it keeps the type's
                // default.
                Best = new BestOffer
                {
                    Type = OfferType.PriceComparison,
                    PriceComparison = new PriceComparison
                    {
                        Image = new Uri("https://img.offers.example/dynimg/LzMwCP4OH5_D7fyEjQRY4h6Ib0g7kvXmXDrU21LmKOZAF4c0q9hDHUdllFqcVu7FMLYa903chaf6oNlRqujT1yFVX8cPdWLQbBTFUMENhsz/374212153.jpg"),
                        HasSaving = true,
                        SavingFormatted = 6.11 + "€",
                        ClickUrl = new Uri("http://ciuvo.com/go/amazonde-b00d0l5bh8/WpEMZzSnadYp5_15ZbHKSFjuRgs/K5fTze31?p=K5fTze31.K5fTze31&ref=0"),
                        ShopName = "bueromarkt-ag.de",
                        ShopImage = new Uri("https://img.offers.example/shops/x/9765.gif"),
                        ShopRating = Percent.FromProbability(0.8400000000000001),
                        NumberOfShopRatings = 45,
                        PriceFormatted = "88,89 €",
                        HasShippingCost = true,
                        ShippingCostFormatted = "+ 0,00 €",
                        HasAvailability = true,
                        Availability = "verfügbar",
                        HasAvailibilityCode = true,
                        AvailabilityCode = ItemInShopAvailibilityCode.Available
                    }
                };
                // An empty list, not null. A consumer iterating it finds zero entries. NoOffers,
                // by contrast, never assigns OfferLists and leaves the base class's value in
                // place.
                OfferLists = new List<ItemList> { };
            }
        }

        /// <summary>
        /// A scenario with only a similar-product best offer and no lists.
        /// </summary>
        public class OnlyBestSimilarProduct : BestAndOfferLists
        {
            /// <summary>
            /// The constructor assigns Product, Best and an empty OfferLists.
            /// </summary>
            public OnlyBestSimilarProduct()
            {
                // A reference product without BestOfferTitle.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €"};
                // Type is OfferType.SimilarProduct with the 82,00 € item as payload. HasShopRating
                // is false while ShopRating 0.99 and 123 ratings are filled in. As with other
                // similar products, no saving fields are set.
                Best = new BestOffer
                {
                    Type = OfferType.SimilarProduct,
                    SimilarProduct = new SimilarProduct()
                        {
                            Name = "SEAGATE Expansion Portable Rescue Edition",
                            Image = new Uri("http://thumbs4.ebaystatic.com/m/mZOsMPbpqEevb-ojk9VFW_w/140.jpg"),
                            ClickUrl = new Uri("http://www.ebay.de/itm/like/282358849523?clk_rvr_id=1169086497773&vectorid=229487&lgeo=1&item=282358849523&rmvSB=true"),
                            ShopName = "ebay",
                            ShopImage = new Uri("https://ciuvo.com/media/merchants/ebayn.gif"),
                            HasShopRating = false,
                            ShopRating = Percent.FromProbability(0.99),
                            NumberOfShopRatings = 123,
                            PriceFormatted = "82,00 €",
                            HasShippingCost = true,
                            ShippingCostFormatted = "+ 0,00 €",
                            HasAvailability = true,
                            Availability = "In Stock",
                            HasAvailibilityCode = true,
                            AvailabilityCode = ItemInShopAvailibilityCode.Available
                        }
                };
                // An empty list rather than null, so enumerating it yields nothing.
                OfferLists = new List<ItemList> { };
            }
        }

        /// <summary>
        /// A scenario with only a coupon best offer, where the coupon carries a code, and no lists.
        /// </summary>
        public class OnlyBestCoupon : BestAndOfferLists
        {
            /// <summary>
            /// The constructor assigns Product, Best and an empty OfferLists.
            /// </summary>
            public OnlyBestCoupon()
            {
                // A reference product without BestOfferTitle.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted="95,00 €"};
                // This coupon sets Code and CodeTitle and has no ClickUrl or CodeUrl. It is the
                // code-only case, shown as a best offer rather than as a list entry. AdvantageType
                // is Percent with "50%" as its text.
                Best = new BestOffer
                {
                    Type = OfferType.Coupon,
                    Coupon = new Coupon
                    {
                        HasTitle = true,
                        Title="1 Jahr Gratisversand für 14,95 €",
                        Description="Gutscheincode im Warenkorb in das Gutschein Feld eintragen. Auf den Button klicken. Gilt anschließend für alle Bestellungen mit demselben Kundenkonto ab einem Einaufswert von 10€.",
                        AdvantageType= AdvantageType.Percent,
                        AdvantageFormatted="50%",
                        Conditions= new [] { "Für alle Bücher", "Ab 20€ pro Einkauf"},
                        Code = "12345",
                        CodeTitle = "Gutscheincode für portal.example"
                    }
                };
                // An empty list rather than null.
                OfferLists = new List<ItemList> { };
            }
        }

        /// <summary>
        /// A scenario with a coupon best offer that has neither a title nor an advantage text, and
        /// no lists.
        /// </summary>
        public class OnlyBestCouponFreeShipping : BestAndOfferLists
        {
            /// <summary>
            /// The constructor assigns Product, Best and an empty OfferLists.
            /// </summary>
            public OnlyBestCouponFreeShipping()
            {
                // A reference product without BestOfferTitle, identical in values to the other
                // product-based scenarios.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.amazon.de/dp/B00D0L5BH8"), Name = "Western Digital 2TB Elements tragbare externe Festplatte", Description = "USB 3.0 - WDBU6Y0020BBK-EESN", PriceFormatted = "95,00 €" };
                // HasTitle is false and Title is never set, so the coupon's only text is its
                // Description. AdvantageType is Absolute but AdvantageFormatted is not assigned.
                // Conditions is an empty array rather than null, so iterating it yields nothing.
                Best = new BestOffer
                {
                    Type = OfferType.Coupon,
                    Coupon = new Coupon
                    {
                        HasTitle = false,
                        Description = "1 Jahr Gratisversand für 14,95 €",
                        AdvantageType = AdvantageType.Absolute,
                        Conditions = new string[0],
                        ClickUrl = new Uri("https://www.amazon.de/Geschenkgutscheine/b/ref=nav_cs_gc?ie=UTF8&node=1571256031")
                    }
                };
                // An empty list rather than null.
                OfferLists = new List<ItemList> { };
            }
        }

        /// <summary>
        /// A scenario whose best offer is a vehicle-insurance input form instead of a product
        /// offer, with no lists.
        /// </summary>
        public class OnlyBestVehicleInsuranceInput : BestAndOfferLists
        {
            /// <summary>
            /// The constructor assigns Product, Best and an empty OfferLists.
            /// </summary>
            public OnlyBestVehicleInsuranceInput()
            {
                // This reference product sets only ShopUrl and BestOfferTitle. Name, Description
                // and PriceFormatted keep ReferenceProduct's defaults, because the offer is not
                // tied to a priced item.
                Product = new ReferenceProduct { ShopUrl = new Uri("https://www.verivox.de/kfz-versicherung/"), BestOfferTitle = "KFZ-Versicherung vergleichen & sparen" };
                // Type is OfferType.VehicleInsuranceInput, with the payload in the
                // VehicleInsuranceInput property. It carries a prompt Title, Region "de", a sample
                // hint in SampleText and a ContinuationUrl whose query ends in the literal token
                // "[input]". Nothing in this file replaces that token.
                Best = new BestOffer
                {
                    Type = OfferType.VehicleInsuranceInput,
                    VehicleInsuranceInput = new VehicleInsuranceInput
                    {
                        HasTitle = true,
                        Title = "Bitte Kennzeichen eingeben:",
                        Region = "de",
                        AdvantageType = AdvantageType.VehicleInsurance,
                        AdvantageFormatted = "50%",
                        ContinuationUrl = new Uri("https://api.dealservice.example/out/6de486e2719a05f7411be1663404d2c83b38213f45c710e624b8dd4c47b89a89?okz=[input]"),
                        SampleText="z.B. M für München"
                    }
                };
                // An empty list rather than null.
                OfferLists = new List<ItemList> { };
            }
        }

        /// <summary>
        /// The scenario with no data of its own. It assigns none of Product, Best or OfferLists.
        /// </summary>
        public class NoOffers : BestAndOfferLists
        {
            /// <summary>
            /// The empty body leaves Product, Best and OfferLists at whatever BestAndOfferLists
            /// sets them to. Unlike the Only* scenarios, OfferLists is therefore not guaranteed to
            /// be an empty list here.
            /// </summary>
            public NoOffers()
            {
            }
        }
    }
}
