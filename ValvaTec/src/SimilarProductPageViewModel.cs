/*
 * Builds the similar products page from the first SimilarProductList of the current offers,
 * producing numbered row view models plus the list's back-link text and title. Design mode fills
 * the list from test data instead.
 */
using static ValvaTec.SDK.BestAndOfferLists;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace ValvaTec
{
  /// <summary>
  /// OfferViewModel-Klasse für SimilarProductModel
  /// </summary>
  public class SimilarProductPageViewModel : OfferListPageViewModelBase, INotifyPropertyChanged
  {
    /// <summary>
    /// Set without notification; PopulateFromModel raises PropertyChanged once after building the
    /// new collection, including when it is null.
    /// </summary>
    public ObservableCollection<SimilarProductViewModel> OfferList { get; set; }

    public SimilarProductPageViewModel(IAppWindow parent)
      : base(parent)
    {
    }

    protected override string GetListName()
    {
      return "SimilarProductList";
    }

    protected override void InitDesignMode()
    {
      OfferList = new ObservableCollection<SimilarProductViewModel>();

      var testCollection = new DomainModelTestData.Complete();
      int pos = 1;
      foreach (var item in testCollection.SimilarProducts.Items)
      {
        // A null window means design-time rows cannot close anything on clickout.
        OfferList.Add(new SimilarProductViewModel(null,item, pos++));
      }

      BackLinkText = testCollection.SimilarProducts.BacklinkText;
      ListTitle = testCollection.SimilarProducts.Title;
    }

    /// <summary>
    /// Takes the first SimilarProductList in the model. PropertyChanged(OfferList) is
    /// raised with or without offers.
    /// </summary>
    protected override void PopulateFromModel()
    {
      var model = Global.Model.CurrentOffers;

      // Null offers give a null list. Offers lacking a SimilarProductList, or with null
      // OfferLists, give an empty list while the back-link text and title keep their last values.
      if (model == null)
      {
        OfferList = null;
      }
      else
      {
        OfferList = new ObservableCollection<SimilarProductViewModel>();

        var offerList = model.OfferLists?.FirstOrDefault(x => x is SimilarProductList) as SimilarProductList;

        if (offerList != null)
        {
          BackLinkText = offerList.BacklinkText;
          ListTitle = offerList.Title;

          // Numbering starts at 1 and follows list order, so the first product is position 1 in
          // logs and clickouts.
          int pos = 1;
          foreach (var item in offerList.Items)
          {
            OfferList.Add(new SimilarProductViewModel(_parent, item, pos++));
          }
        }
      }
      OnPropertyChanged(nameof(OfferList));
    }
  }

  public class DesignTimeSimilarProductPageViewModel : SimilarProductPageViewModel
  {
    public DesignTimeSimilarProductPageViewModel()
      : base(null)
    {
    }
  }
}
