using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ValvaTec
{
	/// <summary>
	/// Viewmodel der das Fenster mit dem Code-Anzeigen- <see cref="CodeWindow"/> und des Einstellungen-Fensters <see cref="SettingWindow"/> enthält.
	/// </summary>
	public class CodeWindowViewModel : ViewModelBase, INotifyPropertyChanged, IAppWindow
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

		/// <summary>
		/// Holds one of the two pages, which are built once, so a page keeps its state when the
		/// view switches back to it.
		/// </summary>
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

		public Type MainPage { get; set; } = typeof(CodePageViewModel);
		#endregion

		#region Konstruktur + Init

		private readonly CodePageViewModel _codePage;
		private readonly SettingsPageViewModel _settingsPage;

		/// <summary>
		/// Both pages are created at the start and get this window as parent, so either can switch
		/// pages or close the window.
		/// </summary>
		public CodeWindowViewModel()
		{
			_codePage = new CodePageViewModel(this);
			_settingsPage = new SettingsPageViewModel(this);
			CurrentPage = _codePage;
		}

		#endregion

		#region public Operationen

		/// <summary>
		/// Schliesst das Fenster.
		/// </summary>
		public void Close()
		{
			// Closing only sets State; the view bound to State does the actual closing.
			State = DisplayState.Closed;
		}

		/// <summary>
		/// Zeigt die angeforderte Seite an.
		/// </summary>
		public void Page(Type viewModel)
		{
			// Types other than the two known pages are ignored and leave the current page shown.
			if (viewModel == typeof(CodePageViewModel))
			{
				CurrentPage = _codePage;
			}

			if (viewModel == typeof(SettingsPageViewModel))
			{
				CurrentPage = _settingsPage;
			}
		}

		/// <summary>
		/// Mögliche Anzeigezustände.
		/// </summary>
		public enum DisplayState
		{
			NoState,
			Visible,
			Closed
		}

		#endregion
	}
}
