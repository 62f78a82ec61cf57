/*
 * Drives the offer window: it holds the page view models, tracks which page is shown and which
 * browser window the view is attached to, and uses two timeouts to detach. Browser and offer
 * notifications from Global.Hub either attach the window (BrowserWindow set to the browser handle)
 * or detach it (the handle reset to IntPtr.Zero). Page(Type) switches CurrentPage: a switch to a
 * sub-page cancels both timers, and only a switch to the main page restarts the idle timer. The
 * view's mouse commands cancel the idle timer, or restart it on the main page.
 */
using System;
using System.ComponentModel;
using static ValvaTec.SDK.BestAndOfferLists;
using System.Windows.Input;

namespace ValvaTec
{
  /// <summary>
  /// OfferViewModel-Klasse für OfferModel
  /// </summary>
  public class OfferWindowViewModel : ViewModelBase, INotifyPropertyChanged, IAppWindow
  {
    /// <summary>
    /// Non-null once the constructor ends, which Page relies on when it calls
    /// CurrentPage.GetType().
    /// </summary>
    private ViewModelBase _currentPage;

    /// <summary>
    /// Each page is created once in the constructor and reused, so a page instance keeps its state
    /// across switches.
    /// </summary>
    private readonly MainPageViewModel                _mainPage;
    private readonly PriceComparisonPageViewModel     _priceComparisonPage;
    private readonly SimilarProductPageViewModel      _similarProductPage;
    private readonly CouponPageViewModel              _couponPage;
    private readonly SettingsPageViewModel            _settingsPage;

    /// <summary>
    /// _idleTimer stays null unless a tray icon is configured and the inactivity delay is positive,
    /// which is why every use goes through ?.; _voidTimer is always created.
    /// </summary>
    private readonly EasyDispatcherTimeout _idleTimer;
    private readonly EasyDispatcherTimeout _voidTimer;

    /// <summary>
    /// Both durations are read from Global.Config on every get and raise no PropertyChanged of
    /// their own.
    /// </summary>
    public double FadeOutDuration { get { return Global.Config.FadeOutDurationSec; } }
    public double SlideInDuration { get { return Global.Config.SlideInDurationSec; } }

    /// <summary>
    /// IntPtr.Zero means detached; HandleMouseLeave checks it before allowing the idle timer to
    /// restart.
    /// </summary>
    private IntPtr _browserWindow = IntPtr.Zero;
    public IntPtr BrowserWindow
    {
      get { return _browserWindow; } set
      {
        if (value != _browserWindow)
        {
          _browserWindow = value;
          OnPropertyChanged(nameof(BrowserWindow));
        }
      }
    }

    /// <summary>
    /// Type used for going back to the main page by HandleShowMainPage and the settings page; Page
    /// sends any type it does not match, this default included, to SwitchToMainPage.
    /// </summary>
    public Type MainPage { get; set; } = typeof(MainPageViewModel);

    public ViewModelBase CurrentPage
    {
      get { return _currentPage; }
      set
      {
        if (value != _currentPage)
        {
          _currentPage = value;
          OnPropertyChanged(nameof(CurrentPage));
        }
      }
    }

    public ICommand ShowMainPageCommand { get; set; }
    public ICommand ActivityMoveCommand { get; set; }
    public ICommand ActivityEnterCommand { get; set; }
    public ICommand ActivityLeaveCommand { get; set; }

    public OfferWindowViewModel()
    {

      // Idle Timer
      if (Global.Config.HasTrayIcon && Global.Config.InactivityFadeDelaySec > 0)
      {
        // Both timeouts get DetachFromBrowserAndFade as their callback, so either one ends in a
        // detach unless the model is on hold.
        _idleTimer = new EasyDispatcherTimeout(
          Global.Config.InactivityFadeDelaySec, DetachFromBrowserAndFade)
        { Name = "Idle" };
      }

      _voidTimer = new EasyDispatcherTimeout(
          Global.Config.NoContentFadeDelaySec, DetachFromBrowserAndFade)
      { Name = "Void" };

      // Commands
      ShowMainPageCommand = new RelayCommand(HandleShowMainPage);
      ActivityMoveCommand = new RelayCommand(HandleMouseMove);
      ActivityEnterCommand = new RelayCommand(HandleMouseEnter);
      ActivityLeaveCommand = new RelayCommand(HandleMouseLeave);

      // Events abonnieren
      Global.Hub.BrowserChanged.Subscribe(HandleBrowserChanged);
      Global.Hub.OffersChanged.Subscribe(HandleOffersChanged);

      // Seiten initialisieren
      _mainPage = new MainPageViewModel(this);
      _priceComparisonPage = new PriceComparisonPageViewModel(this);
      _similarProductPage = new SimilarProductPageViewModel(this);
      _couponPage = new CouponPageViewModel(this);
      _settingsPage = new SettingsPageViewModel(this);

      // UI initialisieren
      CurrentPage = _mainPage;
    }

    private void HandleShowMainPage(object obj)
    {
      Log.User(nameof(OfferWindow), "HandleShowMainPage");

      Page(MainPage);
    }

    /// <summary>
    /// Pointer movement or entry over the window cancels the idle countdown while the window is in
    /// use.
    /// </summary>
    private void HandleMouseMove(object obj)
    {
      _idleTimer?.Cancel();
    }

    private void HandleMouseEnter(object obj)
    {
      _idleTimer?.Cancel();
    }

    /// <summary>
    /// Restarts the idle countdown only while attached to a browser window and only on the main
    /// page; leaving the window on a sub-page or while detached starts nothing.
    /// </summary>
    private void HandleMouseLeave(object obj)
    {
      if (BrowserWindow!=IntPtr.Zero)
      {
        StartIdleTimerByPage(CurrentPage);
      }
    }

    private void StartIdleTimerByPage(ViewModelBase page)
    {
      if (page is MainPageViewModel)
      {
        _idleTimer?.Start();
      }
    }

    /// <summary>
    /// Unlike the sub-page switches, this starts the idle timer and does not cancel the void timer.
    /// </summary>
    private void SwitchToMainPage()
    {
      _idleTimer?.Start();
      CurrentPage = _mainPage;
    }

    /// <summary>
    /// Each sub-page switch cancels both timers, so no timeout runs while a detail or settings page
    /// is shown; a later switch to the main page restarts the idle timer.
    /// </summary>
    private void SwitchToPriceComparisonPage()
    {
      _idleTimer?.Cancel();
      _voidTimer?.Cancel();

      CurrentPage = _priceComparisonPage;
    }

    private void SwitchToSimilarProductPage()
    {
      _idleTimer?.Cancel();
      _voidTimer?.Cancel();

      CurrentPage = _similarProductPage;
    }

    private void SwitchToCouponPage()
    {
      _idleTimer?.Cancel();
      _voidTimer?.Cancel();

      CurrentPage = _couponPage;
    }

    private void SwitchToSettingsPage()
    {
      _idleTimer?.Cancel();
      _voidTimer?.Cancel();

      CurrentPage = _settingsPage;
    }

    /// <summary>
    /// A non-null CurrentBrowser attaches to its window handle; null detaches, subject to the
    /// on-hold check in DetachFromBrowserAndFade.
    /// </summary>
    private void HandleBrowserChanged(BrowserChangedNotification m)
    {
      if (Global.Model.CurrentBrowser != null)
      {
        AttachToBrowserAndSlideIn(Global.Model.CurrentBrowser.Wnd);
      }
      else
      {
        DetachFromBrowserAndFade();
      }
    }

    /// <summary>
    /// Always returns to the main page by assigning CurrentPage directly, so the timer handling and
    /// Settings notifications inside Page do not run. With offers it attaches when a browser is
    /// known and starts the idle timer. With no offers it starts the void timeout
    /// (NoContentFadeDelaySec) instead.
    /// </summary>
    private void HandleOffersChanged(OffersChangedNotification m)
    {
      CurrentPage = _mainPage;
      if (Global.Model.CurrentOffers != null)
      {
        if (Global.Model.CurrentBrowser != null)
        {
          AttachToBrowserAndSlideIn(Global.Model.CurrentBrowser.Wnd);
        }
        _idleTimer?.Start();
      }
      else
      {
        _voidTimer?.Start();
      }
    }

    /// <summary>
    /// Attaching cancels a pending void timeout and restarts the idle countdown.
    /// </summary>
    private void AttachToBrowserAndSlideIn(IntPtr browserWnd)
    {
      BrowserWindow = browserWnd;
      _idleTimer?.Start();
      _voidTimer?.Cancel();
    }

    /// <summary>
    /// While Global.Model.IsOnhold is true this does nothing: the timers are not cancelled and the
    /// handle stays set. Otherwise both timers are cancelled before BrowserWindow is reset to
    /// IntPtr.Zero.
    /// </summary>
    private void DetachFromBrowserAndFade()
    {
      if (Global.Model.IsOnhold == false)
      {
        _voidTimer?.Cancel();
        _idleTimer?.Cancel();
        BrowserWindow = IntPtr.Zero;
      }
    }

    /// <summary>
    /// Closing only detaches, so it is also ignored while on hold; the offer rows call it after a
    /// clickout.
    /// </summary>
    public void Close()
    {
      DetachFromBrowserAndFade();
    }

    /// <summary>
    /// Does nothing when the requested type equals the current page's type. Leaving Settings for
    /// any other page publishes SettingsClosed first, and entering Settings publishes
    /// SettingsOpened before switching. Example: from Settings, Page(typeof(CouponPageViewModel))
    /// publishes SettingsClosed, cancels both timers and shows _couponPage.
    /// </summary>
    public void Page(Type newViewModelType)
    {
      if (newViewModelType != CurrentPage.GetType())
      {
        if (CurrentPage is SettingsPageViewModel && newViewModelType != typeof(SettingsPageViewModel))
        {
          Global.Hub.SettingsClosed.Publish(new SettingsClosedNotification());
        }

        if (newViewModelType == typeof(PriceComparisonPageViewModel))
        {
          SwitchToPriceComparisonPage();
        }
        else if (newViewModelType == typeof(SimilarProductPageViewModel))
        {
          SwitchToSimilarProductPage();
        }
        else if (newViewModelType == typeof(CouponPageViewModel))
        {
          SwitchToCouponPage();
        }
        else if (newViewModelType == typeof(SettingsPageViewModel))
        {
          Global.Hub.SettingsOpened.Publish(new SettingsOpenedNotification());

          SwitchToSettingsPage();
        }
        else
        {
          SwitchToMainPage();
        }
      }
    }
  }
}
