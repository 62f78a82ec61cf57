using System.ComponentModel;
using System.Windows;

namespace ValvaTec
{
	// Information window
	//
	// Work mode for this window:
	// - Start - Show - Wait - Close - End
	// In 'Start' and 'End' the window is completely hidden.
	// In 'Wait' the window is visible and user can click OK.
	//
	// So really it is an user dialog that requires user interaction.
	// Dialogs are normally used in modal way (the EXE refuses to do anything until user closes it)
	// but this window is not used with that attribute.

	public partial class InfoWindow : Window
	{
		readonly WindowAtTrayAnimator _animator;

		private InfoWindowViewModel ViewModel
		{
			get { return DataContext as InfoWindowViewModel; }
		}

		/// <summary>
		/// Expects the XAML to set DataContext to an InfoWindowViewModel; otherwise ViewModel is
		/// null and the subscription below throws.
		/// </summary>
		public InfoWindow()
		{
			InitializeComponent();

			// A style keyed by typeof(Window) is not applied implicitly to a derived window, so it
			// is looked up here; FindResource throws if it is missing.
			Style = (Style) FindResource(typeof(Window));

			// View must show what ViewModel shows. Need to call updates.
			ViewModel.PropertyChanged += HandlePropertyChanged;

			_animator = new WindowAtTrayAnimator(this)
			{
				Offset = new Point(Global.Config.TrayPositionOffsetX, Global.Config.TrayPositionOffsetY),
				FadeOutDuration = Global.Config.FadeOutDurationSec,
				SlideInDuration = Global.Config.SlideInDurationSec
			};
		}

		/// <summary>
		/// Only "State" changes matter: Visible slides the window in, Closed fades it out, and
		/// other states are ignored.
		/// </summary>
		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "State":
					switch (ViewModel.State)
					{
						case InfoWindowViewModel.DisplayState.Visible:
							_animator.SlideIn(null);
							break;

						case InfoWindowViewModel.DisplayState.Closed:
							// Close runs only after the fade ends so the fade stays visible, and
							// the close request is published after the window is closed.
							_animator.FadeOut(() =>
							{
								Close();

								if (Global.Config.CloseProgramWhenInfoWindowClosed)
								{
									Global.Hub.CloseProgram.Publish(new CloseProgramRequest());
								}
							});
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Hides Window.Show, so a call through a Window reference skips this. Setting State leads
		/// to the slide-in through HandlePropertyChanged.
		/// </summary>
		public new void Show()
		{
			ViewModel.State = InfoWindowViewModel.DisplayState.Visible;
		}
	}
}
