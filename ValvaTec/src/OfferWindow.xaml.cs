/*
 * Shows and hides a tray-anchored offer window as the view model's BrowserWindow handle turns
 * non-zero or zero, sliding in or fading out through the animator. When an animation completes, it
 * starts or stops the main page tutorial, and after a fade-out it publishes an offer-closed
 * notification. Each CurrentPage change turns an outside-click detector on or off, so a click
 * outside the MainVisible grid on some pages returns to the main page. Mouse activity over the
 * grid is passed to view model commands, with moves throttled.
 */
using Common.Logging;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Sys = System.Windows.Forms;

namespace ValvaTec
{
	// Valvatec offer window

	public partial class OfferWindow : Window
	{
		private readonly WindowAtTrayAnimator _animator;
		private DateTime _lastActivityCommand;

		private OfferWindowViewModel ViewModel
		{
			get { return DataContext as OfferWindowViewModel; }
		}

		public OfferWindow()
		{
			// The handle is read at SourceInitialized because the window's native handle exists
			// only from then on. The handler is attached before InitializeComponent.
			SourceInitialized += (sender, e) => { WindowUtils.SetNoActivateStyleOnWindowToPreventTopmostWindowFromStealingForegroundStateWhenClickedAndFromAppearingInTaskManagerButAlsoPreventsKeyboardInput(new System.Windows.Interop.WindowInteropHelper(this).Handle); };
			InitializeComponent();

			Style = (Style) FindResource(typeof(Window));

			// View must show what ViewModel shows. Need to call updates.
			ViewModel.PropertyChanged += HandlePropertyChanged;
			// A program-wide closing notification closes this window whatever state it is in.
			Global.Hub.ClosingProgram.Subscribe(notification => { Close(); });

			_animator = new WindowAtTrayAnimator(this)
			{
				Offset = new Point(Global.Config.TrayPositionOffsetX, Global.Config.TrayPositionOffsetY),
				FadeOutDuration = Global.Config.FadeOutDurationSec,
				SlideInDuration = Global.Config.SlideInDurationSec,
				MaxHeightAsFractionOfScreen = Global.Config.OfferWindowMaxHeightAsFractionOfScreen,
				MaxHeightSmallerThanScreenBy = Global.Config.OfferWindowMaxHeightSmallerThanScreenBy
			};
		}

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "BrowserWindow":
					VisibilityByBrowserWindow(ViewModel.BrowserWindow);
					break;
				case "CurrentPage":
					ClickTrackerByCurrentPage(ViewModel.CurrentPage);
					break;
			}
		}

		/// <summary>
		/// Price comparison, similar product, coupon and settings pages start the detector. Any
		/// other page, including the main page, stops it.
		/// </summary>
		private void ClickTrackerByCurrentPage(ViewModelBase page)
		{
			if (page is PriceComparisonPageViewModel)
			{
				StartOutsideClickDetector();
			}
			else if (page is SimilarProductPageViewModel)
			{
				StartOutsideClickDetector();
			}
			else if (page is CouponPageViewModel)
			{
				StartOutsideClickDetector();
			}
			else if (page is SettingsPageViewModel)
			{
				StartOutsideClickDetector();
			}
			else
			{
				StopOutsideClickDetector();
			}
		}

		private void StartOutsideClickDetector()
		{
			// Stopping first ends any earlier registration before a new one is made for the
			// MainVisible grid.
			StopOutsideClickDetector();

			ScreenClickTracker.WhenClickOutside(ChildFinder.ChildByTypeAndName<System.Windows.Controls.Grid>(this, "MainVisible"), HandleOutsideClick);
		}

		private void HandleOutsideClick()
		{
			Log.User("ScreenClick", "HandleOutsideClick");

			ViewModel.ShowMainPageCommand.Execute(null);
		}

		private void StopOutsideClickDetector()
		{
			ScreenClickTracker.WhenClickOutsideDone();
		}

		/// <summary>
		/// Zero means there is no browser window, so a visible window fades out. A non-zero handle
		/// slides a hidden window in. The IsVisible checks skip an animation toward a state the
		/// window is already in.
		/// </summary>
		private void VisibilityByBrowserWindow(IntPtr browserWindow)
		{
			if (ViewModel.BrowserWindow == IntPtr.Zero)
			{
				// No browser window or window closed.
				// Close offers.
				if (IsVisible)
				{
					_animator.FadeOut(FadeOutComplete);
				}
			}
			else
			{
				// Non-zero browser window used, it is either "user normal browser" or "valvatec offer browser".
				// Show offers.
				if(!IsVisible)
				{
					_animator.SlideIn(SlideInComplete);
				}
			}
		}

		private void FadeOutComplete()
		{
			(ViewModel.CurrentPage as MainPageViewModel)?.StopTutorial();

			Global.Hub.OfferClosed.Publish(new OfferClosedNotification());
		}

		private void SlideInComplete()
		{
			(ViewModel.CurrentPage as MainPageViewModel)?.StartTutorial();
		}

		private void Grid_MouseMove(object sender, MouseEventArgs e)
		{
			var now = DateTime.UtcNow;
			// _lastActivityCommand starts at DateTime.MinValue, so the first move always fires.
			// After that, a move 2.5 s later is dropped, while one 3.1 s later fires and resets
			// the timestamp.
			if ((now - _lastActivityCommand).TotalSeconds > 3)
			{
				_lastActivityCommand = now;
				ViewModel.ActivityMoveCommand.Execute(null);
			}
		}

		private void Grid_MouseEnter(object sender, MouseEventArgs e)
		{
			// Enter and leave are forwarded on every event, with no throttling.
			ViewModel.ActivityEnterCommand.Execute(null);
		}

		private void Grid_MouseLeave(object sender, MouseEventArgs e)
		{
			ViewModel.ActivityLeaveCommand.Execute(null);
		}
	}
}
