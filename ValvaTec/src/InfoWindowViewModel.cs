using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ValvaTec
{
	/// <summary>
	/// Viewmodel des Fensters mit der Info-Seite und der Einstellungen-Seite.
	/// </summary>
	public class InfoWindowViewModel : ViewModelBase, INotifyPropertyChanged, IAppWindow
	{
		#region Properties

		/// <summary>
		/// Bestimmt welches Fenster angezeigt werden soll.
		/// </summary>
		public DisplayState State
		{
			get { return _state; }
			set
			{
				if (value != _state)
				{
					_state = value;
					OnPropertyChanged("State");
				}
			}
		}
		private DisplayState _state;

		public ViewModelBase CurrentPage
		{
			get { return _currentPage; }
			set
			{
				if (value != _currentPage)
				{
					_currentPage = value;
					OnPropertyChanged("CurrentPage");
				}
			}
		}
		private ViewModelBase _currentPage;

		public Type MainPage { get; set; } = typeof(InfoPageViewModel);
		#endregion

		#region Konstruktur + Init

		private readonly InfoPageViewModel _infoPage;
		private readonly SettingsPageViewModel _settingsPage;

		/// <summary>
		/// Both pages are built once with this window as parent; the info page is shown first.
		/// </summary>
		public InfoWindowViewModel()
		{
			_infoPage = new InfoPageViewModel(this);
			_settingsPage = new SettingsPageViewModel(this);
			CurrentPage = _infoPage;
		}

		#endregion

		#region public Operationen

		/// <summary>
		/// Schliesst das Fenster.
		/// </summary>
		public void Close()
		{
			// Only State changes here; the bound view reacts to Closed.
			State = DisplayState.Closed;
		}

		/// <summary>
		/// Zeigt die angeforderte Seite an.
		/// </summary>
		public void Page(Type viewModel)
		{
			// Any other type leaves the current page unchanged.
			if (viewModel == typeof(InfoPageViewModel))
			{
				CurrentPage = _infoPage;
			}

			if (viewModel == typeof(SettingsPageViewModel))
			{
				CurrentPage = _settingsPage;
			}
		}
		#endregion

		/// <summary>
		/// Mögliche Anzeigezustände.
		/// </summary>
		public enum DisplayState
		{
			NoState,
			Visible,
			Closed
		}
	}

}
