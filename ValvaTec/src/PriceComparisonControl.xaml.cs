/*
 * A user control that shows one price comparison entry and exposes the entry's display values as
 * dependency properties for markup to bind. The code-behind only loads the markup and declares
 * these properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ValvaTec
{
	/// <summary>
	/// Interaction logic for PriceComparisonControl.xaml
	/// </summary>
	public partial class PriceComparisonControl : UserControl
	{
		public PriceComparisonControl()
		{
			InitializeComponent();
		}

		#region Dependency Properties

		/// <summary>
		/// Each CLR wrapper only forwards to GetValue and SetValue. WPF bindings and XAML set the
		/// dependency property directly, so logic added to a setter would not run for them.
		/// </summary>
		public bool IsSavingVisible
		{
			get { return (bool) GetValue(IsSavingVisibleProperty); }
			set { SetValue(IsSavingVisibleProperty, value); }
		}

		public string Saving
		{
			get { return (string)GetValue(SavingProperty); }
			set { SetValue(SavingProperty, value); }
		}

		public string SavingComment
		{
			get { return (string)GetValue(SavingCommentProperty); }
			set { SetValue(SavingCommentProperty, value); }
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
		/// Registered names must match the wrapper names exactly, since WPF resolves bindings and
		/// XAML attributes by the registered name.
		/// </summary>
		public static readonly DependencyProperty IsSavingVisibleProperty =
			DependencyProperty.Register("IsSavingVisible", typeof(bool), typeof(PriceComparisonControl), new PropertyMetadata(false));

		/// <summary>
		/// String properties default to an empty string instead of null, so reading Saving or the
		/// others before any value is set gives "".
		/// </summary>
		public static readonly DependencyProperty SavingProperty =
			DependencyProperty.Register("Saving", typeof(string), typeof(PriceComparisonControl), new PropertyMetadata(""));

		public static readonly DependencyProperty SavingCommentProperty =
			DependencyProperty.Register("SavingComment", typeof(string), typeof(PriceComparisonControl), new PropertyMetadata(""));

		public static readonly DependencyProperty ImageProperty =
			 DependencyProperty.Register("Image", typeof(string), typeof(PriceComparisonControl), new PropertyMetadata(""));

		public static readonly DependencyProperty PriceProperty =
			DependencyProperty.Register("Price", typeof(string), typeof(PriceComparisonControl), new PropertyMetadata(""));

		public static readonly DependencyProperty AvailabilityStatusIconProperty =
			DependencyProperty.Register("AvailabilityStatusIcon", typeof(string), typeof(PriceComparisonControl), new PropertyMetadata(""));

		/// <summary>
		/// Like IsSavingVisible, this flag reads false until a binding or setter supplies a value.
		/// </summary>
		public static readonly DependencyProperty IsAvailabilityStatusIconVisibleProperty =
			DependencyProperty.Register("IsAvailabilityStatusIconVisible", typeof(bool), typeof(PriceComparisonControl), new PropertyMetadata(false));

		public static readonly DependencyProperty ShippingProperty =
			DependencyProperty.Register("Shipping", typeof(string), typeof(PriceComparisonControl), new PropertyMetadata(""));

		/// <summary>
		/// The owner type PriceComparisonControl scopes these registrations, so the same names can
		/// be registered separately on other controls, as SimilarProductControl does.
		/// </summary>
		public static readonly DependencyProperty ShopLogoProperty =
			DependencyProperty.Register("ShopLogo", typeof(string), typeof(PriceComparisonControl), new PropertyMetadata(""));

		#endregion
	}
}
