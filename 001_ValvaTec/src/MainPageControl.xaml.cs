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
		}

		/// <summary>
		/// Subscribes at Loaded, when the inherited DataContext is expected to be set. Each Loaded
		/// event adds the handler again.
		/// </summary>
		private void MainPageControl_Loaded(object sender, RoutedEventArgs e)
		{
			ViewModel.PropertyChanged += HandlePropertyChanged;
		}

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (ViewModel == null)
			{
				return;
			}

			// Acts only on TutorialActive, and only once the named Tutorial element exists.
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

		/// <summary>
		/// Calls Start or Stop only when the requested state differs from Tutorial.IsStarted.
		/// </summary>
		private void UpdateTutorialActivityState_YesThisIsAHackButIDidNotGetTheFlagWorkingAsControlAttribute(bool newValue, bool currentValue)
		{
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
