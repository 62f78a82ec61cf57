/*
 * Turns a clicked offer into a NavigateOfferRequest published on Global.Hub, with one overload per
 * offer kind and the list position passed through. Formatted price and saving strings are parsed
 * with the current UI culture into a number and a currency code taken from the price's symbol. An
 * empty string leaves 0 and an empty currency. Coupons can also publish a CouponClickRequest
 * carrying their code details.
 */
using ValvaTec.Common;
using ValvaTec.SDK;
using System.Threading;
using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
    public static class ClickoutHelper
    {
        public static void Clickout(PriceComparison offer, int position)
        {
            double savingPercent = 0, offerPrice = 0;
            string offerCurrency = "";
            if (!string.IsNullOrEmpty(offer.SavingFormatted))
            {
                // Only price comparisons carry a saving percentage, and the other overloads pass
                // 0.
                savingPercent = CurrencyHelper.DoubleFromPercentString(offer.SavingFormatted);
            }
            if (!string.IsNullOrEmpty(offer.PriceFormatted))
            {
                CurrencyHelper.ParsePriceString(offer.PriceFormatted, Thread.CurrentThread.CurrentUICulture, out offerPrice, out string offerPriceCurrency);
                offerCurrency = CurrencyHelper.GetCurrencyFromSymbol(offerPriceCurrency);
            }
            Global.Hub.NavigateOffer.Publish(new NavigateOfferRequest(offer.ClickUrl, BestAndOfferLists.OfferType.PriceComparison, savingPercent, offer.ShopName, offerPrice, offerCurrency, position));
        }

        public static void Clickout(SimilarProduct offer, int position)
        {
            double offerPrice = 0;
            string offerCurrency = "";
            if (!string.IsNullOrEmpty(offer.PriceFormatted))
            {
                CurrencyHelper.ParsePriceString(offer.PriceFormatted, Thread.CurrentThread.CurrentUICulture, out offerPrice, out string offerPriceCurrency);
                offerCurrency = CurrencyHelper.GetCurrencyFromSymbol(offerPriceCurrency);
            }
            Global.Hub.NavigateOffer.Publish(new NavigateOfferRequest(offer.ClickUrl, BestAndOfferLists.OfferType.SimilarProduct, 0, offer.ShopName, offerPrice, offerCurrency, position));
        }

        public static void Clickout(Coupon offer, int position)
        {
            // A coupon without a ClickUrl publishes no navigation request. A coupon that has both
            // a URL and a code or code URL publishes both requests, navigation first.
            if (offer.ClickUrl != null)
            {
                Global.Hub.NavigateOffer.Publish(new NavigateOfferRequest(offer.ClickUrl, BestAndOfferLists.OfferType.Coupon, 0, "", 0, "", position));
            }
            if (!string.IsNullOrEmpty(offer.Code) || offer.CodeUrl != null)
            {
                Global.Hub.CouponClick.Publish(new CouponClickRequest(offer.CodeTitle, offer.Title, offer.Code, offer.CodeUrl));
            }
        }
    }
}
