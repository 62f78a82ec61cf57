extern alias main;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using main::ValvaTec;
using main::ValvaTec.SDK;
using Xunit;

namespace ValvaTec.Tests
{
    [Collection("stub")]
    public class OfferWindowTests
    {
        private class Window : IAppWindow
        {
            public int Closed;
            public readonly List<Type> Pages = new List<Type>();
            public Type MainPage { get; set; } = typeof(MainPageViewModel);
            public void Close() => Closed++;
            public void Page(Type viewModel) => Pages.Add(viewModel);
        }

        private static MainPageViewModel MainPage(BestAndOfferLists offers, Window window)
        {
            Global.Model.CurrentOffers = offers;
            return new MainPageViewModel(window);
        }

        private static List<NavigateOfferRequest> Clickouts()
        {
            var list = new List<NavigateOfferRequest>();
            Global.Hub.NavigateOffer.Subscribe(list.Add);
            return list;
        }

        [Fact]
        public void MainPageShowsTheBestOfferOfItsKindAndLinksToTheLists()
        {
            MainProgram.Fresh();
            var window = new Window();

            var page = MainPage(new DomainModelTestData.Complete(), window);
            Assert.True(page.IsBestPriceComparisonVisible && !page.IsBestSimilarProductVisible && !page.IsBestCouponVisible);
            Assert.Equal("Besserer Preis verfügbar und ein langer Titel der umbrechen soll.", page.BestTitle);
            Assert.Equal(new[] { "Alle 5 Kaufangebote anzeigen", "2 vergleichbare Angebote anzeigen", "4 Gutscheine für Amazon" }, page.OfferListLinks.Select(l => l.LinkText));
            foreach (var link in page.OfferListLinks) link.NavigateCommand.Execute(null);
            Assert.Equal(new[] { typeof(PriceComparisonPageViewModel), typeof(SimilarProductPageViewModel), typeof(CouponPageViewModel) }, window.Pages);
            Assert.True(page.CanMinimize);

            Assert.True(MainPage(new DomainModelTestData.SimilarProductAsBest(), window).IsBestSimilarProductVisible);
            Assert.True(MainPage(new DomainModelTestData.CouponAsBest(), window).IsBestCouponVisible);
            page = MainPage(new DomainModelTestData.OnlyBestVehicleInsuranceInput(), window);
            Assert.True(page.IsBestVehicleInsuranceInputVisible && !page.IsBestPriceComparisonVisible);
            Assert.Empty(page.OfferListLinks);
            Assert.False(page.CanMinimize);

            page = MainPage(new DomainModelTestData.NoOffers(), window);
            Assert.False(page.IsBestTitleVisible || page.IsBestPriceComparisonVisible || page.IsBestCouponVisible);
        }

        [Fact]
        public void TutorialChainsTheUnseenBalloonsInDisplayOrder()
        {
            var config = MainProgram.Fresh();
            var window = new Window();
            var page = MainPage(new DomainModelTestData.Complete(), window);

            var chain = new List<string>();
            for (var name = page.BestPriceComparisonBalloon.Name; name != null; )
            {
                chain.Add(name);
                var balloon = new[] { page.BestPriceComparisonBalloon, page.FeedbackButtonBalloon, page.SettingsButtonBalloon, page.CloseButtonBalloon }
                    .Concat(page.OfferListLinks.Select(l => l.Balloon)).First(b => b.Name == name);
                Assert.Equal(chain.Count > 1 ? chain[chain.Count - 2] : null, balloon.Back);
                name = balloon.Next;
            }
            Assert.Equal(new[] { "BestPriceComparisonBalloon", "PriceComparisonLinkBalloon", "SimilarProductLinkBalloon", "CouponLinkBalloon",
                "FeedbackButtonBalloon", "SettingsButtonBalloon", "CloseButtonBalloon" }, chain);

            var shown = new List<string>();
            Global.Hub.TutorialBalloon.Subscribe(m => shown.Add(m.BalloonName));
            page.TutorialBalloonNotification.Execute("CouponLinkBalloon");
            Assert.Equal(new[] { "CouponLinkBalloon" }, shown);

            page.TutorialBalloonNotification.Execute("BestPriceComparisonBalloon");
            Assert.Equal("CouponLinkBalloon,BestPriceComparisonBalloon,", config.SeenTutorialBalloons);
            Global.Hub.OffersChanged.Publish(new OffersChangedNotification());
            Assert.Null(page.BestPriceComparisonBalloon);
            Assert.Null(page.OfferListLinks[0].Balloon.Back);
            Assert.Equal("FeedbackButtonBalloon", page.OfferListLinks[1].Balloon.Next);
            Assert.Null(page.OfferListLinks[2].Balloon);
        }

        [Fact]
        public void OffersShowTheirTextsAndClickoutPublishesPriceAndCurrency()
        {
            MainProgram.Fresh();
            var culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                var window = new Window();
                var clickouts = Clickouts();
                var complete = new DomainModelTestData.Complete();

                var offer = new PriceComparisonViewModel(window, complete.PriceComparisons.Items[1], 2);
                Assert.Equal("88,89 €", offer.Price);
                Assert.Equal("+ 0,00 €", offer.Shipping);
                Assert.EndsWith("placeholder_100x100.png", offer.Image);
                Assert.EndsWith("availability_green_2x.png", offer.AvailabilityStatusIcon);
                offer.ClickoutCommand.Execute(null);
                var clickout = clickouts.Single();
                Assert.Equal(BestAndOfferLists.OfferType.PriceComparison, clickout.Type);
                Assert.Equal(88.89, clickout.Price, 2);
                Assert.Equal("EUR", clickout.Currency);
                Assert.Equal(6.11, clickout.SavingPercent, 2);
                Assert.Equal("bueromarkt-ag.de", clickout.ShopName);
                Assert.Equal(2, clickout.ItemPosition);
                Assert.Equal(1, window.Closed);

                var best = MainPage(complete, window);
                best.BestClickoutCommand.Execute(null);
                Assert.Equal(71.95, clickouts.Last().Price, 2);
                Assert.Equal(0, clickouts.Last().ItemPosition);

                var codes = new List<CouponClickRequest>();
                Global.Hub.CouponClick.Subscribe(codes.Add);
                var withCode = new CouponViewModel(window, complete.Coupons.Items[2], 3);
                Assert.Equal("- Für alle Bücher" + Environment.NewLine + "- Ab 20€ pro Einkauf", withCode.Conditions);
                Assert.True(withCode.IsCodeIndicatorVisible && withCode.CanClickout);
                withCode.ClickoutCommand.Execute(null);
                Assert.Equal("12345", codes.Single().Code);
                Assert.Equal("Coupon code included", codes.Single().Title);
                Assert.Equal(2, clickouts.Count);

                var link = new CouponViewModel(window, complete.Coupons.Items[1], 2);
                Assert.False(link.IsCodeIndicatorVisible);
                link.ClickoutCommand.Execute(null);
                Assert.Equal(BestAndOfferLists.OfferType.Coupon, clickouts.Last().Type);
                Assert.Single(codes);

                var insurance = new VehicleInsuranceInputViewModel(window, new DomainModelTestData.OnlyBestVehicleInsuranceInput().Best.VehicleInsuranceInput, 0);
                Assert.Equal("Bitte Kennzeichen eingeben:", insurance.Title);
                Assert.Equal("z.B. M für München", insurance.SampleText);
                Assert.Contains("okz=[input]", insurance.ContinuationUrl.AbsoluteUri);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
