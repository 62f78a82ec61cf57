/*
 * Wraps one PriceComparison offer as display strings for a list row, resolved once in the
 * constructor, and handles its clickout. The visibility flags are computed from those strings on
 * each read. The click command exists only when the offer has a click URL.
 */
using System.Windows.Input;
using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
  /// <summary>
  /// OfferViewModel-Klasse für PriceComparisonModel
  /// </summary>
  public class PriceComparisonViewModel : OfferViewModelBase
  {
    private readonly IAppWindow _offerWindow;
    private readonly PriceComparison _offer;
    private readonly int _listPosition;

    public bool IsSavingVisible { get { return string.IsNullOrEmpty(Saving) == false; } }
    public string Saving { get; set; }
    public string SavingComment { get; set; }

    public string Image { get; set; }

    public string AvailabilityStatusIcon { get; set; }
    public bool IsAvailabilityStatusIconVisible { get { return string.IsNullOrEmpty(AvailabilityStatusIcon) == false; } }

    public string ShopLogo { get; set; }
    public string Price { get; set; }
    public string Shipping { get; set; }

    public string ClickUrl { get; set; }
    public ICommand ClickoutCommand { get; set; }
    public bool CanClickout { get { return string.IsNullOrEmpty(ClickUrl) == false; } }

    /// <summary>
    /// A null offer leaves every display property null and creates no command, which the
    /// design-time subclass relies on. A missing product image falls back to the brand placeholder,
    /// while a missing shop image leaves ShopLogo null.
    /// </summary>
    public PriceComparisonViewModel(IAppWindow offerWindow, PriceComparison offer, int listPosition)
    {
      _offerWindow = offerWindow;
      _offer = offer;
      _listPosition = listPosition;

      if (offer != null)
      {
        Saving = offer.SavingFormatted;
        // The discount comment is set for every offer whether or not a saving exists;
        // IsSavingVisible reports whether one does.
        SavingComment = Properties.Resources.AdvantageComment_Discount;

        Image = offer.Image != null ? offer.Image.AbsoluteUri : Global.Config.XamlBrandImagePath + "placeholder_100x100.png";

        AvailabilityStatusIcon = AvailabilityCodeToIconPath(offer.AvailabilityCode);

        ShopLogo = offer.ShopImage?.AbsoluteUri;

        Price = offer.PriceFormatted;
        Shipping = offer.ShippingCostFormatted;

        if (offer.ClickUrl != null)
        {
          ClickUrl = offer.ClickUrl.AbsoluteUri;
          // Without a ClickUrl, ClickoutCommand stays null rather than disabled, and CanClickout
          // is false.
          ClickoutCommand = new RelayCommand(HandleClickoutCommand, x => CanClickout);
        }
      }
    }

    /// <summary>
    /// Logs the 1-based list position, hands the offer and position to ClickoutHelper, then closes
    /// the owning window; with a null window, as at design time, the close is skipped.
    /// </summary>
    private void HandleClickoutCommand(object obj)
    {
      Log.User($"PriceComparison {_listPosition}", nameof(HandleClickoutCommand));

      ClickoutHelper.Clickout(_offer, _listPosition);

      _offerWindow?.Close();
    }
  }

  public class DesignTimePriceComparisonViewModel : PriceComparisonViewModel
  {
    /// <summary>
    /// Passing nulls makes the base constructor set nothing; the fixed sample strings below fill
    /// the properties, and ClickoutCommand remains null.
    /// </summary>
    public DesignTimePriceComparisonViewModel()
      : base(null, null, 0)
    {
      Saving = "11%";
      SavingComment = "111111";

      Image = "../Assets/DesignView/ProductImage-256.png";

      AvailabilityStatusIcon = "../Assets/DesignView/availability_dummy_2x.png";

      ShopLogo = "../Assets/DesignView/ShopLogo.png";

      Price = "111,11 €";
      Shipping = "+ 1,11 €";
    }
  }
}
