using System;
using System.Windows.Threading;
using ValvaTec.SDK;

namespace ValvaTec
{
    /// <summary>
    /// The program's state: the active browser window, the offers for its page and the coupon code
    /// shown in the code window.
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
        /// The UI thread's dispatcher, set by the main window through Use.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        public BrowserInfo CurrentBrowser { get; set; }

        public BestAndOfferLists CurrentOffers { get; set; }

        public CouponCodeModel CurrentCouponCode { get; set; }

        /// <summary>
        /// While true the offer window stays attached to its browser window.
        /// </summary>
        public bool IsOnhold { get; set; }

        public void Use(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }
    }
}
