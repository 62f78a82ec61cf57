/*
 * An overlay that BalloonTutorial shows or hides for each balloon according to ShadowFilter. It
 * starts collapsed both in the designer and at run time, so it appears only after Show is called.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ValvaTec
{
    public partial class BalloonTutorialShadow : UserControl
    {
        /// <summary>
        /// Searched by substring for the current balloon's name; the default is empty.
        /// </summary>
        public static readonly DependencyProperty ShadowFilterProperty =
            DependencyProperty.Register("ShadowFilter", typeof(string), typeof(BalloonTutorialShadow), new PropertyMetadata(""));

        public string ShadowFilter
        {
            get { return (string)GetValue(ShadowFilterProperty); }
            set { SetValue(ShadowFilterProperty, value); }
        }

        public BalloonTutorialShadow()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                // For now, control should be collapsed all the time
                this.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Called by BalloonTutorial.AdjustShadows; Hide is also called by HideAllShadows when the
        /// tour stops.
        /// </summary>
        public void Show()
        {
            this.Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
