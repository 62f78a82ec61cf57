/*
 * Fills a main page view model with fixed German sample text, placeholder offer view models and
 * three offer links, each with a tutorial balloon, so the page can be shown without live data.
 */
using ValvaTec.SDK;
using System.Collections.ObjectModel;

namespace ValvaTec
{
	public class DesignTimeMainPageViewModel : MainPageViewModel
	{
		/// <summary>
		/// The base constructor receives null, and the sample values below are assigned after it
		/// returns, so they replace anything it set.
		/// </summary>
		public DesignTimeMainPageViewModel() : base(null)
		{
			BestTitle = "Besserer Preis verfügbar!";
			IsBestTitleVisible = true;

			// This writes a flag to the shared Global.Config, not to this instance.
			Global.Config.HasOfferWindowMinimize = true;

			BestPriceComparison = new DesignTimePriceComparisonViewModel();
			BestSimilarProduct = new DesignTimeSimilarProductViewModel();
			BestCoupon = new DesignTimeCouponViewModel();
			BestVehicleInsuranceInput = new DesignTimeVehicleInsuranceInputViewModel();
			// Each balloon takes its Name from an inherited constant. NavigateCommand is left
			// null, so clicking these links does nothing.
			OfferListLinks = new ObservableCollection<OfferListLinkViewModel>
			{
				new OfferListLinkViewModel
				{
					LinkText = "Alle Kaufangebote anzeigen",
					Balloon = new BalloonTutorialSpotViewModel
					{
						Name = PriceComparisonLinkBalloonName,
						Title = "Alle Kaufangebote",
						Text = "Öffnen Sie hier die Liste aller Kaufangebote."
					}
				},
				new OfferListLinkViewModel
				{
					LinkText = "5 ähnliche Angebote anzeigen",
					Balloon = new BalloonTutorialSpotViewModel
					{
						Name = SimilarProductLinkBalloonName,
						Title = "Ähnliche Angebote",
						Text = "Hier finden Sie weitere Angebote, die Sie interessieren könnten."
					}
				},
				new OfferListLinkViewModel
				{
					LinkText = "3 Gutscheine zu conrad.de",
					Balloon = new BalloonTutorialSpotViewModel
					{
						Name = CouponLinkBalloonName,
						Title = "Alle Gutscheine",
						Text = "Öffnen Sie hier die Liste aller Gutscheine und Coupons für diese Seite."
					}
				}
			};

		}
	}
}
