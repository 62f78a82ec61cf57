/*
 * Backs the info page. It shows a paused warning whose heading and text depend on which pause mode
 * the config holds, and it offers feedback, settings, search, help and close commands. Outside
 * design mode the constructor builds the commands, subscribes to config changes on the global hub
 * and fills the warning once. Later changes to any pause setting refill the warning through the
 * same method. Settings and close go to the parent window, feedback and help are published on the
 * hub, and search opens a URL built from the query and then closes the window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using System.Windows.Input;

namespace ValvaTec
{
	public class InfoPageViewModel : ViewModelBase, INotifyPropertyChanged
	{
		#region Properties

		public string Query { get; set; }

		public bool HasPausedWarning
		{
			get { return _hasPausedWarning; }
			set
			{
				if (value != _hasPausedWarning)
				{
					_hasPausedWarning = value;
					OnPropertyChanged("HasPausedWarning");
				}
			}
		}
		private bool _hasPausedWarning;

		public string PausedWarningHeading
		{
			get { return _pausedWarningHeading; }
			set
			{
				if (value != _pausedWarningHeading)
				{
					_pausedWarningHeading = value;
					OnPropertyChanged("PausedWarningHeading");
				}
			}
		}
		private string _pausedWarningHeading;

		public string PausedWarningText
		{
			get { return _pausedWarningText; }
			set
			{
				if (value != _pausedWarningText)
				{
					_pausedWarningText = value;
					OnPropertyChanged("PausedWarningText");
				}
			}
		}
		private string _pausedWarningText;

		public bool HasFeedback
		{
			get { return !string.IsNullOrEmpty(Properties.Resources.Program_FeedbackUrl); }
		}

		public bool CanFeedback
		{
			get { return true; }
		}

		public bool HasSettings
		{
			get { return true; }
		}

		public bool CanSettings
		{
			get { return true; }
		}

		public bool HasSearch
		{
			get { return !string.IsNullOrEmpty(Properties.Resources.InfoWindow_SearchUrl); }
		}

		/// <summary>
		/// Whitespace-only queries count as empty, so the search command is disabled for them.
		/// </summary>
		public bool CanSearch
		{
			get { return !string.IsNullOrWhiteSpace(Query); }
		}

		public bool HasHelp
		{
			get { return !string.IsNullOrEmpty(Properties.Resources.Program_HelpUrl); }
		}

		public bool CanHelp
		{
			get { return true; }
		}

		public bool HasClose
		{
			get { return true; }
		}

		public bool CanClose
		{
			get { return true; }
		}

		public ICommand FeedbackCommand { get; set; }

		public ICommand SettingsCommand { get; set; }

		public ICommand SearchCommand { get; set; }

		public ICommand HelpCommand { get; set; }

		public ICommand CloseCommand { get; set; }

		/// <summary>
		/// Both read the config once at construction and start out as opposites.
		/// </summary>
		public bool HasTextTitle { get; set; } = !Global.Config.HasImageTitle;

		public bool HasImageTitle { get; set; } = Global.Config.HasImageTitle;

		#endregion

		private IAppWindow _parent;

		public InfoPageViewModel(IAppWindow parent)
		{
			_parent = parent;

			// In design mode no commands are built and no hub subscription is made; the one-day
			// texts serve as sample content.
			if (IsInDesignMode)
			{
				HasPausedWarning = true;
				PausedWarningHeading = Properties.Resources.InfoWindow_PausedOneDayWarningHeading;
				PausedWarningText = Properties.Resources.InfoWindow_PausedOneDayWarningText;
			}
			else
			{
				FeedbackCommand = new RelayCommand(HandleFeedbackCommand, x => CanFeedback);
				SettingsCommand = new RelayCommand(HandleSettingsCommand, x => CanSettings);
				SearchCommand = new RelayCommand(HandleSearchCommand, x => CanSearch);
				HelpCommand = new RelayCommand(HandleHelpCommand, x => CanHelp);
				CloseCommand = new RelayCommand(HandleCloseCommand, x => CanClose);

				Global.Hub.ConfigChanged.Subscribe(HandleConfigChanged);

				PopulateFromModel();
			}
		}

		private void HandleFeedbackCommand(object obj)
		{
			Log.User("Info", "HandleFeedbackCommand");
			Global.Hub.ShowProgramFeedback.Publish(new ShowProgramFeedbackRequest());
		}

		private void HandleSettingsCommand(object obj)
		{
			Log.User("Info", "HandleSettingsCommand");
			_parent?.Page(typeof(SettingsPageViewModel));
		}

		private void HandleSearchCommand(object obj)
		{
			Log.User($"Info [{Query}]", "HandleSearchCommand");
			if (!string.IsNullOrEmpty(Query))
			{
				// The <search> placeholder in the resource URL receives the URL-encoded query; for
				// example, the query "rote Schuhe" becomes rote+Schuhe. An empty resource gives an
				// empty url, so nothing opens.
				var url = Properties.Resources.InfoWindow_SearchUrl.Replace("<search>", HttpUtility.UrlEncode(Query));
				if (!string.IsNullOrEmpty(url))
				{
					Process.Start(url);
					// Goes through the command rather than calling the parent directly, so closing
					// after a search takes the same logged path.
					CloseCommand.Execute(null);
				}
			}
		}

		private void HandleHelpCommand(object obj)
		{
			Log.User("Info", "HandleHelpCommand");
			Global.Hub.ShowProgramHelp.Publish(new ShowProgramHelpRequest());
		}

		private void HandleCloseCommand(object obj)
		{
			Log.User("Info", "HandleCloseCommand");
			_parent?.Close();
		}

		private void PopulateFromModel()
		{
			// The flag follows Paused even when no mode matches. In that case, and whenever the
			// page is not paused, heading and text keep their previous values.
			HasPausedWarning = Global.Config.Paused;
			if (Global.Config.Paused)
			{
				// Half-day is checked first, then one-day, then permanent, so if several flags are
				// set the earliest one wins.
				if (Global.Config.PausedHalfDay)
				{
					PausedWarningHeading = Properties.Resources.InfoWindow_PausedHalfDayWarningHeading;
					PausedWarningText = Properties.Resources.InfoWindow_PausedHalfDayWarningText;
				}
				else if (Global.Config.PausedOneDay)
				{
					PausedWarningHeading = Properties.Resources.InfoWindow_PausedOneDayWarningHeading;
					PausedWarningText = Properties.Resources.InfoWindow_PausedOneDayWarningText;
				}
				else if (Global.Config.PausedPermanently)
				{
					PausedWarningHeading = Properties.Resources.InfoWindow_PausedPermanentlyWarningHeading;
					PausedWarningText = Properties.Resources.InfoWindow_PausedPermanentlyWarningText;
				}
			}
		}

		private void HandleConfigChanged(ConfigChangedNotification m)
		{
			// Only the four pause settings trigger a refresh; any other property name is ignored.
			switch (m.PropertyName)
			{
				case "Paused":
				case "PausedPermanently":
				case "PausedHalfDay":
				case "PausedOneDay":
					PopulateFromModel();
					break;
			}
		}
	}

}
