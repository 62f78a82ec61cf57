using System.Windows;
using System.Windows.Controls;

namespace ValvaTec
{
	// Displays title for a list/page.
	// Also contains back button to get back to main page.

	public partial class ListTitleControl : UserControl
	{
		// List title text visible in a button. Looks like a header element.
		public string ListTitle
		{
			get { return (string)GetValue(ListTitleProperty); }
			set { SetValue(ListTitleProperty, value); }
		}

		/// <summary>
		/// Defaults to an empty string rather than null when nothing is bound.
		/// </summary>
		public static readonly DependencyProperty ListTitleProperty =
			DependencyProperty.Register("ListTitle", typeof(string), typeof(ListTitleControl), new PropertyMetadata(""));

		// Back link text visible in a hyperlink at right side.
		// Every list start showing MainPageControl and this link returns that back.
		public string BackLinkText
		{
			get { return (string)GetValue(BackLinkTextProperty); }
			set { SetValue(BackLinkTextProperty, value); }
		}

		/// <summary>
		/// Defaults to an empty string, like ListTitle.
		/// </summary>
		public static readonly DependencyProperty BackLinkTextProperty =
			DependencyProperty.Register("BackLinkText", typeof(string), typeof(ListTitleControl), new PropertyMetadata(""));

		public ListTitleControl()
		{
			InitializeComponent();
		}
	}
}
