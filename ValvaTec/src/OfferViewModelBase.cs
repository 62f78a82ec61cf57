/*
 * Maps SDK offer data to display values for the offer view models that derive from this class:
 * availability icons, plus advantage prefixes, texts, comments and coupon images. Each method is a
 * lookup on its argument combined with Global.Config.XamlBrandImagePath or string resources, and
 * keeps no state. A method returns null where a type has nothing to show.
 */
using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
  /// <summary>
  /// OfferViewModel-Klasse für OfferViewModelBase
  /// </summary>
  public class OfferViewModelBase : ViewModelBase
  {
    /// <summary>
    /// Picks a traffic-light image under the brand image path: NotAvailable gives red, AskAvailable
    /// yellow and Available green, while Unknown and any unlisted value both fall back to grey. A
    /// new enum member therefore shows grey until it is mapped. Example: Available yields
    /// XamlBrandImagePath + "availability_green_2x.png".
    /// </summary>
    protected string AvailabilityCodeToIconPath(ItemInShopAvailibilityCode code)
    {
      string path;
      switch (code)
      {
        case ItemInShopAvailibilityCode.NotAvailable:
          path = Global.Config.XamlBrandImagePath + "availability_red_2x.png";
          break;

        case ItemInShopAvailibilityCode.AskAvailable:
          path = Global.Config.XamlBrandImagePath + "availability_yellow_2x.png";
          break;

        case ItemInShopAvailibilityCode.Available:
          path = Global.Config.XamlBrandImagePath + "availability_green_2x.png";
          break;

        case ItemInShopAvailibilityCode.Unknown:
          path = Global.Config.XamlBrandImagePath + "availability_grey_2x.png";
          break;

        default:
          path = Global.Config.XamlBrandImagePath + "availability_grey_2x.png";
          break;
      }
      return path;
    }

    /// <summary>
    /// Only UpToSaving gets the prefix resource; every other type, including plain Saving, returns
    /// null.
    /// </summary>
    protected string AdvantageTypeToAdvantageTop(AdvantageType type)
    {
      if (type == AdvantageType.UpToSaving)
      {
        return Properties.Resources.AdvantageTop_UpTo;
      }

      return null;
    }
    /// <summary>
    /// Passes the caller's text through only for the two saving types, Saving and UpToSaving; all
    /// other types and unlisted values return null even when text is set.
    /// </summary>
    protected string AdvantageTypeToAdvantageText(AdvantageType type, string text)
    {
      switch (type)
      {
        case AdvantageType.Wrong:
          return null;
        
        case AdvantageType.Saving:
          return text;

        case AdvantageType.FreeShipping:
          return null;

        case AdvantageType.Alert:
          return null;

        case AdvantageType.UpToSaving:
          return text;

        case AdvantageType.Info:
          return null;

        default:
          return null;
      }
    }

    /// <summary>
    /// The two saving types share the discount comment, and Alert and Info share the special
    /// comment; Wrong and unlisted values get null.
    /// </summary>
    protected string AdvantageTypeToAdvantageComment(AdvantageType type)
    {
      switch (type)
      {
        case AdvantageType.Wrong:
          return null;

        case AdvantageType.Saving:
          return Properties.Resources.AdvantageComment_Discount;

        case AdvantageType.FreeShipping:
          return Properties.Resources.AdvantageComment_FreeShipping;

        case AdvantageType.Alert:
          return Properties.Resources.AdvantageComment_Special;

        case AdvantageType.UpToSaving:
          return Properties.Resources.AdvantageComment_Discount;

        case AdvantageType.Info:
          return Properties.Resources.AdvantageComment_Special;

        default:
          return null;
      }
    }

    /// <summary>
    /// The saving types and Wrong return no image; FreeShipping gets its own coupon icon; Alert,
    /// Info and unlisted values get the special coupon icon. Unlike the other mappers, the default
    /// branch here returns an image rather than null.
    /// </summary>
    protected string AdvantageTypeToAdvantageImage(AdvantageType type)
    {
      switch (type)
      {
        case AdvantageType.Wrong:
          return null;

        case AdvantageType.Saving:
          return null;

        case AdvantageType.FreeShipping:
          return Global.Config.XamlBrandImagePath + "coupon_free_shipping_32px_2x.png";

        case AdvantageType.Alert:
          return Global.Config.XamlBrandImagePath + "coupon_special_32px_2x.png";

        case AdvantageType.UpToSaving:
          return null;

        case AdvantageType.Info:
          return Global.Config.XamlBrandImagePath + "coupon_special_32px_2x.png";

        default:
          return Global.Config.XamlBrandImagePath + "coupon_special_32px_2x.png";
      }
    }
  }
}
