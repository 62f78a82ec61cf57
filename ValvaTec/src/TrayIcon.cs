/*
 * Owns the notification-area icon and its context menu. Menu clicks become config changes or hub
 * requests, and hub notifications become icon images, balloons and checkmarks. Create must run
 * first: it builds the menu and icon, syncs checkmarks from config, subscribes to the hub and
 * applies the current pause state. Busy feedback cycles through eight progress frames on a
 * dispatcher timer until an idle notification, a has-data notification or a pause change stops it
 * and sets a fixed icon. A short timeout lets a balloon click open help unless an icon click
 * follows within 0.3 seconds.
 */
using System.Windows.Forms;
using System.Windows.Threading;
using System.Drawing;
using ValvaTec.Properties;

namespace ValvaTec
{
    /// <summary>
    /// Implements the tray icon in the Windows "Notification area".
    /// </summary>
    public class TrayIcon : System.IDisposable
    {
        private NotifyIcon _notifyIcon;
        private MenuItem _menuItemCoupons;
        private MenuItem _menuItemSimilarProducts;
        private MenuItem _menuItemPause;
        private MenuItem _menuItemHelp;
        private MenuItem _menuItemLog;
        private MenuItem _menuItemInfo;
        private MenuItem _menuItemClose;
        private ContextMenu _contextMenu;
        private DispatcherTimer _busyIconTimer;
        /// <summary>
        /// Frames shown in order while items are being requested; the tick index wraps modulo the
        /// array length.
        /// </summary>
        private readonly Icon[] _busyIconFrames =
        {
            Resources.icon_tray_progress00,
            Resources.icon_tray_progress01,
            Resources.icon_tray_progress02,
            Resources.icon_tray_progress03,
            Resources.icon_tray_progress04,
            Resources.icon_tray_progress05,
            Resources.icon_tray_progress06,
            Resources.icon_tray_progress07
        };
        private int _busyIconCounter;
        /// <summary>
        /// Last applied pause state. It starts false, so the icon changes only when config moves
        /// away from that value.
        /// </summary>
        private bool _paused;

        /// <summary>
        /// A balloon click starts this 0.3 second timeout, and its complete callback publishes the
        /// help request. An icon click cancels it, so a balloon click followed quickly by an icon
        /// click yields only the icon click.
        /// </summary>
        private readonly EasyDispatcherTimeout _ignoreNotificationClickWhenFollowedByIconClickTimer = new EasyDispatcherTimeout(
            seconds: 0.300,
            complete: () =>
            {
                Global.Hub.ShowProgramHelp.Publish(new ShowProgramHelpRequest());
            });

        public void Create()
        {
            InitializeComponent();

            // Sync initial state.
            _menuItemCoupons.Checked = Global.Config.ShowCoupons;
            _menuItemSimilarProducts.Checked = Global.Config.ShowSimilarProducts;
            _menuItemPause.Checked = Global.Config.Paused;

            Global.Hub.FeedbackActiveAndIdle.Subscribe(HandleFeedbackActiveAndIdle);
            Global.Hub.FeedbackBusyRequestingItems.Subscribe(HandleFeedbackBusyRequestingItems);
            Global.Hub.FeedbackHasData.Subscribe(HandleFeedbackHasData);
            Global.Hub.ConfigChanged.Subscribe(HandleConfigChanged);
            Global.Hub.ShowActiveNotification.Subscribe(HandleShowActiveNotification);
            // Runs the pause branch once with the current config; if the program starts paused,
            // _paused flips to true and the paused icon replaces the default.
            HandleConfigChanged(new ConfigChangedNotification(nameof(AppConfig.Paused)));
        }

        /// <summary>
        /// The Log, Info and Quit items are added after a separator only when debug menu items are
        /// enabled; otherwise those fields stay null and their handlers are never attached. All
        /// other items are built either way so Create can set their checkmarks. The menu is
        /// attached to the icon only when the config allows a tray menu.
        /// </summary>
        private void InitializeComponent()
        {
            // Context menu

            _menuItemCoupons = new MenuItem();
            _menuItemCoupons.Text = "Show coupons";
            _menuItemCoupons.Click += menuItemCoupons_Click;

            _menuItemSimilarProducts = new MenuItem();
            _menuItemSimilarProducts.Text = "Show similar products";
            _menuItemSimilarProducts.Click += menuItemSimilarProducts_Click;

            _menuItemPause = new MenuItem();
            _menuItemPause.Text = "Pause";
            _menuItemPause.Click += menuItemPause_Click;

            _menuItemHelp = new MenuItem();
            _menuItemHelp.Text = "Help";
            _menuItemHelp.Click += menuItemHelp_Click;

            _contextMenu = new ContextMenu();
            _contextMenu.MenuItems.AddRange(
                new MenuItem[]
                {
                    _menuItemCoupons,
                    _menuItemSimilarProducts,
                    _menuItemPause,
                    _menuItemHelp
                });

            if (Global.Config.DebugTrayMenuItems)
            {
                _menuItemLog = new MenuItem();
                _menuItemLog.Text = "Log window";
                _menuItemLog.Checked = Global.Config.ShowLog;
                _menuItemLog.Click += menuItemLog_Click;
                _menuItemInfo = new MenuItem();
                _menuItemInfo.Text = "Info";
                _menuItemInfo.Click += menuItemInfo_Click;
                _menuItemClose = new MenuItem();
                _menuItemClose.Text = "Quit";
                _menuItemClose.Click += menuItemClose_Click;

                _contextMenu.MenuItems.AddRange(
                    new MenuItem[]
                    {
                        new MenuItem("-"),
                        _menuItemLog,
                        _menuItemInfo,
                        _menuItemClose
                    });
            }

            // Notify icon

            _notifyIcon = new NotifyIcon();
            _notifyIcon.MouseClick += _notifyIcon_MouseClick;
            _notifyIcon.BalloonTipClicked += _notifyIcon_BalloonTipClicked;
            _notifyIcon.Icon = Resources.icon_tray_default;
            if (Global.Config.HasTrayIconMenu)
                _notifyIcon.ContextMenu = _contextMenu;
            _notifyIcon.Visible = true;
        }

        private void _notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // Cancelling first means a balloon click that just started the help timeout is
            // overridden by this icon click.
            IgnoreNotificationClickWhenFollowedByIconClick_IconClick();
            Global.Hub.TrayIconClick.Publish(new TrayIconClickNotification());
        }

        private void _notifyIcon_BalloonTipClicked(object sender, System.EventArgs e)
        {
            IgnoreNotificationClickWhenFollowedByIconClick_NotificationClick();
        }

        private void IgnoreNotificationClickWhenFollowedByIconClick_NotificationClick()
        {
            _ignoreNotificationClickWhenFollowedByIconClickTimer.Start();
        }

        private void IgnoreNotificationClickWhenFollowedByIconClick_IconClick()
        {
            _ignoreNotificationClickWhenFollowedByIconClickTimer.Cancel();
        }

        private void HandleFeedbackActiveAndIdle(FeedbackActiveAndIdleNotification m)
        {
            StopBusyIconTimer();
            _notifyIcon.Icon = Resources.icon_tray_default;
        }

        private void HandleFeedbackBusyRequestingItems(FeedbackBusyRequestingItemsNotification m)
        {
            StartBusyIconTimer();
        }

        private void StartBusyIconTimer()
        {
            // Stopping any previous timer first keeps a single animation running. The counter
            // restarts at frame 0; for example, the ninth tick (counter 8) shows frame 0 again.
            StopBusyIconTimer();
            _busyIconCounter = 0;
            _busyIconTimer = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(Global.Config.IconTimerIntervalSec) };
            _busyIconTimer.Tick += (a, b) =>
            {
                // Errors while setting a frame are logged here instead of leaving the tick
                // handler.
                try
                {
                    var index = _busyIconCounter++ % _busyIconFrames.Length;
                    _notifyIcon.Icon = _busyIconFrames[index];
                }
                catch (System.Exception exc)
                {
                    Log.Error(exc, "StartBusyIconTimer");
                }
            };
            _busyIconTimer.Start();
        }

        private void StopBusyIconTimer()
        {
            _busyIconTimer?.Stop();
            _busyIconTimer = null;
        }

        private void HideBalloonHack()
        {
            // Close bubble if it was open before.
            _notifyIcon.Visible = false;
            _notifyIcon.Visible = true;
        }

        private void HandleFeedbackHasData(FeedbackHasDataNotification m)
        {
            // Called when data arrives so that any balloon still shown disappears along with the
            // busy animation.
            HideBalloonHack();
            StopBusyIconTimer();
            _notifyIcon.Icon = Resources.icon_tray_found;
        }

        private void HandleConfigChanged(ConfigChangedNotification m)
        {
            switch (m.PropertyName)
            {
                case nameof(AppConfig.Paused):
                    _menuItemPause.Checked = Global.Config.Paused;
                    // The icon changes only when the pause state differs from the last applied
                    // one. The busy timer is stopped in both branches so that a later tick cannot
                    // overwrite the new icon.
                    if (Global.Config.Paused != _paused)
                    {
                        _paused = Global.Config.Paused;
                        if (_paused)
                        {
                            StopBusyIconTimer();
                            _notifyIcon.Icon = Resources.icon_tray_paused;
                        }
                        else
                        {
                            StopBusyIconTimer();
                            _notifyIcon.Icon = Resources.icon_tray_default;
                        }
                    }
                    break;
                case nameof(AppConfig.ShowSimilarProducts):
                    _menuItemSimilarProducts.Checked = Global.Config.ShowSimilarProducts;
                    break;
                case nameof(AppConfig.ShowCoupons):
                    _menuItemCoupons.Checked = Global.Config.ShowCoupons;
                    break;
            }
        }

        private void HandleShowActiveNotification(ShowActiveNotificationRequest m)
        {
            // The duration converts seconds to milliseconds and truncates; for example, 2.5
            // seconds gives 2500 and 0.0004 gives 0.
            _notifyIcon.ShowBalloonTip(
                (int)(Global.Config.TrayNotificationDurationSec * 1000),
                Resources.Notification_ProgramIsActive,
                Resources.Notification_ClickForMoreInfo,
                ToolTipIcon.Info);
        }

        private void menuItemCoupons_Click(object sender, System.EventArgs e)
        {
            // The checkmark is flipped immediately, and HandleConfigChanged also sets it from
            // config for this property.
            var newChecked = !_menuItemCoupons.Checked;
            _menuItemCoupons.Checked = !_menuItemCoupons.Checked;
            Global.Config.ShowCoupons = newChecked;
        }

        private void menuItemSimilarProducts_Click(object sender, System.EventArgs e)
        {
            var newChecked = !_menuItemSimilarProducts.Checked;
            _menuItemSimilarProducts.Checked = !_menuItemSimilarProducts.Checked;
            Global.Config.ShowSimilarProducts = newChecked;
        }

        private void menuItemPause_Click(object sender, System.EventArgs e)
        {
            var newChecked = !_menuItemPause.Checked;
            _menuItemPause.Checked = newChecked;
            Global.Config.Paused = newChecked;
        }

        private void menuItemHelp_Click(object sender, System.EventArgs e)
        {
            Global.Hub.ShowProgramHelp.Publish(new ShowProgramHelpRequest());
        }

        private void menuItemInfo_Click(object sender, System.EventArgs e)
        {
            Global.Hub.ShowInfoDialog.Publish(new ShowInfoDialogRequest());
        }

        private void menuItemClose_Click(object sender, System.EventArgs e)
        {
            Global.Hub.CloseProgram.Publish(new CloseProgramRequest());
        }

        private void menuItemLog_Click(object sender, System.EventArgs e)
        {
            // Publishes the negation of the current checkmark, then flips the checkmark to match
            // the requested visibility.
            Global.Hub.TrayIconLogVisibility.Publish(new TrayIconLogVisibilityRequest(!_menuItemLog.Checked));
            _menuItemLog.Checked = !_menuItemLog.Checked;
        }

        public void Dispose()
        {
            // A second Dispose, or one before Create, returns here without effect.
            if (_notifyIcon == null)
                return;
            _notifyIcon.Dispose();
            _notifyIcon = null;
        }
    }
}
