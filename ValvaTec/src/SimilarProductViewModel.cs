/*
 * Turns one SimilarProduct offer into row display strings at construction and handles its
 * clickout. It mirrors the price comparison row, with a product name and no saving.
 */
using System.Windows.Input;
using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
  /// <summary>
  /// OfferViewModel-Klasse für SimilarProductModel
  /// </summary>
  public class SimilarProductViewModel : OfferViewModelBase
  {
    private readonly IAppWindow _offerWindow;
    private readonly SimilarProduct _offer;
    private readonly int _listPosition;

    public string ProductName { get; set; }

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
    /// A null offer sets nothing, which the design-time subclass uses. A missing product image
    /// becomes the brand placeholder, and a missing shop image leaves ShopLogo null. The
    /// availability icon comes from the shared mapping in the base class.
    /// </summary>
    public SimilarProductViewModel(IAppWindow offerWindow, SimilarProduct offer, int listPosition)
    {
      _offerWindow = offerWindow;
      _offer = offer;
      _listPosition = listPosition;

      if (offer != null)
      {
        ProductName = offer.Name;

        Image = offer.Image != null ? offer.Image.AbsoluteUri : Global.Config.XamlBrandImagePath + "placeholder_100x100.png";
        
        AvailabilityStatusIcon = AvailabilityCodeToIconPath(offer.AvailabilityCode);

        ShopLogo = offer.ShopImage?.AbsoluteUri;

        Price = offer.PriceFormatted;
        Shipping = offer.ShippingCostFormatted;

        if (offer.ClickUrl != null)
        {
          ClickUrl = offer.ClickUrl.AbsoluteUri;
          // The command is created only when there is a click URL; otherwise it stays null and
          // CanClickout is false.
          ClickoutCommand = new RelayCommand(HandleClickoutCommand, x => CanClickout);
        }
      }
    }

    /// <summary>
    /// Logs the 1-based position, runs the clickout for this offer and position, then closes the
    /// owning window if one was given.
    /// </summary>
    private void HandleClickoutCommand(object obj)
    {
      Log.User($"SimilarProduct {_listPosition}", nameof(HandleClickoutCommand));

      ClickoutHelper.Clickout(_offer, _listPosition);

      _offerWindow?.Close();
    }
  }

  public class DesignTimeSimilarProductViewModel : SimilarProductViewModel
  {
    /// <summary>
    /// Null arguments skip all mapping; the sample strings below fill the properties, and no
    /// command is created.
    /// </summary>
    public DesignTimeSimilarProductViewModel()
      : base(null, null, 0)
    {
      ProductName = "Ein ähnliches Produkt 222";
      Image = "../Assets/DesignView/ProductImage-256.png";

      AvailabilityStatusIcon = "../Assets/DesignView/availability_dummy_2x.png";
      
      ShopLogo = "../Assets/DesignView/ShopLogo.png";

      Price = "222,22 €";
      Shipping = "+ 2,22 €";
    }
  }
}
