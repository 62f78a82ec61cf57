/*
 * Keeps a tutorial in step with the page's view model. While the control is loaded, it listens to
 * the view model's property changes and starts or stops Tutorial whenever TutorialActive differs
 * from Tutorial.IsStarted.
 */
using Common.Logging;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ValvaTec
{
	public partial class MainPageControl : UserControl
	{
		private MainPageViewModel ViewModel
		{
			get { return DataContext as MainPageViewModel; }
		}

		public MainPageControl()
		{
			InitializeComponent();
			Loaded += MainPageControl_Loaded;
			Unloaded += MainPageControl_Unloaded;
		}

		/// <summary>
		/// Subscribes at Loaded, when the inherited DataContext is expected to be set, and
		/// unsubscribes that view model at Unloaded.
		/// </summary>
		private void MainPageControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The view model is kept in a field so that Unloaded detaches from the same instance,
			// even if DataContext has changed by then.
			_subscribedViewModel = ViewModel;
			_subscribedViewModel.PropertyChanged += HandlePropertyChanged;
		}

		private void MainPageControl_Unloaded(object sender, RoutedEventArgs e)
		{
			_subscribedViewModel.PropertyChanged -= HandlePropertyChanged;
		}

		private MainPageViewModel _subscribedViewModel;

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Returns early when DataContext is not a MainPageViewModel, since the rest of the
			// handler reads TutorialActive from it.
			if (ViewModel == null)
			{
				return;
			}

			if (e.PropertyName == "TutorialActive")
			{
				if (Tutorial == null)
				{
					return;
				}

				var newValue = ViewModel.TutorialActive;
				var currentValue = Tutorial.IsStarted;
				UpdateTutorialActivityState_YesThisIsAHackButIDidNotGetTheFlagWorkingAsControlAttribute(newValue, currentValue);
			}
		}

		private void UpdateTutorialActivityState_YesThisIsAHackButIDidNotGetTheFlagWorkingAsControlAttribute(bool newValue, bool currentValue)
		{
			// Comparing the two values first avoids calling Start on a tutorial that is running or
			// Stop on one that is stopped.
			if (newValue != currentValue)
			{
				if (newValue)
				{
					Tutorial.Start();
				}
				else
				{
					Tutorial.Stop();
				}
			}
		}
	}
}
