using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using ValvaTec.Common;
using ValvaTec.Hypermedia;
using ValvaTec.SDK;
using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
    /// <summary>
    /// The program's state: the active browser window, the offers for its page and the coupon code
    /// shown in the code window. A new page enters through SetBrowserPage (the Windows detector
    /// calls it); pages on the whitelist of the item source that ItemSourceName selects are asked
    /// for offers while the program is not paused and the page is not suspended.
    /// </summary>
    public class AppModel
    {
        /// <summary>
        /// A browser window (its handle) and the URL of the page it shows.
        /// </summary>
        public class BrowserInfo
        {
            public IntPtr Wnd { get; set; }
            public Uri Url { get; set; }
        }

        /// <summary>
        /// The UI thread's dispatcher, set by the main window through Use. The model's state
        /// changes and notifications run on its thread; without one they run on the caller's.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// The browser window and page that the offer window belongs to; null while the page gets
        /// no offers (no browser in front, paused, suspended, off the whitelist or none found).
        /// While a new page's query runs it keeps the earlier page's, until the answer comes.
        /// </summary>
        public BrowserInfo CurrentBrowser { get; set; }

        /// <summary>
        /// The offers for CurrentBrowser's page; null when it has none.
        /// </summary>
        public BestAndOfferLists CurrentOffers { get; set; }

        public CouponCodeModel CurrentCouponCode { get; set; }

        /// <summary>
        /// While true the offer window stays attached to its browser window: while its tutorial
        /// runs, the code window is open or its settings page is shown. (The info window is a
        /// window of its own.)
        /// </summary>
        public bool IsOnhold => _tutorial || _codeWindow || _settings;

        private readonly History _history = new History();

        private readonly Timer _pauseTimer;

        private IItemSource _itemSource;

        /// <summary>
        /// Empty until loaded, so no page passes before; null for an item source without a
        /// whitelist (the test data), so every page passes.
        /// </summary>
        private volatile WhitelistModel _whitelist = new WhitelistModel();

        private BrowserUrlDetector _detector;

        private int _request;

        private bool _tutorial, _codeWindow, _settings;

        public AppModel()
        {
            _pauseTimer = new Timer(state => Dispatch(EndTimedPause));

            var hub = Global.Hub;
            hub.CouponClick.Subscribe(HandleCouponClick);
            hub.TutorialBalloon.Subscribe(m => { if (!Global.Config.SeenTutorialBalloons.Contains(m.BalloonName)) Global.Config.SeenTutorialBalloons += m.BalloonName + ","; });
            hub.CloseOfferClick.Subscribe(m => { if (m.Url != null) _history.Suspend(m.Url); });
            hub.ConfigChanged.Subscribe(HandleConfigChanged);
            hub.TutorialStarted.Subscribe(m => _tutorial = true);
            hub.TutorialFinished.Subscribe(m => _tutorial = false);
            hub.CodeWindowOpened.Subscribe(m => _codeWindow = true);
            hub.CodeWindowClosed.Subscribe(m => _codeWindow = false);
            hub.SettingsOpened.Subscribe(m => _settings = true);
            hub.SettingsClosed.Subscribe(m => _settings = false);
        }

        public void Use(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }

        /// <summary>
        /// Picks the item source and whitelist by ItemSourceName (the API configs that
        /// AfterCommandline built; names without them serve the test data), schedules the end of a
        /// timed pause and, on Windows, starts the browser detection. The returned task loads the
        /// whitelist on a worker thread.
        /// </summary>
        public Task Start()
        {
            var config = Global.Config;
            ItemSource.ConfigSet itemSource = null;
            WhiteList.ConfigSet whitelist = null;
            if (config.ItemSourceName == AppConfig.ItemSourceNames.DalrotiaApiGateway)
            {
                itemSource = config.DalrotiaItemSource;
                whitelist = config.DalrotiaWhitelist;
            }
            else if (config.ItemSourceName == AppConfig.ItemSourceNames.BrabezaApiGateway)
            {
                itemSource = config.BrabezaItemSource;
                whitelist = config.BrabezaWhitelist;
            }
            else if (config.ItemSourceName == AppConfig.ItemSourceNames.MockApiGateway)
            {
                itemSource = config.MockItemSource;
                whitelist = config.MockWhitelist;
            }
            _itemSource = itemSource != null ? (IItemSource)new ApiItemSource(itemSource) : new TestDataItemSource();
            _whitelist = whitelist != null ? new WhitelistModel() : null;
            Log.Info(string.Format("{0}: {1}", config.ItemSourceName, _itemSource.GetType().Name), "Start");

            SchedulePauseEnd();

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                _detector = new BrowserUrlDetector(SetBrowserPage);
                _detector.Start();
            }

            return whitelist != null ? Task.Run(() => LoadWhitelist(whitelist)) : Task.FromResult(0);
        }

        public void Stop()
        {
            _detector?.Stop();
            _pauseTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// A new page in the browser window wnd (url null: no browser page in front).
        /// Unless paused, suspended or off the whitelist, the query on a worker thread, whose answer
        /// becomes CurrentOffers; the offer window stays as it is until then. A page with no query
        /// gets BrowserChanged with no browser.
        /// </summary>
        public void SetBrowserPage(IntPtr wnd, Uri url)
        {
            Dispatch(() =>
            {
                var config = Global.Config;
                var request = Interlocked.Increment(ref _request);
                var entry = url == null ? null : _whitelist == null ? new WhitelistEntry { Domain = url.Host } : WhitelistSource.Match(_whitelist, url);
                var wanted = entry != null && !config.Paused && !_history.IsSuspended(url);
                Log.Verbose(string.Format("{0} {1}", url?.AbsoluteUri, wanted ? "query" : "none"), "SetBrowserPage");

                if (!wanted)
                {
                    CurrentBrowser = null;
                    Global.Hub.BrowserChanged.Publish(new BrowserChangedNotification());
                    // The tray icon leaves its "found" image; while paused it keeps its paused one.
                    if (!config.Paused)
                    {
                        Global.Hub.FeedbackActiveAndIdle.Publish(new FeedbackActiveAndIdleNotification());
                    }
                    return;
                }

                Global.Hub.FeedbackBusyRequestingItems.Publish(new FeedbackBusyRequestingItemsNotification());
                bool showPriceComparison = config.ShowPriceComparison, showSimilarProducts = config.ShowSimilarProducts, showCoupons = config.ShowCoupons;
                // Prices are parsed with the UI culture, as the clickouts do.
                var culture = Thread.CurrentThread.CurrentUICulture;
                var clientId = config.ClientId;
                Task.Run(() => Query(request, wnd, url, entry.Domain, culture, clientId, showPriceComparison, showSimilarProducts, showCoupons));
            });
        }

        private void Query(int request, IntPtr wnd, Uri url, string domain, CultureInfo culture, string clientId, bool showPriceComparison, bool showSimilarProducts, bool showCoupons)
        {
            var region = Global.Config.Culture;
            Global.Tracker.RequestEvent(region, domain, 0, "", "");
            if (Global.Config.FirstRequest)
            {
                Global.Config.FirstRequest = false;
                Global.Tracker.FirstRequestEvent(region, domain, 0, "", "");
            }

            BestAndOfferLists offers = null;
            double price = 0, cheapest = 0;
            string currency = "";
            int priceComparisons = 0, similarProducts = 0, coupons = 0;
            var watch = Stopwatch.StartNew();
            try
            {
                var answer = _itemSource.GetOffers(url, clientId, showPriceComparison, showSimilarProducts, showCoupons);
                offers = answer.Offers;
                var lists = offers.OfferLists ?? new System.Collections.Generic.List<ItemList>();
                priceComparisons = lists.OfType<PriceComparisonList>().Sum(l => l.Items.Count);
                similarProducts = lists.OfType<SimilarProductList>().Sum(l => l.Items.Count);
                coupons = lists.OfType<CouponList>().Sum(l => l.Items.Count);
                if (offers.Best == null && priceComparisons + similarProducts + coupons == 0)
                {
                    offers = null;
                }

                price = Price(offers?.Product.PriceFormatted, culture, out currency);
                cheapest = lists.OfType<PriceComparisonList>().SelectMany(l => l.Items)
                    .Select(i => Price(i.PriceFormatted, culture, out _)).Where(p => p > 0).DefaultIfEmpty(0).Min();
                var best = offers?.Best;
                Global.Tracker.ResultEvent(answer.Status, answer.Cached, watch.ElapsedMilliseconds, region, domain, price, currency, "",
                    best?.Type ?? default(OfferType), best?.PriceComparison?.Image != null || best?.SimilarProduct?.Image != null,
                    priceComparisons, cheapest, similarProducts, coupons);
            }
            catch (Exception ex)
            {
                offers = null;
                Log.Warning(string.Format("{0}: {1}", url.AbsoluteUri, ex), "Query");
            }

            Dispatch(() =>
            {
                // A newer page came meanwhile: this answer is no longer shown.
                if (request != Volatile.Read(ref _request))
                {
                    return;
                }
                CurrentBrowser = offers != null ? new BrowserInfo { Wnd = wnd, Url = url } : null;
                CurrentOffers = offers;
                // On new offers the offer window goes back to its main page without SettingsClosed.
                _settings = false;
                Global.Hub.OffersChanged.Publish(new OffersChangedNotification());
                if (offers != null)
                {
                    Global.Hub.FeedbackHasData.Publish(new FeedbackHasDataNotification());
                    Global.Tracker.ImpressionEvent(region, domain, price, currency, "", offers.Best?.Type ?? default(OfferType), priceComparisons, cheapest, similarProducts, coupons);
                }
                else
                {
                    Global.Hub.FeedbackActiveAndIdle.Publish(new FeedbackActiveAndIdleNotification());
                }
            });
        }

        private static double Price(string formatted, CultureInfo culture, out string currency)
        {
            double amount = 0;
            string symbol = "";
            if (!string.IsNullOrEmpty(formatted))
            {
                CurrencyHelper.ParsePriceString(formatted, culture, out amount, out symbol);
            }
            currency = CurrencyHelper.GetCurrencyFromSymbol(symbol);
            return amount;
        }

        private void LoadWhitelist(WhiteList.ConfigSet config)
        {
            var watch = Stopwatch.StartNew();
            int status = 0;
            try
            {
                HttpInfo info;
                _whitelist = WhitelistSource.Load(config, Global.Config.ClientId, out info);
                status = (int)info.StatusCode;
            }
            catch (Exception ex)
            {
                int.TryParse((ex as ProblemException)?.Problem.Status, out status);
                Log.Warning(ex.ToString(), "LoadWhitelist");
            }
            Log.Info(string.Format("{0} entries", _whitelist.List.Count), "LoadWhitelist");
            Global.Tracker.WhitelistLoadedEvent(watch.ElapsedMilliseconds, status, _whitelist.List.Count);
        }

        private void HandleCouponClick(CouponClickRequest m)
        {
            CurrentCouponCode = new CouponCodeModel(m.Title, m.Text, m.Code, m.CodeUrl);
            Dispatch(() => CodeWindowSingleton.Open());
        }

        private void HandleConfigChanged(ConfigChangedNotification m)
        {
            var config = Global.Config;
            switch (m.PropertyName)
            {
                case nameof(AppConfig.Paused):
                    Global.Tracker.PausedEvent(config.Paused, config.PausedHalfDay, config.PausedOneDay, config.PausedPermanently, config.ShowPriceComparison, config.ShowSimilarProducts, config.ShowCoupons);
                    break;
                // Each pause kind stamps PauseStart last and the end of a pause resets it, so its
                // change (re)schedules the end of a timed pause.
                case nameof(AppConfig.PauseStart):
                    SchedulePauseEnd();
                    break;
            }
        }

        /// <summary>
        /// When a timed pause ends: PauseHalfDaySec or PausedOneDaySec after PauseStart (UTC); null
        /// when not paused or paused permanently.
        /// </summary>
        private static DateTime? PauseEnd()
        {
            var config = Global.Config;
            if (!config.Paused)
            {
                return null;
            }
            if (config.PausedHalfDay)
            {
                return config.PauseStart.AddSeconds(config.PauseHalfDaySec);
            }
            if (config.PausedOneDay)
            {
                return config.PauseStart.AddSeconds(config.PausedOneDaySec);
            }
            return null;
        }

        private void SchedulePauseEnd()
        {
            var end = PauseEnd();
            var due = end == null ? Timeout.InfiniteTimeSpan : TimeSpan.FromTicks(Math.Max(0, (end.Value - DateTime.UtcNow).Ticks));
            _pauseTimer.Change(due, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// A timer that fired early schedules again.
        /// </summary>
        private void EndTimedPause()
        {
            if (PauseEnd() <= DateTime.UtcNow)
            {
                Log.Info("timed pause is over", "EndTimedPause");
                Global.Config.Paused = false;
            }
            else
            {
                SchedulePauseEnd();
            }
        }

        private void Dispatch(Action action)
        {
            if (Dispatcher == null || Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
            }
        }
    }
}
