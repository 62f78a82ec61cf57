/*
 * Builds the price comparison page by turning the first PriceComparisonList of the current offers
 * into a numbered collection of row view models. It also copies the list's back-link text and
 * title into the inherited properties. In design mode the same collection is filled from test data
 * instead.
 */
using static ValvaTec.SDK.BestAndOfferLists;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace ValvaTec
{
  /// <summary>
  /// OfferViewModel-Klasse für PriceComparisonModel
  /// </summary>
  public class PriceComparisonPageViewModel : OfferListPageViewModelBase, INotifyPropertyChanged
  {
    /// <summary>
    /// The setter raises no PropertyChanged, so PopulateFromModel notifies once after replacing the
    /// collection.
    /// </summary>
    public ObservableCollection<PriceComparisonViewModel> OfferList { get; set; }

    public PriceComparisonPageViewModel(IAppWindow parent)
      : base(parent)
    {
    }

    protected override string GetListName()
    {
      return "PriceComparisonList";
    }

    protected override void InitDesignMode()
    {
      OfferList = new ObservableCollection<PriceComparisonViewModel>();

      var testCollection = new DomainModelTestData.Complete();
      int pos = 1;
      foreach (var item in testCollection.PriceComparisons.Items)
      {
        // Rows get a null window, so a clickout closes nothing at design time.
        OfferList.Add(new PriceComparisonViewModel(null, item, pos++));
      }

      BackLinkText = testCollection.PriceComparisons.BacklinkText;
      ListTitle = testCollection.PriceComparisons.Title;
    }

    /// <summary>
    /// Takes the first PriceComparisonList in the model. PropertyChanged(OfferList) is
    /// raised with or without offers.
    /// </summary>
    protected override void PopulateFromModel()
    {
      var model = Global.Model.CurrentOffers;

      // No offers yields null; offers without a price comparison list yield an empty collection
      // and leave BackLinkText and ListTitle at their previous values.
      if (model == null)
      {
        OfferList = null;
      }
      else
      {
        OfferList = new ObservableCollection<PriceComparisonViewModel>();

        var offerList = model.OfferLists?.FirstOrDefault(x => x is PriceComparisonList) as PriceComparisonList;

        if (offerList != null)
        {
          BackLinkText = offerList.BacklinkText;
          ListTitle = offerList.Title;

          // Positions are 1-based: three items become 1, 2 and 3, which are later passed to
          // logging and ClickoutHelper.
          int pos = 1;
          foreach (var item in offerList.Items)
          {
            OfferList.Add(new PriceComparisonViewModel(_parent, item, pos++));
          }
        }
      }
      OnPropertyChanged(nameof(OfferList));
    }
  }

  public class DesignTimePriceComparisonPageViewModel : PriceComparisonPageViewModel
  {
    public DesignTimePriceComparisonPageViewModel()
      : base(null)
    {
    }
  }
}
