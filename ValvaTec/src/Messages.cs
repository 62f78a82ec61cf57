using System;
using static ValvaTec.SDK.BestAndOfferLists;
using ValvaTec.Common;

namespace ValvaTec
{
    /// <summary>
    /// Carries the coupon's title, text, code and link. All are set only at construction.
    /// </summary>
    public class CouponClickRequest : IEventMessage
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public string Code { get; private set; }
        public Uri CodeUrl { get; private set; }

        public CouponClickRequest(string title, string text, string code, Uri codeUrl)
        {
            Title = title;
            Text = text;
            Code = code;
            CodeUrl = codeUrl;
        }
    }

    /// <summary>
    /// Used to signal that the user clicked an offer and the browser should then navigate to the
    /// given url.
    /// </summary>
    public class NavigateOfferRequest : IEventMessage
    {
        public Uri Url { get; }
        public readonly OfferType Type;
        public readonly double SavingPercent;
        public readonly string ShopName;
        public readonly double Price;
        public readonly string Currency;
        /// <summary>
        /// Position of the clicked offer in its list, passed through unchanged.
        /// </summary>
        public readonly int ItemPosition;

        public NavigateOfferRequest(
            Uri url,
            OfferType offerType,
            double savingPercent,
            string shopName,
            double offerPrice,
            string offerCurrency,
            int itemPosition)
        {
            Url = url;
            Type = offerType;
            SavingPercent = savingPercent;
            ShopName = shopName;
            Price = offerPrice;
            Currency = offerCurrency;
            ItemPosition = itemPosition;
        }
    }

    /// <summary>
    /// Used to signal that the user clicked the TrayIcon -> Show Log menu to allow the log window to
    /// be made visible.
    /// </summary>
    public class TrayIconLogVisibilityRequest : IEventMessage
    {
        public bool Visible { get; }

        public TrayIconLogVisibilityRequest(bool visible)
        {
            Visible = visible;
        }
    }

    /// <summary>
    /// Is sent from the offer window when closed (clicked) by the user.
    /// </summary>
    public class CloseOfferClickNotification : IEventMessage
    {
        public Uri Url { get; }
        public CloseOfferClickNotification(Uri url)
        {
            Url = url;
        }
    }

    /// <summary>
    /// A config setting has been changed, notifying other subscribers about it.
    /// </summary>
    public class ConfigChangedNotification : IEventMessage
    {
        public string PropertyName { get; }

        public ConfigChangedNotification(string propertyName)
        {
            PropertyName = propertyName;
        }
    }

    /// <summary>
    /// Message that tells all other app/dlls that the feedback button should be paused
    /// </summary>
    public class FeedbackPausedMessage : IEventMessage
    {
        /// <summary>
        /// Carries no data. Receivers react only to its type.
        /// </summary>
        public FeedbackPausedMessage()
        {
        }
    }

    /// <summary>
    /// Names the tutorial balloon the notification refers to.
    /// </summary>
    public class TutorialBalloonNotification : IEventMessage
    {
        public string BalloonName { get; }

        public TutorialBalloonNotification(string balloonName)
        {
            BalloonName = balloonName;
        }
    }

    /// <summary>
    /// Carries the URL of the offer that was opened. It is set only at construction.
    /// </summary>
    public class OfferOpenedNotification : IEventMessage
    {
        public Uri Url { get; private set; }
        public OfferOpenedNotification(Uri url)
        {
            Url = url;
        }
    }
}
