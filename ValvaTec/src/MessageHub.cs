/*
 * Holds one typed EventAggregator per message kind as readonly fields, created together with the
 * hub. Publishers and subscribers reach each other only by going through the same hub instance,
 * normally Global.Hub. Global.Hub can be reassigned, and that swaps every channel at once.
 * Subscriptions made on the old hub then never see messages published on the new one. Names ending
 * in Request ask for an action, while names ending in Notification report something that happened.
 */
using ValvaTec.Common;

namespace ValvaTec
{
    // messageHub is per model in MVC
    // each model - publishingANDsubscribing
    public class MessageHub
    {
        /// <summary>
        /// Each field is fixed for the life of the hub, so a subscriber holding a field reference
        /// keeps receiving messages published through this hub.
        /// </summary>
        public readonly IEventAggregator<BrowserChangedNotification> BrowserChanged = new EventAggregator<BrowserChangedNotification>();

        public readonly IEventAggregator<OffersChangedNotification> OffersChanged = new EventAggregator<OffersChangedNotification>();

        /// <summary>
        /// The user-action channels carry their own payload types, so a subscriber receives only
        /// messages of the channel's type.
        /// </summary>
        public readonly IEventAggregator<CouponClickRequest> CouponClick = new EventAggregator<CouponClickRequest>();

        public readonly IEventAggregator<NavigateOfferRequest> NavigateOffer = new EventAggregator<NavigateOfferRequest>();

        /// <summary>
        /// A separate channel per concern keeps listeners for config changes apart from listeners
        /// for UI requests.
        /// </summary>
        public readonly IEventAggregator<ConfigChangedNotification> ConfigChanged = new EventAggregator<ConfigChangedNotification>();

        public readonly IEventAggregator<TrayIconLogVisibilityRequest> TrayIconLogVisibility = new EventAggregator<TrayIconLogVisibilityRequest>();

        public readonly IEventAggregator<TrayIconClickNotification> TrayIconClick = new EventAggregator<TrayIconClickNotification>();

        public readonly IEventAggregator<CloseOfferClickNotification> CloseOfferClick = new EventAggregator<CloseOfferClickNotification>();

        public readonly IEventAggregator<ShowProgramHelpRequest> ShowProgramHelp = new EventAggregator<ShowProgramHelpRequest>();

        public readonly IEventAggregator<ShowProgramFeedbackRequest> ShowProgramFeedback = new EventAggregator<ShowProgramFeedbackRequest>();

        public readonly IEventAggregator<ShowInfoDialogRequest> ShowInfoDialog = new EventAggregator<ShowInfoDialogRequest>();

        /// <summary>
        /// CloseProgram carries the request to shut down, while ClosingProgram is a distinct
        /// channel for the notice that shutdown is under way. Listeners choose which one they need.
        /// </summary>
        public readonly IEventAggregator<CloseProgramRequest> CloseProgram = new EventAggregator<CloseProgramRequest>();

        public readonly IEventAggregator<ClosingProgramNotification> ClosingProgram = new EventAggregator<ClosingProgramNotification>();


        /// <summary>
        /// These three feedback channels carry distinct notification types: active and idle, busy
        /// requesting items, and has data.
        /// </summary>
        public readonly IEventAggregator<FeedbackActiveAndIdleNotification> FeedbackActiveAndIdle = new EventAggregator<FeedbackActiveAndIdleNotification>();

        public readonly IEventAggregator<FeedbackBusyRequestingItemsNotification> FeedbackBusyRequestingItems = new EventAggregator<FeedbackBusyRequestingItemsNotification>();

        public readonly IEventAggregator<FeedbackHasDataNotification> FeedbackHasData = new EventAggregator<FeedbackHasDataNotification>();


        public readonly IEventAggregator<ShowActiveNotificationRequest> ShowActiveNotification = new EventAggregator<ShowActiveNotificationRequest>();

        /// <summary>
        /// The tutorial channels pair a start with a finish, and balloon messages travel on their
        /// own channel.
        /// </summary>
        public readonly IEventAggregator<TutorialStartedNotification> TutorialStarted = new EventAggregator<TutorialStartedNotification>();

        public readonly IEventAggregator<TutorialFinishedNotification> TutorialFinished = new EventAggregator<TutorialFinishedNotification>();

        public readonly IEventAggregator<TutorialBalloonNotification> TutorialBalloon = new EventAggregator<TutorialBalloonNotification>();


        /// <summary>
        /// InfoWindowSingleton publishes InfoStarted when it shows the info window and InfoFinished
        /// from that window's Closing handler.
        /// </summary>
        public readonly IEventAggregator<InfoStartedNotification> InfoStarted = new EventAggregator<InfoStartedNotification>();

        public readonly IEventAggregator<InfoFinishedNotification> InfoFinished = new EventAggregator<InfoFinishedNotification>();


        /// <summary>
        /// Opened and closed channels for the code window, settings and offers come in pairs, so
        /// listeners can track each one's visibility.
        /// </summary>
        public readonly IEventAggregator<CodeWindowOpenedNotification> CodeWindowOpened = new EventAggregator<CodeWindowOpenedNotification>();

        public readonly IEventAggregator<CodeWindowClosedNotification> CodeWindowClosed = new EventAggregator<CodeWindowClosedNotification>();


        public readonly IEventAggregator<SettingsOpenedNotification> SettingsOpened = new EventAggregator<SettingsOpenedNotification>();

        public readonly IEventAggregator<SettingsClosedNotification> SettingsClosed = new EventAggregator<SettingsClosedNotification>();

        public readonly IEventAggregator<OfferOpenedNotification> OfferOpened = new EventAggregator<OfferOpenedNotification>();

        public readonly IEventAggregator<OfferClosedNotification> OfferClosed = new EventAggregator<OfferClosedNotification>();
    }
}
