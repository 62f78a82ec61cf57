extern alias main;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using main::ValvaTec;
using main::ValvaTec.SDK;
using ValvaTec.Common;
using ValvaTec.Stubs;
using Xunit;
using Xunit.Abstractions;

namespace ValvaTec.Tests
{
    /// <summary>AppModel against the stub offer API: a page in, the offers and notifications out.</summary>
    [Collection("stub")]
    public class AppModelTests
    {
        private const string ShopPage = "https://www.shop.example/festplatte-wd-elements";
        private readonly StubFixture m_Stub;
        private readonly ITestOutputHelper m_Output;
        private readonly List<string> m_Notes = new List<string>();
        /// <summary>
        /// Set by HasData or Idle, the two notifications that end a query; Page waits on it only
        /// when Busy showed that a query started.
        /// </summary>
        private readonly ManualResetEventSlim m_Answered = new ManualResetEventSlim();
        private string m_Token;

        public AppModelTests(StubFixture stub, ITestOutputHelper output)
        {
            m_Stub = stub;
            m_Output = output;
        }

        /// <summary>
        /// Fresh globals, the API URLs on the stub, the given Name=value options, the analytics
        /// posting each event at once to the stub collector, and the notifications recorded.
        /// </summary>
        private AppConfig Fresh(params string[] options)
        {
            var config = MainProgram.Fresh();
            config.ParseCommandline(new[] { "ClientId=client-1", "DalrotiaApiClient=valvatec", "DalrotiaApiUrl=" + m_Stub.Url("dalrotia/"),
                "BrabezaOfferApiUrl=" + m_Stub.Url("brabeza/"), "BrabezaWhitelistApiUrl=" + m_Stub.Url("brabeza/"), "ItemSourceName=DalrotiaApiGateway" }.Concat(options).ToList());
            var sink = config.DalrotiaMixPanelRuntimeDataSinkConfig;
            sink.ApiUrl = m_Stub.Url("track").AbsoluteUri;
            // A new token per test lets m_Stub.Events pick out this test's analytics events,
            // because the stub fixture is shared by the whole "stub" collection.
            sink.Token = m_Token = System.Guid.NewGuid().ToString();
            sink.Unbuffered = true;

            var hub = Global.Hub;
            hub.BrowserChanged.Subscribe(m => Note("BrowserChanged"));
            hub.FeedbackBusyRequestingItems.Subscribe(m => Note("Busy"));
            hub.OffersChanged.Subscribe(m => Note("OffersChanged"));
            hub.FeedbackHasData.Subscribe(m => { Note("HasData"); m_Answered.Set(); });
            hub.FeedbackActiveAndIdle.Subscribe(m => { Note("Idle"); m_Answered.Set(); });
            return config;
        }

        private void Note(string name)
        {
            lock (m_Notes)
            {
                // The thread id is appended so that a test can check which thread published; Page
                // strips it off again before returning the names.
                m_Notes.Add(name + "@" + Thread.CurrentThread.ManagedThreadId);
            }
        }

        /// <summary>The page enters; once queried, its answer is waited for. The notification names.</summary>
        private List<string> Page(string url)
        {
            m_Notes.Clear();
            m_Answered.Reset();
            Global.Model.SetBrowserPage(new IntPtr(42), new Uri(url));
            // A call queued behind SetBrowserPage's (Mono's Dispatcher.Invoke does not return).
            var passed = new ManualResetEventSlim(Global.Model.Dispatcher == null);
            Global.Model.Dispatcher?.BeginInvoke(DispatcherPriority.Normal, new Action(passed.Set));
            Assert.True(passed.Wait(TimeSpan.FromSeconds(10)));
            // Without Busy no query was made, so there is no answer to wait for.
            if (m_Notes.Any(n => n.StartsWith("Busy")))
            {
                Assert.True(m_Answered.Wait(TimeSpan.FromSeconds(20)));
            }
            lock (m_Notes)
            {
                // Only the names are returned, so expected sequences compare without thread ids.
                return m_Notes.Select(n => n.Split('@')[0]).ToList();
            }
        }

        private void Print(BestAndOfferLists offers)
        {
            // Best may be null. Adding two strings with + treats null as empty, so this prints the
            // shop name or the coupon title, whichever one is set.
            m_Output.WriteLine("{0} {1}: best {2} {3}", offers.Product.Name, offers.Product.PriceFormatted, offers.Best?.Type,
                offers.Best?.PriceComparison?.ShopName + offers.Best?.Coupon?.Title);
            foreach (var list in offers.OfferLists)
            {
                m_Output.WriteLine("  {0}: {1}", list.GetType().Name, list.LinkText);
            }
        }

        [Fact]
        public void WhitelistedShopPageGetsOffersOnTheDispatcherThread()
        {
            Fresh();
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            // A dispatcher thread of its own with a German UI culture. Dispatcher.Run blocks until
            // InvokeShutdown, and IsBackground keeps the thread from holding the process open if
            // shutdown is never reached.
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                ready.Set();
                Dispatcher.Run();
            }) { IsBackground = true };
            thread.Start();
            // Waits until dispatcher is assigned before Global.Model.Use reads it.
            ready.Wait();
            try
            {
                Global.Model.Use(dispatcher);
                Global.Model.Start().Wait();

                Assert.Equal(new[] { "Busy", "OffersChanged", "HasData" }, Page(ShopPage));
                // Every notification must have been published on the dispatcher thread.
                Assert.All(m_Notes, n => Assert.EndsWith("@" + thread.ManagedThreadId, n));
            }
            finally
            {
                // Shutdown sits in finally so that Dispatcher.Run returns even when an assertion
                // fails.
                dispatcher.InvokeShutdown();
            }

            var offers = Global.Model.CurrentOffers;
            Print(offers);
            Assert.Equal(new IntPtr(42), Global.Model.CurrentBrowser.Wnd);
            Assert.Equal(BestAndOfferLists.OfferType.PriceComparison, offers.Best.Type);
            Assert.Equal("plus.de", offers.Best.PriceComparison.ShopName);
            // Item counts in this order: price comparison 2, similar products 1, coupons 2.
            Assert.Equal(new[] { 2, 1, 2 }, new[] { offers.OfferLists.OfType<BestAndOfferLists.PriceComparisonList>().Single().Items.Count,
                offers.OfferLists.OfType<BestAndOfferLists.SimilarProductList>().Single().Items.Count, offers.OfferLists.OfType<BestAndOfferLists.CouponList>().Single().Items.Count });
            var coupon = offers.OfferLists.OfType<BestAndOfferLists.CouponList>().Single().Items[0];
            Assert.Equal(BestAndOfferLists.AdvantageType.Percent, coupon.AdvantageType);
            Assert.Equal(new Uri(m_Stub.Server.BaseUrl + "couponcode/c10"), coupon.CodeUrl);

            // Event order is not fixed, so the names are sorted before comparing.
            var events = m_Stub.Events(m_Token, 6);
            Assert.Equal(new[] { "Impression", "PositiveResult", "Request", "Result", "Signup", "Whitelist Loaded" }, events.Select(e => (string)e["event"]).OrderBy(n => n));
            var result = events.Single(e => (string)e["event"] == "Result")["properties"];
            Assert.Equal("shop.example", (string)result["Context Domain"]);
            Assert.Equal(94.99, (double)result["Context Price"]);
            Assert.Equal("EUR", (string)result["Context Currency"]);
            Assert.Equal(88.95, (double)result["Result Items Price Comparison Price Cheapest"]);
            Assert.Equal("pricecomparison", (string)result["Result Best Item Type"]);
            Assert.True((bool)result["Result Best Item HasImage"]);
            Assert.Equal(2, (int)events.Single(e => (string)e["event"] == "Whitelist Loaded")["properties"]["Entry Count"]);
        }

        [Fact]
        public void PagesOffTheWhitelistPausedOrSuspendedGetNone()
        {
            var config = Fresh();
            Global.Model.Start().Wait();

            // A page off the whitelist gives no query: BrowserChanged then Idle, and no current
            // browser.
            Assert.Equal(new[] { "BrowserChanged", "Idle" }, Page("https://www.other.example/festplatte"));
            Assert.Null(Global.Model.CurrentBrowser);

            // After the close click the shop page is answered like one off the whitelist.
            Global.Hub.CloseOfferClick.Publish(new CloseOfferClickNotification(new Uri(ShopPage)));
            Assert.Equal(new[] { "BrowserChanged", "Idle" }, Page(ShopPage));

            config.Paused = true;
            // While paused only BrowserChanged comes, and no offers are set.
            Assert.Equal(new[] { "BrowserChanged" }, Page(ShopPage + "?page=2"));
            Assert.Null(Global.Model.CurrentOffers);
            Assert.Equal(new[] { "ClientDeactivated", "Whitelist Loaded" }, m_Stub.Events(m_Token, 2).Select(e => (string)e["event"]).OrderBy(n => n));
        }

        [Fact]
        public void AnApiErrorIsLoggedAndEndsIdleWithNoOffers()
        {
            var config = Fresh();
            // The offer API moves to a port from FreePort, so the request fails and the error path
            // runs.
            config.DalrotiaItemSource.OfferApiUrl = new UriBuilder(m_Stub.Url("dalrotia/")) { Port = StubServer.FreePort() }.Uri;
            Global.Model.Start().Wait();
            var warnings = new List<string>();
            // The global log handler is replaced here and restored in finally, so other tests are
            // not captured.
            Log.LogHandler = (level, context, message) => { if (context == "Query") warnings.Add(message); };
            try
            {
                // OffersChanged still comes, but the query ends with Idle instead of HasData.
                Assert.Equal(new[] { "Busy", "OffersChanged", "Idle" }, Page(ShopPage));
            }
            finally
            {
                Log.LogHandler = null;
            }
            Assert.Null(Global.Model.CurrentOffers);
            Assert.Contains(warnings, w => w.StartsWith(ShopPage));
        }

        [Fact]
        public void BrabezaStyleSourceAnswers()
        {
            Fresh("ItemSourceName=BrabezaApiGateway", "ShowSimilarProducts=false");
            Global.Model.Start().Wait();

            Assert.Equal(new[] { "Busy", "OffersChanged", "HasData" }, Page(ShopPage));
            Assert.Equal("plus.de", Global.Model.CurrentOffers.Best.PriceComparison.ShopName);
            Assert.Equal(2, Global.Model.CurrentOffers.OfferLists.Count);
        }

        [Fact]
        public void PreFilledCacheIndexAnswersWithoutTheApi()
        {
            var index = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "prefill", "index.json");
            // The offer API points away from the stub, so the offers can only come from the
            // prefill index; the whitelist still comes from the stub.
            var config = Fresh("DalrotiaApiUrl=http://prefill.example/dalrotia/", "DalrotiaItemSourcePreFillCacheIndex=" + index);
            config.DalrotiaWhitelist.WhitelistApiUrl = m_Stub.Url("dalrotia/");
            Global.Model.Start().Wait();

            Assert.Equal(new[] { "Busy", "OffersChanged", "HasData" }, Page(ShopPage));
            var offers = Global.Model.CurrentOffers;
            Print(offers);
            Assert.Equal(BestAndOfferLists.OfferType.Coupon, offers.Best.Type);
            Assert.Equal("NEU5", offers.Best.Coupon.Code);
            Assert.Single(offers.OfferLists);
        }

        [Fact]
        public void TestSourceGivesTheDomainModelTestDataSets()
        {
            Fresh("ItemSourceName=Test");
            Global.Model.Start().Wait();

            Assert.Equal(new[] { "Busy", "OffersChanged", "HasData" }, Page("https://any.example/"));
            Assert.IsType<DomainModelTestData.Complete>(Global.Model.CurrentOffers);
            // A second page in a row keeps the window until its answer: no BrowserChanged.
            Assert.Equal(new[] { "Busy", "OffersChanged", "HasData" }, Page("https://any.example/couponasbest"));
            Assert.IsType<DomainModelTestData.CouponAsBest>(Global.Model.CurrentOffers);
            Assert.Equal(new[] { "Busy", "OffersChanged", "Idle" }, Page("https://any.example/NoOffers"));
            Assert.Null(Global.Model.CurrentOffers);
        }

        [Fact]
        public void TimedPauseEndsWhenItsTimeIsPast()
        {
            var config = Fresh();
            Global.Model.Start().Wait();

            config.PausedHalfDay = true;
            Assert.True(config.Paused);
            // PauseStart moved back by a full PauseHalfDaySec, so the half-day pause is already
            // due to end.
            config.PauseStart = DateTime.UtcNow.AddSeconds(-config.PauseHalfDaySec);

            Assert.Equal(new[] { "ClientActivated", "ClientDeactivated", "Whitelist Loaded" }, m_Stub.Events(m_Token, 3).Select(e => (string)e["event"]).OrderBy(n => n));
            Assert.False(config.Paused || config.PausedHalfDay);
        }
    }
}
