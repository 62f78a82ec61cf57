/*
 * Serves as the base for offer list pages. The constructor keeps the parent window, then either
 * loads design-time data or creates the back command, subscribes to offer changes and fills the
 * list. Each offer change reruns PopulateFromModel. Overrides called from the constructor run
 * before the subclass constructor body.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using ValvaTec.Common;

namespace ValvaTec
{
	public abstract class OfferListPageViewModelBase : OfferViewModelBase, INotifyPropertyChanged
	{
		protected readonly IAppWindow _parent;

		protected OfferListPageViewModelBase(IAppWindow parent)
		{
			_parent = parent;

			// Design mode skips the command and the subscription, so BackCommand stays null.
			if (this.IsInDesignMode)
			{
				InitDesignMode();
				return;
			}

			BackCommand = new RelayCommand(HandleBackCommand, x => CanBack);

			Global.Hub.OffersChanged.Subscribe(HandleOffersChanged);

			PopulateFromModel();
		}

		private string _backLinkText;
		public string BackLinkText { get { return _backLinkText; } set { if (value != _backLinkText) { _backLinkText = value; OnPropertyChanged("BackLinkText"); } } }

		private string _listTitle;
		public string ListTitle { get { return _listTitle; } set { if (value != _listTitle) { _listTitle = value; OnPropertyChanged("ListTitle"); } } }

		public bool CanBack { get { return true; } }

		public ICommand BackCommand { get; set; }

		private void HandleBackCommand(object obj)
		{
			Log.User(String.Format("{0}", GetListName()), "HandleBackCommand");

			// Goes to the parent's main page, and does nothing when the parent is null.
			_parent?.Page(_parent?.MainPage);
		}

		private void HandleOffersChanged(OffersChangedNotification m)
		{
			PopulateFromModel();
		}

		protected abstract void InitDesignMode();

		protected abstract void PopulateFromModel();

		protected abstract String GetListName();
	}

}
