/*
 * Builds the window title by appending a log suffix to a resource string.
 */
using System;
using System.ComponentModel;
using ValvaTec.Common;

namespace ValvaTec
{
	public class MainWindowViewModel : ViewModelBase, INotifyPropertyChanged
	{
		public String WindowTitle { get { return Properties.Resources.OfferWindow_Title + " - Log"; } }
	}
}
