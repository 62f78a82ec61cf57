using System;
using System.ComponentModel;
using System.Windows.Input;
using ValvaTec.SDK;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using ValvaTec.Common;

namespace ValvaTec
{
	/// <summary>
	/// View model for the offer window's main page: shows the single best offer, links to the full
	/// offer lists and the title-bar buttons, and builds the tutorial balloon chain for parts not
	/// yet seen.
	/// </summary>
	public class MainPageViewModel : OfferViewModelBase, INotifyPropertyChanged
	{
		private readonly IAppWindow _parent;
		/// <summary>
		/// These names serve three purposes at once: tutorial balloon keys, entries in the
		/// seen-balloons config, and property names passed to OnPropertyChanged in ApplyBalloons,
		/// so they must match the balloon property names exactly.
		/// </summary>
		protected const string FeedbackButtonBalloonName = "FeedbackButtonBalloon";
		protected const string SettingsButtonBalloonName = "SettingsButtonBalloon";
		protected const string CloseButtonBalloonName = "CloseButtonBalloon";
		protected const string BestPriceComparisonBalloonName = "BestPriceComparisonBalloon";
		protected const string BestSimilarProductBalloonName = "BestSimilarProductBalloon";
		protected const string BestCouponBalloonName = "BestCouponBalloon";
		protected const string PriceComparisonLinkBalloonName = "PriceComparisonLinkBalloon";
		protected const string SimilarProductLinkBalloonName = "SimilarProductLinkBalloon";
		protected const string CouponLinkBalloonName = "CouponLinkBalloon";

		public string WindowTitle { get; set; }

		private string _bestTitle;
		public string BestTitle { get { return _bestTitle; } set { if (value != _bestTitle) { _bestTitle = value; OnPropertyChanged("BestTitle"); } } }

		private bool _isBestTitleVisible = true;
		public bool IsBestTitleVisible { get { return _isBestTitleVisible; } set { if (value != _isBestTitleVisible) { _isBestTitleVisible = value; OnPropertyChanged("IsBestTitleVisible"); } } }

		private bool _isRestored = true;
		/// <summary>
		/// CanMinimize and CanRestore derive from IsRestored, so their change must be raised here
		/// too, or bound buttons keep a stale enabled state.
		/// </summary>
		public bool IsRestored { get { return _isRestored; } set { if (value != _isRestored) { _isRestored = value; OnPropertyChanged("IsRestored"); OnPropertyChanged("CanMinimize"); OnPropertyChanged("CanRestore"); } } }

		/// <summary>
		/// The four visibility flags have no setters; PopulateOffers raises their change after
		/// replacing the best offer view models.
		/// </summary>
		public bool IsBestPriceComparisonVisible { get { return BestPriceComparison != null; } }

		public bool IsBestSimilarProductVisible { get { return BestSimilarProduct != null; } }

		public bool IsBestCouponVisible { get { return BestCoupon != null; } }

		public bool IsBestVehicleInsuranceInputVisible { get { return BestVehicleInsuranceInput != null; } }

		public PriceComparisonViewModel BestPriceComparison { get; set; }

		public SimilarProductViewModel BestSimilarProduct { get; set; }

		public CouponViewModel BestCoupon { get; set; }

		public VehicleInsuranceInputViewModel BestVehicleInsuranceInput { get; set; }

		public ObservableCollection<OfferListLinkViewModel> OfferListLinks { get; set; }

		public BalloonTutorialSpotViewModel FeedbackButtonBalloon { get; set; }

		public BalloonTutorialSpotViewModel SettingsButtonBalloon { get; set; }

		public BalloonTutorialSpotViewModel CloseButtonBalloon { get; set; }

		public BalloonTutorialSpotViewModel BestPriceComparisonBalloon { get; set; }

		public BalloonTutorialSpotViewModel BestSimilarProductBalloon { get; set; }

		public BalloonTutorialSpotViewModel BestCouponBalloon { get; set; }

		/// <summary>
		/// Comma-separated balloon names for the title bar, e.g.
		/// "FeedbackButtonBalloon,SettingsButtonBalloon,CloseButtonBalloon".
		/// </summary>
		public string TitleBarShadowFilter { get { return string.Format("{0},{1},{2}", FeedbackButtonBalloonName, SettingsButtonBalloonName, CloseButtonBalloonName); } }

		public ICommand TutorialStartNotification { get; set; }

		public ICommand TutorialFinishedNotification { get; set; }

		public ICommand TutorialBalloonNotification { get; set; }

		private bool _tutorialActive = false;
		public bool TutorialActive { get { return _tutorialActive; } set { if (value != _tutorialActive) { _tutorialActive = value; OnPropertyChanged("TutorialActive"); } } }

		public bool HasFeedback { get { return !string.IsNullOrEmpty(Properties.Resources.Program_FeedbackUrl); } }

		public bool CanFeedback { get { return true; } }

		public bool HasSettings { get { return true; } }

		public bool CanSettings { get { return true; } }

		/// <summary>
		/// Minimizing needs at least one offer list link; a null or empty OfferListLinks gives
		/// false through the null-conditional comparison.
		/// </summary>
		public bool CanMinimize { get { return IsRestored && OfferListLinks?.Count > 0 && Global.Config.HasOfferWindowMinimize; } }

		public bool CanRestore { get { return !IsRestored; } }

		public bool HasClose { get { return true; } }

		public bool CanClose { get { return true; } }

		/// <summary>
		/// Text title and image title are set as opposites from the same config flag at
		/// construction.
		/// </summary>
		public bool HasTextTitle { get; set; } = !Global.Config.HasImageTitle;

		public bool HasImageTitle { get; set; } = Global.Config.HasImageTitle;

		public ICommand FeedbackCommand { get; set; }
		public ICommand SettingsCommand { get; set; }
		public ICommand MinimizeCommand { get; set; }
		public ICommand RestoreCommand { get; set; }
		public ICommand CloseCommand { get; set; }
		public ICommand BestClickoutCommand { get; set; }

		private BestAndOfferLists.BestOffer Best { get; set; }

		private Uri CurrentUrl;

		public MainPageViewModel(IAppWindow parent)
		{
			_parent = parent;

			FeedbackCommand = new RelayCommand(HandleFeedbackCommand, x => CanFeedback);
			SettingsCommand = new RelayCommand(HandleSettingsCommand, x => CanSettings);
			MinimizeCommand = new RelayCommand(HandleMinimizeCommand, x => CanMinimize);
			RestoreCommand = new RelayCommand(HandleRestoreCommand, x => CanRestore);
			CloseCommand = new RelayCommand(HandleCloseCommand, x => CanClose);
			BestClickoutCommand = new RelayCommand(HandleBestClickoutCommand);

			TutorialStartNotification = new RelayCommand(DoTutorialStartNotification, x => { return true; });
			TutorialFinishedNotification = new RelayCommand(DoTutorialFinishedNotification);
			TutorialBalloonNotification = new RelayCommand(DoTutorialBalloonNotification);

			// Subscribe before the first Populate so offer changes arriving later also repopulate
			// this page.
			Global.Hub.OffersChanged.Subscribe(HandleOffersChanged);

			Populate();

			// The tutorial is built after Populate because CollectBalloons reads the best offer
			// view models and OfferListLinks that Populate fills.
			if (Global.Config.ShowTutorial) PopulateTutorial();
		}

		private void HandleFeedbackCommand(object obj)
		{
			Common.Log.User("OfferWindow", "HandleFeedbackCommand");
			Global.Hub.ShowProgramFeedback.Publish(new ShowProgramFeedbackRequest());
		}

		private void HandleSettingsCommand(object obj)
		{
			Common.Log.User("OfferWindow", "HandleSettingsCommand");
			DoPage(typeof(SettingsPageViewModel));
		}

		private void HandleMinimizeCommand(object obj)
		{
			Common.Log.User("OfferWindow", "HandleMinimizeCommand");
			IsRestored = false;
		}

		private void HandleRestoreCommand(object obj)
		{
			Common.Log.User("OfferWindow", "HandleRestoreCommand");
			IsRestored = true;
		}

		private void HandleCloseCommand(object obj)
		{
			Common.Log.User("OfferWindow", "HandleCloseCommand");
			// Like a clickout, closing ends the tutorial first, which would otherwise keep the window.
			TutorialActive = false;
			// The close notification carries the URL captured at the last offer change, which is
			// null if no change has come in yet.
			Global.Hub.CloseOfferClick.Publish(new CloseOfferClickNotification(CurrentUrl));
			_parent?.Close();
		}

		private void HandleBestClickoutCommand(object x)
		{
			Common.Log.User("OfferWindow", "HandleBestClickoutCommand");

			// Any clickout ends the tutorial first; the window is closed before the clickout.
			TutorialActive = false;
			if (Best != null)
			{
				_parent?.Close();

				// Vehicle insurance input has no case here, so clicking a best offer of that type
				// only closes the window.
				switch (Best.Type)
				{
					case BestAndOfferLists.OfferType.PriceComparison:
						ClickoutHelper.Clickout(Best.PriceComparison, 0);
						break;
					case BestAndOfferLists.OfferType.SimilarProduct:
						ClickoutHelper.Clickout(Best.SimilarProduct, 0);
						break;
					case BestAndOfferLists.OfferType.Coupon:
						ClickoutHelper.Clickout(Best.Coupon, 0);
						break;
				}
			}
		}

		/// <summary>
		/// Leaving the main page for another page also ends the tutorial.
		/// </summary>
		private void DoPage(Type pageType)
		{
			TutorialActive = false;
			_parent?.Page(pageType);
		}

		private void DoTutorialStartNotification(object obj)
		{
			Global.Hub.TutorialStarted.Publish(new TutorialStartedNotification());
		}

		private void DoTutorialFinishedNotification(object obj)
		{
			TutorialActive = false;
			Global.Hub.TutorialFinished.Publish(new TutorialFinishedNotification());
		}

		private void DoTutorialBalloonNotification(object obj)
		{
			// Only a string parameter is forwarded as a balloon name; any other parameter is
			// ignored.
			string balloon = obj as String;
			if (balloon != null) Global.Hub.TutorialBalloon.Publish(new TutorialBalloonNotification(balloon));
		}

		private void HandleOffersChanged(OffersChangedNotification m)
		{
			// Take the URL before Populate so the opened notification and a later close both refer
			// to the page these offers belong to.
			CurrentUrl = Global.Model.CurrentBrowser?.Url;
			if (Global.Model.CurrentOffers != null) Global.Hub.OfferOpened.Publish(new OfferOpenedNotification(CurrentUrl));

			Populate();
			if (Global.Config.ShowTutorial) PopulateTutorial();
		}

		/// <summary>
		/// With no current offers only Best is cleared; the shown view models, title and links keep
		/// their earlier values.
		/// </summary>
		private void Populate()
		{
			if (Global.Model.CurrentOffers == null)
			{
				Best = null;
				return;
			}

			Best = Global.Model.CurrentOffers.Best;
			PopulateOffers(Global.Model.CurrentOffers);
		}

		private void PopulateOffers(BestAndOfferLists offers)
		{
			BestTitle = offers.Product.BestOfferTitle;
			IsBestTitleVisible = !string.IsNullOrEmpty(offers.Product.BestOfferTitle);

			// Clear all four first so that at most one best view model, matching Best.Type, is set
			// after a change.
			BestPriceComparison = null;
			BestSimilarProduct = null;
			BestCoupon = null;
			BestVehicleInsuranceInput = null;
			if (offers.Best != null)
			{

				if (offers.Best.Type == BestAndOfferLists.OfferType.PriceComparison)
				{
					BestPriceComparison = new PriceComparisonViewModel(_parent, offers.Best.PriceComparison, 0);
					OnPropertyChanged("BestPriceComparison");
				}

				if (offers.Best.Type == BestAndOfferLists.OfferType.SimilarProduct)
				{
					BestSimilarProduct = new SimilarProductViewModel(_parent, offers.Best.SimilarProduct, 0);
					OnPropertyChanged("BestSimilarProduct");
				}

				if (offers.Best.Type == BestAndOfferLists.OfferType.Coupon)
				{
					BestCoupon = new CouponViewModel(_parent, offers.Best.Coupon, 0);
					OnPropertyChanged("BestCoupon");
				}

				if (offers.Best.Type == BestAndOfferLists.OfferType.VehicleInsuranceInput)
				{
					BestVehicleInsuranceInput = new VehicleInsuranceInputViewModel(_parent, offers.Best.VehicleInsuranceInput, 0);
					OnPropertyChanged("BestVehicleInsuranceInput");
				}
			}

			OnPropertyChanged("IsBestPriceComparisonVisible");
			OnPropertyChanged("IsBestSimilarProductVisible");
			OnPropertyChanged("IsBestCouponVisible");
			OnPropertyChanged("IsBestVehicleInsuranceInputVisible");

			// A new collection is assigned instead of clearing the old one, so OfferListLinks must
			// be announced below for bindings to pick it up.
			OfferListLinks = new ObservableCollection<OfferListLinkViewModel>();
			if (offers.OfferLists != null)
			{
				foreach (var list in offers.OfferLists)
				{
					// A list that matches none of the three types gets no link.
					if (list is BestAndOfferLists.PriceComparisonList)
					{
						var offerslist = list as BestAndOfferLists.PriceComparisonList;
						var offerlink = new OfferListLinkViewModel
						{
							LinkText = offerslist.LinkText,
							NavigateCommand = new RelayCommand(HandleNavigateToPriceComparisonList),
							CanNavigateClickout = true
						};
						// Link balloons created here are only templates; ApplyBalloons later
						// replaces them with chained copies or null.
						if (Global.Config.ShowTutorial)
						{
							offerlink.Balloon = new BalloonTutorialSpotViewModel()
							{
								Name = PriceComparisonLinkBalloonName,
								Title = Properties.Resources.Balloon_PriceComparisonLinkTitle,
								Text = Properties.Resources.Balloon_PriceComparisonLinkText
							};
						}
						OfferListLinks.Add(offerlink);
					}

					if (list is BestAndOfferLists.SimilarProductList)
					{
						var offerslist = list as BestAndOfferLists.SimilarProductList;
						var offerlink = new OfferListLinkViewModel
						{
							LinkText = offerslist.LinkText,
							NavigateCommand = new RelayCommand(HandleNavigateToSimilarProductList),
							CanNavigateClickout = true
						};
						if (Global.Config.ShowTutorial)
						{
							offerlink.Balloon = new BalloonTutorialSpotViewModel()
							{
								Name = SimilarProductLinkBalloonName,
								Title = Properties.Resources.Balloon_SimilarProductLinkTitle,
								Text = Properties.Resources.Balloon_SimilarProductLinkText
							};
						}
						OfferListLinks.Add(offerlink);
					}

					if (list is BestAndOfferLists.CouponList)
					{
						var offerslist = list as BestAndOfferLists.CouponList;
						var offerlink = new OfferListLinkViewModel
						{
							LinkText = offerslist.LinkText,
							NavigateCommand = new RelayCommand(HandleNavigateToCouponList),
							CanNavigateClickout = true
						};
						if (Global.Config.ShowTutorial)
						{
							offerlink.Balloon = new BalloonTutorialSpotViewModel()
							{
								Name = CouponLinkBalloonName,
								Title = Properties.Resources.Balloon_CouponLinkTitle,
								Text = Properties.Resources.Balloon_CouponLinkText
							};
						}
						OfferListLinks.Add(offerlink);
					}
				}
			}

			OnPropertyChanged("OfferListLinks");
			// CanMinimize depends on the link count, which has just changed.
			OnPropertyChanged("CanMinimize");
		}

		private void HandleNavigateToPriceComparisonList(object obj)
		{
			Common.Log.User("OfferWindow", "HandleNavigateToPriceComparisonList");
			DoPage(typeof(PriceComparisonPageViewModel));
		}

		private void HandleNavigateToSimilarProductList(object obj)
		{
			Common.Log.User("OfferWindow", "HandleNavigateToSimilarProductList");
			DoPage(typeof(SimilarProductPageViewModel));
		}

		private void HandleNavigateToCouponList(object obj)
		{
			Common.Log.User("OfferWindow", "HandleNavigateToCouponList");
			DoPage(typeof(CouponPageViewModel));
		}

		/// <summary>
		/// Rebuilt on every offer change: collect the unseen balloons in display order, link them
		/// into a chain, then publish them to the bound properties.
		/// </summary>
		private void PopulateTutorial()
		{
			var balloons = new Dictionary<String, BalloonTutorialSpotViewModel>();
			var names = new LinkedList<String>();
			CollectBalloons(balloons, names);
			ChainBalloons(balloons, names);
			ApplyBalloons(balloons);
		}

		/// <summary>
		/// Order of insertion into names is the tutorial order. Adding the same name twice throws
		/// from Dictionary.Add, e.g. two offer lists of the same type, each carrying its link
		/// balloon.
		/// </summary>
		private void CollectBalloons(Dictionary<String, BalloonTutorialSpotViewModel> balloons, LinkedList<String> names)
		{
			// balloons in order of first appearance

			if (BestPriceComparison != null && BalloonNotYetSeen(BestPriceComparisonBalloonName))
			{
				names.AddLast(BestPriceComparisonBalloonName);
				var best = new BalloonTutorialSpotViewModel
				{
					Name = names.Last(),
					Title = Properties.Resources.Balloon_BestPriceComparisonTitle,
					Text = Properties.Resources.Balloon_BestPriceComparisonText
				};
				balloons.Add(names.Last(), best);
			}

			if (BestSimilarProduct != null && BalloonNotYetSeen(BestSimilarProductBalloonName))
			{
				names.AddLast(BestSimilarProductBalloonName);
				var best = new BalloonTutorialSpotViewModel
				{
					Name = names.Last(),
					Title = Properties.Resources.Balloon_BestSimilarProductTitle,
					Text = Properties.Resources.Balloon_BestSimilarProductText
				};
				balloons.Add(names.Last(), best);
			}

			if (BestCoupon != null && BalloonNotYetSeen(BestCouponBalloonName))
			{
				names.AddLast(BestCouponBalloonName);
				var best = new BalloonTutorialSpotViewModel
				{
					Name = names.Last(),
					Title = Properties.Resources.Balloon_BestCouponTitle,
					Text = Properties.Resources.Balloon_BestCouponText
				};
				balloons.Add(names.Last(), best);
			}

			if (OfferListLinks != null)
			{
				foreach (OfferListLinkViewModel link in OfferListLinks)
				{
					if (link.Balloon != null && BalloonNotYetSeen(link.Balloon.Name))
					{
						names.AddLast(link.Balloon.Name);
						var best = new BalloonTutorialSpotViewModel
						{
							Name = names.Last(),
							Title = link.Balloon.Title,
							Text = link.Balloon.Text
						};
						balloons.Add(names.Last(), best);
					}
				}
			}

			// The feedback balloon appears only when a feedback URL resource is set.
			if (BalloonNotYetSeen(FeedbackButtonBalloonName) && HasFeedback)
			{
				names.AddLast(FeedbackButtonBalloonName);
				var feedback = new BalloonTutorialSpotViewModel
				{
					Name = names.Last(),
					Title = Properties.Resources.Balloon_FeedbackTitle,
					Text = Properties.Resources.Balloon_FeedbackText
				};
				balloons.Add(names.Last(), feedback);
			}

			if (BalloonNotYetSeen(SettingsButtonBalloonName) && HasSettings)
			{
				names.AddLast(SettingsButtonBalloonName);
				var settings = new BalloonTutorialSpotViewModel
				{
					Name = names.Last(),
					Title = Properties.Resources.Balloon_SettingsButtonTitle,
					Text = Properties.Resources.Balloon_SettingsButtonText
				};
				balloons.Add(names.Last(), settings);
			}

			// Both operands are always evaluated here.
			if (BalloonNotYetSeen(CloseButtonBalloonName) & HasClose)
			{
				names.AddLast(CloseButtonBalloonName);
				var close = new BalloonTutorialSpotViewModel
				{
					Name = names.Last(),
					Title = Properties.Resources.Balloon_CloseButtonTitle,
					Text = Properties.Resources.Balloon_CloseButtonText
				};
				balloons.Add(names.Last(), close);
			}
		}

		/// <summary>
		/// Back and Next are balloon names. The first balloon has no Back and the last has no Next;
		/// a single balloon has neither.
		/// </summary>
		static void ChainBalloons(Dictionary<String, BalloonTutorialSpotViewModel> balloons, LinkedList<String> names)
		{
			BalloonTutorialSpotViewModel prev = null;
			foreach (String name in names)
			{
				// link balloons with back and next references
				BalloonTutorialSpotViewModel balloon = balloons[name];
				if (prev != null)
				{
					balloon.Back = prev.Name;
					prev.Next = name;
				}
				prev = balloon;
			}
		}

		/// <summary>
		/// Every balloon property is overwritten, so a balloon already seen or no longer shown
		/// becomes null.
		/// </summary>
		private void ApplyBalloons(Dictionary<String, BalloonTutorialSpotViewModel> balloons)
		{
			FeedbackButtonBalloon = balloons.GetValueOrNull(FeedbackButtonBalloonName);
			SettingsButtonBalloon = balloons.GetValueOrNull(SettingsButtonBalloonName);
			CloseButtonBalloon = balloons.GetValueOrNull(CloseButtonBalloonName);
			BestPriceComparisonBalloon = balloons.GetValueOrNull(BestPriceComparisonBalloonName);
			BestSimilarProductBalloon = balloons.GetValueOrNull(BestSimilarProductBalloonName);
			BestCouponBalloon = balloons.GetValueOrNull(BestCouponBalloonName);

			if (OfferListLinks != null)
			{
				foreach (OfferListLinkViewModel link in OfferListLinks)
				{ 
					if (link.Balloon != null)
					{
						// The chained copy replaces the link template; a seen link balloon becomes
						// null.
						link.Balloon = balloons.GetValueOrNull(link.Balloon.Name);
					}
				}
			}

			// The balloon name constants are used here as the property names to announce.
			OnPropertyChanged(FeedbackButtonBalloonName);
			OnPropertyChanged(SettingsButtonBalloonName);
			OnPropertyChanged(CloseButtonBalloonName);
			OnPropertyChanged(BestPriceComparisonBalloonName);
			OnPropertyChanged(BestSimilarProductBalloonName);
			OnPropertyChanged(BestCouponBalloonName);
			OnPropertyChanged("OfferListLinks");

		}

		private bool BalloonNotYetSeen(string balloonName)
		{
			// Check against the names recorded in config as already seen.
			return !Global.Config.SeenTutorialBalloons.Contains(balloonName);
		}

		public void StartTutorial()
		{
			TutorialActive = true;
		}

		public void StopTutorial()
		{
			TutorialActive = false;
		}

	}
}
