using ValvaTec.Common;

namespace ValvaTec
{
    /// <summary>
    /// The active browser window or its URL changed (Global.Model.CurrentBrowser).
    /// </summary>
    public class BrowserChangedNotification : IEventMessage
    {
    }

    /// <summary>
    /// New offers, or none, for the current page (Global.Model.CurrentOffers).
    /// </summary>
    public class OffersChangedNotification : IEventMessage
    {
    }

    /// <summary>
    /// The user clicked the tray icon.
    /// </summary>
    public class TrayIconClickNotification : IEventMessage
    {
    }

    /// <summary>
    /// Asks to open the program's help page.
    /// </summary>
    public class ShowProgramHelpRequest : IEventMessage
    {
    }

    /// <summary>
    /// Asks to open the program's feedback page.
    /// </summary>
    public class ShowProgramFeedbackRequest : IEventMessage
    {
    }

    /// <summary>
    /// Asks to open the info window.
    /// </summary>
    public class ShowInfoDialogRequest : IEventMessage
    {
    }

    /// <summary>
    /// The program is active and idle: the tray icon shows its default image.
    /// </summary>
    public class FeedbackActiveAndIdleNotification : IEventMessage
    {
    }

    /// <summary>
    /// Offers are being requested: the tray icon shows its busy animation.
    /// </summary>
    public class FeedbackBusyRequestingItemsNotification : IEventMessage
    {
    }

    /// <summary>
    /// Offers were found: the tray icon shows its found image.
    /// </summary>
    public class FeedbackHasDataNotification : IEventMessage
    {
    }

    /// <summary>
    /// Asks the tray icon to show its "program is active" balloon.
    /// </summary>
    public class ShowActiveNotificationRequest : IEventMessage
    {
    }

    public class TutorialStartedNotification : IEventMessage
    {
    }

    public class TutorialFinishedNotification : IEventMessage
    {
    }

    public class InfoStartedNotification : IEventMessage
    {
    }

    public class InfoFinishedNotification : IEventMessage
    {
    }

    public class CodeWindowOpenedNotification : IEventMessage
    {
    }

    public class CodeWindowClosedNotification : IEventMessage
    {
    }

    public class SettingsOpenedNotification : IEventMessage
    {
    }

    public class SettingsClosedNotification : IEventMessage
    {
    }

    /// <summary>
    /// The offer window was closed.
    /// </summary>
    public class OfferClosedNotification : IEventMessage
    {
    }
}
