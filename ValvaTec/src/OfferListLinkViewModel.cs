/*
 * Holds the data for one offer-list link, pairing its text and command with an optional tutorial
 * balloon.
 */
using System.Windows.Input;

namespace ValvaTec
{
	public class OfferListLinkViewModel
	{
		public string LinkText { get; set; }

		public ICommand NavigateCommand { get; set; }

		public bool CanNavigateClickout { get; set; }

		public BalloonTutorialSpotViewModel Balloon { get; set; }
	}
}
