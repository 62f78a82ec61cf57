/*
 * A coupon view that exposes bindable text fields together with separate visibility flags. The
 * code-behind only loads its XAML and declares dependency properties. Every string property
 * defaults to empty and every flag defaults to false.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValvaTec
{
    /// <summary>
    /// Interaction logic for CouponControl.xaml
    /// </summary>
    public partial class CouponControl : UserControl
    {
        /// <summary>
        /// Text for the advantage. Its flag, IsAdvantageTextVisible, is separate, and setting this
        /// text does not change it.
        /// </summary>
        public static readonly DependencyProperty AdvantageTextProperty =
            DependencyProperty.Register("AdvantageText", typeof(string), typeof(CouponControl), new PropertyMetadata(""));

        public string AdvantageText
        {
            get { return (string)GetValue(AdvantageTextProperty); }
            set { SetValue(AdvantageTextProperty, value); }
        }

        /// <summary>
        /// Independent of AdvantageText and false by default.
        /// </summary>
        public static readonly DependencyProperty IsAdvantageTextVisibleProperty =
           DependencyProperty.Register("IsAdvantageTextVisible", typeof(bool), typeof(CouponControl), new PropertyMetadata(false));

        public bool IsAdvantageTextVisible
        {
            get { return (bool)GetValue(IsAdvantageTextVisibleProperty); }
            set { SetValue(IsAdvantageTextVisibleProperty, value); }
        }

        /// <summary>
        /// Held as a plain string rather than an image type.
        /// </summary>
        public static readonly DependencyProperty AdvantageImageProperty =
            DependencyProperty.Register("AdvantageImage", typeof(string), typeof(CouponControl), new PropertyMetadata(""));

        public string AdvantageImage
        {
            get { return (string)GetValue(AdvantageImageProperty); }
            set { SetValue(AdvantageImageProperty, value); }
        }

        /// <summary>
        /// Flag for AdvantageImage, kept apart from the image string itself.
        /// </summary>
        public static readonly DependencyProperty IsAdvantageImageVisibleProperty =
           DependencyProperty.Register("IsAdvantageImageVisible", typeof(bool), typeof(CouponControl), new PropertyMetadata(false));

        public bool IsAdvantageImageVisible
        {
            get { return (bool)GetValue(IsAdvantageImageVisibleProperty); }
            set { SetValue(IsAdvantageImageVisibleProperty, value); }
        }

        /// <summary>
        /// This field has no visibility flag among these properties.
        /// </summary>
        public static readonly DependencyProperty AdvantageCommentProperty =
            DependencyProperty.Register("AdvantageComment", typeof(string), typeof(CouponControl), new PropertyMetadata(""));

        public string AdvantageComment
        {
            get { return (string)GetValue(AdvantageCommentProperty); }
            set { SetValue(AdvantageCommentProperty, value); }
        }

        /// <summary>
        /// Paired with IsTitleVisible, which stays false even when a title is set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(CouponControl), new PropertyMetadata(""));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty IsTitleVisibleProperty =
           DependencyProperty.Register("IsTitleVisible", typeof(bool), typeof(CouponControl), new PropertyMetadata(false));

        public bool IsTitleVisible
        {
            get { return (bool)GetValue(IsTitleVisibleProperty); }
            set { SetValue(IsTitleVisibleProperty, value); }
        }

        /// <summary>
        /// Like AdvantageComment, Description has no visibility flag here.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(CouponControl), new PropertyMetadata(""));

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Conditions text; its flag, IsConditionsVisible, is set separately.
        /// </summary>
        public static readonly DependencyProperty ConditionsProperty =
            DependencyProperty.Register("Conditions", typeof(string), typeof(CouponControl), new PropertyMetadata(""));

        public string Conditions
        {
            get { return (string)GetValue(ConditionsProperty); }
            set { SetValue(ConditionsProperty, value); }
        }

        public static readonly DependencyProperty IsConditionsVisibleProperty =
           DependencyProperty.Register("IsConditionsVisible", typeof(bool), typeof(CouponControl), new PropertyMetadata(false));

        public bool IsConditionsVisible
        {
            get { return (bool)GetValue(IsConditionsVisibleProperty); }
            set { SetValue(IsConditionsVisibleProperty, value); }
        }

        /// <summary>
        /// The only flag here with no matching text property.
        /// </summary>
        public static readonly DependencyProperty IsCodeIndicatorVisibleProperty =
            DependencyProperty.Register("IsCodeIndicatorVisible", typeof(bool), typeof(CouponControl), new PropertyMetadata(false));

        public bool IsCodeIndicatorVisible
        {
            get { return (bool)GetValue(IsCodeIndicatorVisibleProperty); }
            set { SetValue(IsCodeIndicatorVisibleProperty, value); }
        }

        /// <summary>
        /// Only loads the XAML; all values come afterward from setters or bindings.
        /// </summary>
        public CouponControl()
        {
            InitializeComponent();
        }
        
    }
}
