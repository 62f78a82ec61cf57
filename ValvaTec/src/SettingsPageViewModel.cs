/*
 * Backs the settings page with four activity options (Active, 12H, 24H, Inactive) and two display
 * toggles, all mirrored to Global.Config. Setting an option to true writes its matching config
 * flag. ConfigChanged hub events re-derive the options from Global.Config and notify the view. The
 * constructor loads the fields first; in design mode it skips commands, loading and the
 * subscription, so every option stays false.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace ValvaTec
{
  /// <summary>
  /// OfferViewModel-Klasse für SettingsModel
  /// </summary>
  public class SettingsPageViewModel : OfferViewModelBase, INotifyPropertyChanged
  {
    private bool _isActiveStateActive;

    /// <summary>
    /// Setting this true only clears Paused; the other pause
    /// flags are not reset here.
    /// </summary>
    public bool IsActiveStateActive {
      get { return _isActiveStateActive; } 
      set
      {
        if (value != _isActiveStateActive)
        {
          _isActiveStateActive = value;
          OnPropertyChanged(nameof(IsActiveStateActive));
          if (_isActiveStateActive)
          {
            Global.Config.Paused = false;
          }
        }
      } }

    /// <summary>
    /// Only the change to true writes config: this sets PausedHalfDay but not Paused, and clearing
    /// the option writes nothing. Example: with Paused false, setting this true sets PausedHalfDay,
    /// yet PopulateActiveStateFromModel still derives Active because it checks Paused first.
    /// </summary>
    private bool _isActiveState12H;
    public bool IsActiveState12H {
      get { return _isActiveState12H; } 
      set
      {
        if (value != _isActiveState12H)
        {
          _isActiveState12H = value;
          OnPropertyChanged(nameof(IsActiveState12H));
          if (_isActiveState12H)
          {
            Global.Config.PausedHalfDay = true;
          }
        }
      } }

    private bool _isActiveState24H;
    public bool IsActiveState24H
    {
      get { return _isActiveState24H; }
      set
      {
        if (value != _isActiveState24H)
        {
          _isActiveState24H = value;
          OnPropertyChanged(nameof(IsActiveState24H));
          if (_isActiveState24H)
          {
            Global.Config.PausedOneDay = true;
          }
        }
      }
    }

    /// <summary>
    /// Sets PausedPermanently when turned on; turning it off leaves the flag as it is.
    /// </summary>
    private bool _isActiveStateInactive;
    public bool IsActiveStateInactive
    {
      get { return _isActiveStateInactive; }
      set
      {
        if (value != _isActiveStateInactive)
        {
          _isActiveStateInactive = value;
          OnPropertyChanged(nameof(IsActiveStateInactive));
          if (_isActiveStateInactive)
          {
            Global.Config.PausedPermanently = true;
          }
        }
      }
    }

    /// <summary>
    /// Unlike the pause options, both true and false are written through to
    /// Global.Config.ShowCoupons.
    /// </summary>
    private bool _isShowCoupons;
    public bool IsShowCoupons
    {
      get { return _isShowCoupons; }
      set
      {
        if (value != _isShowCoupons)
        {
          _isShowCoupons = value;
          OnPropertyChanged(nameof(IsShowCoupons));
          Global.Config.ShowCoupons = _isShowCoupons;
        }
      }
    }

    /// <summary>
    /// The equality check means HandleConfigChanged's assignment of an unchanged value neither
    /// notifies nor writes the value back to config.
    /// </summary>
    private bool _isShowSimilarProducts;
    public bool IsShowSimilarProducts
    {
      get { return _isShowSimilarProducts; }
      set
      {
        if (value != _isShowSimilarProducts)
        {
          _isShowSimilarProducts = value;
          OnPropertyChanged(nameof(IsShowSimilarProducts));
          Global.Config.ShowSimilarProducts = _isShowSimilarProducts;
        }
      }
    }

    /// <summary>
    /// CanBack and CanHelp are constant true, so both commands can always execute.
    /// </summary>
    public bool CanBack
    {
      get { return true; }
    }

    public bool CanHelp
    {
      get { return true; }
    }

    /// <summary>
    /// Null for the design-time subclass; HandleBackCommand uses ?. so back does nothing then.
    /// </summary>
    private readonly IAppWindow _parent;

    public ICommand BackCommand { get; set; }
    public ICommand HelpCommand { get; set; }

    public SettingsPageViewModel(IAppWindow parent)
    {
      _parent = parent;

      if (IsInDesignMode == false)
      {
        BackCommand = new RelayCommand(HandleBackCommand, x => CanBack);
        HelpCommand = new RelayCommand(HandleHelpCommand, x => CanHelp);

        // Loading assigns backing fields before any handler can have subscribed to
        // PropertyChanged, so no notifications are needed here.
        PopulateFromModel();

        Global.Hub.ConfigChanged.Subscribe(HandleConfigChanged);
      }
    }

    private void HandleBackCommand(object obj)
    {
      Log.User("Settings", nameof(HandleBackCommand));

      // Returns through IAppWindow.Page with the window's MainPage type rather than a fixed type.
      _parent?.Page(_parent?.MainPage);
    }

    private void HandleHelpCommand(object obj)
    {
      Log.User("Settings", nameof(HandleHelpCommand));

      Global.Hub.ShowProgramHelp.Publish( new ShowProgramHelpRequest() );
    }

    private void PopulateFromModel()
    {
      PopulateActiveStateFromModel();
      // Backing fields are used, not setters, so loading neither writes config back nor raises
      // PropertyChanged.
      _isShowCoupons = Global.Config.ShowCoupons;
      _isShowSimilarProducts = Global.Config.ShowSimilarProducts;
    }

    /// <summary>
    /// Exactly one option is set, except when Paused is set with no duration flag, which leaves all
    /// four false. The fields change without PropertyChanged; HandleConfigChanged notifies the view.
    /// </summary>
    private void PopulateActiveStateFromModel()
    {
      _isActiveStateActive = false;
      _isActiveState12H = false;
      _isActiveState24H = false;
      _isActiveStateInactive = false;

      // Duration flags are checked in the order HalfDay, OneDay, Permanently, and the first one
      // set wins: Paused with both PausedOneDay and PausedPermanently true shows only 24H.
      if (Global.Config.Paused)
      {
        if (Global.Config.PausedHalfDay)
        {
          _isActiveState12H = true;
        }
        else if (Global.Config.PausedOneDay)
        {
          _isActiveState24H = true;
        }
        else if (Global.Config.PausedPermanently)
        {
          _isActiveStateInactive = true;
        }
      }
      else
      {
        _isActiveStateActive = true;
      }
    }

    private void HandleConfigChanged(ConfigChangedNotification m)
    {
      // The four pause names share one path that rebuilds and notifies all options, because one
      // change can flip two of them. The toggle names go through their setters. Any other name is
      // ignored.
      switch(m.PropertyName)
      {
        case "Paused":
        case "PausedPermanently":
        case "PausedHalfDay":
        case "PausedOneDay":
          PopulateActiveStateFromModel();
          OnPropertyChanged(nameof(IsActiveStateActive));
          OnPropertyChanged(nameof(IsActiveState12H));
          OnPropertyChanged(nameof(IsActiveState24H));
          OnPropertyChanged(nameof(IsActiveStateInactive));
          break;

        case "ShowCoupons":
          IsShowCoupons = Global.Config.ShowCoupons;
          break;

        case "ShowSimilarProducts":
          IsShowSimilarProducts = Global.Config.ShowSimilarProducts;
          break;
          
      }
    }
  }

  public class DesignTimeSettingsPageViewModel : SettingsPageViewModel
  {
    public DesignTimeSettingsPageViewModel() : base(null)
    {
    }
  }
}
