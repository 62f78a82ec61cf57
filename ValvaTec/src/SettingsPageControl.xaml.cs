namespace ValvaTec
{
	using System.Windows.Controls;

	// <summary>
	//   Interaction logic for SettingsPageControl.xaml
	// </summary>

	public partial class SettingsPageControl : UserControl
	{
		/// <summary>
		/// Loads its XAML and holds no other logic.
		/// </summary>
		public SettingsPageControl()
		{
			InitializeComponent();
		}
	}
}
