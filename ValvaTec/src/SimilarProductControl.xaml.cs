/*
 * A user control that shows one similar product entry and holds its display values as dependency
 * properties for markup to bind. The code-behind only loads the markup and declares them.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValvaTec
{
	public partial class SimilarProductControl : UserControl
	{
		public SimilarProductControl()
		{
			InitializeComponent();
		}

		#region Dependency Properties

		/// <summary>
		/// ProductName is the one value here with no counterpart in PriceComparisonControl, which
		/// has saving values instead.
		/// </summary>
		public string ProductName
		{
			get { return (string)GetValue(ProductNameProperty); }
			set { SetValue(ProductNameProperty, value); }
		}

		public string Image
		{
			get { return (string)GetValue(ImageProperty); }
			set { SetValue(ImageProperty, value); }
		}

		public string Price
		{
			get { return (string)GetValue(PriceProperty); }
			set { SetValue(PriceProperty, value); }
		}

		public string AvailabilityStatusIcon
		{
			get { return (string)GetValue(AvailabilityStatusIconProperty); }
			set { SetValue(AvailabilityStatusIconProperty, value); }
		}

		/// <summary>
		/// Read through this wrapper, the flag is false until it is set, because its metadata
		/// default is false.
		/// </summary>
		public bool IsAvailabilityStatusIconVisible
		{
			get { return (bool)GetValue(IsAvailabilityStatusIconVisibleProperty); }
			set { SetValue(IsAvailabilityStatusIconVisibleProperty, value); }
		}

		public string Shipping
		{
			get { return (string)GetValue(ShippingProperty); }
			set { SetValue(ShippingProperty, value); }
		}

		public string ShopLogo
		{
			get { return (string)GetValue(ShopLogoProperty); }
			set { SetValue(ShopLogoProperty, value); }
		}

		/// <summary>
		/// The registered name, type and owner must agree with the wrapper above. A mismatched name
		/// would leave bindings to the wrapper's name unresolved.
		/// </summary>
		public static readonly DependencyProperty ProductNameProperty =
			DependencyProperty.Register("ProductName", typeof(string), typeof(SimilarProductControl), new PropertyMetadata(""));

		/// <summary>
		/// Image, Price and the other shared names are registered with SimilarProductControl as
		/// owner, separate from the same-named properties on PriceComparisonControl.
		/// </summary>
		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.Register("Image", typeof(string), typeof(SimilarProductControl), new PropertyMetadata(""));

		public static readonly DependencyProperty PriceProperty =
			DependencyProperty.Register("Price", typeof(string), typeof(SimilarProductControl), new PropertyMetadata(""));

		public static readonly DependencyProperty AvailabilityStatusIconProperty =
			DependencyProperty.Register("AvailabilityStatusIcon", typeof(string), typeof(SimilarProductControl), new PropertyMetadata(""));

		public static readonly DependencyProperty IsAvailabilityStatusIconVisibleProperty =
			DependencyProperty.Register("IsAvailabilityStatusIconVisible", typeof(bool), typeof(SimilarProductControl), new PropertyMetadata(false));

		public static readonly DependencyProperty ShippingProperty =
			DependencyProperty.Register("Shipping", typeof(string), typeof(SimilarProductControl), new PropertyMetadata(""));

		/// <summary>
		/// As with the other string properties here, ShopLogo defaults to an empty string, not
		/// null.
		/// </summary>
		public static readonly DependencyProperty ShopLogoProperty =
			DependencyProperty.Register("ShopLogo", typeof(string), typeof(SimilarProductControl), new PropertyMetadata(""));

		#endregion
	}
}
