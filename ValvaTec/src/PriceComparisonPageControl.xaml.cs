/*
 * A price comparison page control whose code-behind only loads its markup.
 */
namespace ValvaTec
{
	using System.Windows;
	using System.Windows.Controls;

	using global::Common.Logging;

	/// <summary>
	/// Interaction logic for PriceComparisonPageControl.xaml
	/// </summary>
	public partial class PriceComparisonPageControl : UserControl
	{
		public PriceComparisonPageControl()
		{
			InitializeComponent();
		}
	}
}
