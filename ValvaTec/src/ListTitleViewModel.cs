/*
 * Holds the back-link text and list title; only in design mode does the constructor fill in sample
 * values.
 */
using System.Runtime.CompilerServices;

namespace ValvaTec
{
	class ListTitleViewModel : ViewModelBase
	{
		public string BackLinkText { get; set; }
		public string ListTitle { get; set; }

		public ListTitleViewModel()
		{
			if (IsInDesignMode)
			{
				BackLinkText = "Jetzt zurück zur Übersicht";
				ListTitle = "3 andere Angebote";
			}
		}
	}
}
