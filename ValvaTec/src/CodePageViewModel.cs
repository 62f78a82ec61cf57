/*
 * Backs the page that shows one coupon code. At construction it copies title, text and code from
 * the model's current coupon; when that coupon has a code URL, it shows a placeholder and fills in
 * the code once the coupon code client calls back. The copy command puts the code on the clipboard
 * and switches the button text to the copied label. If an auto-close delay is configured, copying
 * also starts the timer that closes the parent window, and closing by command cancels that timer.
 * Settings and close are routed to the parent window, while feedback is published on the global
 * hub.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ValvaTec.Common;

namespace ValvaTec
{
	public class CodePageViewModel : ViewModelBase, INotifyPropertyChanged
	{
		#region Properties

		public string SubTitle
		{
			get { return _subTitle; }
			set
			{
				_subTitle = value;
				// IsSubTitleVisible has no notification of its own, so the setter raises its
				// change here; a null or empty subtitle hides it.
				IsSubTitleVisible = !string.IsNullOrEmpty(value);
				OnPropertyChanged("SubTitle");
				OnPropertyChanged("IsSubTitleVisible");
			}
		}
		private string _subTitle;

		public bool IsSubTitleVisible { get; set; }

		public string MainText
		{
			get { return _mainText; }
			set
			{
				_mainText = value;
				OnPropertyChanged("MainText");
			}
		}
		private string _mainText;

		public string Code
		{
			get { return _code; }
			set
			{
				_code = value;
				OnPropertyChanged("Code");
			}
		}
		private string _code;

		/// <summary>
		/// Write-only: true picks the copied label and false the copy label. Only CopyText is
		/// announced, because it is a plain auto-property.
		/// </summary>
		public bool IsCopied
		{
			set
			{
				if (value)
				{
					CopyText = Properties.Resources.CodeWindow_Copied;
				}
				else
				{
					CopyText = Properties.Resources.CodeWindow_Copy;
				}
				OnPropertyChanged("CopyText");
			}
		}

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

		public bool HasClose
		{
			get { return true; }
		}

		public bool CanClose
		{
			get { return true; }
		}

		public bool CanCopy { get; set; }

		public string CopyText { get; set; } = Properties.Resources.CodeWindow_Copy;

		public ICommand FeedbackCommand { get; set; }

		public ICommand SettingsCommand { get; set; }

		public ICommand CloseCommand { get; set; }

		public RelayCommand CopyCommand { get; set; }

		public bool HasTextTitle { get; set; } = !Global.Config.HasImageTitle;

		public bool HasImageTitle { get; set; } = Global.Config.HasImageTitle;

		#endregion

		private readonly EasyDispatcherTimeout _postCopyCloseTimer;

		private readonly IAppWindow _parent;

		public CodePageViewModel(IAppWindow parent)
		{
			_parent = parent;

			if (IsInDesignMode)
			{
				SubTitle = "Gutscheincode für otto.de";
				MainText = "15€ Rabatt für Neukunden";
				Code = "82583";
				CanCopy = true;
			}
			else
			{
				// With a delay of zero or less no timer is created, so copying leaves the window
				// open; the null-conditional calls on the timer rely on that.
				if (Global.Config.CodeWindowAutoCloseSec > 0)
				{
					_postCopyCloseTimer = new EasyDispatcherTimeout(Global.Config.CodeWindowAutoCloseSec, PostCopyClose) { Name = "PostCopyClose" };
				}

				FeedbackCommand = new RelayCommand(HandleFeedbackCommand, x => CanFeedback);
				SettingsCommand = new RelayCommand(HandleSettingsCommand, x => CanSettings);
				CloseCommand = new RelayCommand(HandleCloseCommand, x => CanClose);
				CopyCommand = new RelayCommand(HandleCopyCommand, x => CanCopy);

				// Must follow the command setup, since the code callback calls OnCanExecuteChanged
				// on CopyCommand.
				PopulateFromModel();
			}
		}

		private void HandleFeedbackCommand(object obj)
		{
			Log.User("CodeWindow", "HandleFeedbackCommand");
			Global.Hub.ShowProgramFeedback.Publish(new ShowProgramFeedbackRequest());
		}

		private void HandleSettingsCommand(object obj)
		{
			Log.User("CodeWindow", "HandleSettingsCommand");
			_parent?.Page(typeof(SettingsPageViewModel));
		}

		private void HandleCloseCommand(object obj)
		{
			Log.User("CodeWindow", "HandleCloseCommand");
			_postCopyCloseTimer?.Cancel();
			_parent?.Close();
		}

		private void HandleCopyCommand(object obj)
		{
			Log.User("CodeWindow", "HandleCopyCommand");
			try
			{
				// If the data-object call throws, SetText is tried as a second route to the
				// clipboard.
				Clipboard.SetDataObject(Code);
			}
			catch (Exception)
			{
				Clipboard.SetText(Code);
			}
			IsCopied = true;
			_postCopyCloseTimer?.Start();
		}

		private void PostCopyClose()
		{
			_parent?.Close();
		}

		private void PopulateFromModel()
		{
			var cc = Global.Model.CurrentCouponCode;
			if (cc == null)
			{
				return;
			}
			SubTitle = cc.Title;
			MainText = cc.Text;
			Code = cc.Code;
			CanCopy = !string.IsNullOrEmpty(cc.Code);

			if (cc.CodeUrl != null)
			{
				// Copying stays disabled while the placeholder shows. The callback sets the real
				// code and re-queries the copy command, because CanCopy raises no change itself.
				Code = "-------";
				CanCopy = false;
				var client = new CouponCodeClient(Global.Config.CouponCodeClientConfig);
				client.RequestCouponCode(cc.CodeUrl, code =>
				{
					Code = code;
					CanCopy = true;
					CopyCommand.OnCanExecuteChanged();
				});
			}
		}
	}
}
