using System.ComponentModel;
using System.Windows;

namespace ValvaTec
{
	// Coupon code window
	//
	// Shows the code of the coupon the user clicked (Global.Model.CurrentCouponCode) and lets the
	// user copy it. Like the info window it slides in at the tray and fades out when its view model
	// says Closed; CodeWindowSingleton keeps at most one open.

	public partial class CodeWindow : Window
	{
		readonly WindowAtTrayAnimator _animator;

		private CodeWindowViewModel ViewModel
		{
			get { return DataContext as CodeWindowViewModel; }
		}

		/// <summary>
		/// The XAML sets DataContext to a CodeWindowViewModel.
		/// </summary>
		public CodeWindow()
		{
			InitializeComponent();

			Style = (Style) FindResource(typeof(Window));

			ViewModel.PropertyChanged += HandlePropertyChanged;
			Closed += (sender, e) => Global.Hub.CodeWindowClosed.Publish(new CodeWindowClosedNotification());

			_animator = new WindowAtTrayAnimator(this)
			{
				Offset = new Point(Global.Config.TrayPositionOffsetX, Global.Config.TrayPositionOffsetY),
				FadeOutDuration = Global.Config.FadeOutDurationSec,
				SlideInDuration = Global.Config.SlideInDurationSec
			};
		}

		/// <summary>
		/// Visible slides the window in, Closed fades it out and then closes it.
		/// </summary>
		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "State":
					switch (ViewModel.State)
					{
						case CodeWindowViewModel.DisplayState.Visible:
							_animator.SlideIn(null);
							break;

						case CodeWindowViewModel.DisplayState.Closed:
							_animator.FadeOut(Close);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Hides Window.Show like InfoWindow does; CodeWindowSingleton calls it on a CodeWindow.
		/// </summary>
		public new void Show()
		{
			ViewModel.State = CodeWindowViewModel.DisplayState.Visible;
			Global.Hub.CodeWindowOpened.Publish(new CodeWindowOpenedNotification());
		}
	}
}
