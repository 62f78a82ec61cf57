namespace ValvaTec
{
	using System.Windows.Controls;

	// <summary>
	//   Interaction logic for SimilarProductPageControl.xaml
	// </summary>

	public partial class SimilarProductPageControl : UserControl
	{
		/// <summary>
		/// Loads its XAML and holds no other logic.
		/// </summary>
		public SimilarProductPageControl()
		{
			InitializeComponent();
		}
	}
}
