/*
 * Shows a coupon tooltip popup near the mouse after a short delay. Each mouse move finds the popup
 * inside the hovered element, stores it, starts the delay timer if the popup is closed and keeps
 * it placed up and to the left of the cursor. Leaving the element cancels the pending show and
 * closes the popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ValvaTec
{
    public partial class CouponPageControl
    {
        /// <summary>
        /// Calls ShowCouponTooltip when it fires; the popup opened is whichever one the last mouse
        /// move stored.
        /// </summary>
        private readonly EasyDispatcherTimeout _showTimer;
        private Popup _couponTooltip;

        public CouponPageControl()
        {
            InitializeComponent();
            _showTimer = new EasyDispatcherTimeout(1, ShowCouponTooltip) {Name = "CouponTooltip"};
        }

        private void ShowCouponTooltip()
        {
            _couponTooltip.IsOpen = true;
        }

        private void CouponTooltip_MouseMove(object sender, MouseEventArgs e)
        {
            var parent = sender as FrameworkElement;
            if (parent != null)
            {
                //locate the Popup object
                Popup popup = ChildFinder.ChildByType<Popup>(parent);
                if (popup != null)
                {
                    _couponTooltip = popup;

                    // Prevent the tooltip from immediately popping up when the mouse moves lightly
                    if (!popup.IsOpen)
                    {
                        _showTimer?.Start();
                    }

                    //set it's position relative to the cursor                  
                    var child = popup.Child as FrameworkElement;
                    if (child != null)
                    {
                        double controlWidth = child.ActualWidth;
                        double controlHeight = child.ActualHeight;
                        Point p = e.GetPosition(parent);

                        // Puts the popup's right edge 20 units left of the cursor and its bottom
                        // at the cursor. For example, a cursor at (300, 200) with a 150 by 80
                        // child gives offsets of 130 and 120.
                        popup.HorizontalOffset = p.X - 20.0 - controlWidth;
                        popup.VerticalOffset = p.Y - controlHeight;
                    }
                }
            }
        }

        private void CouponTooltip_MouseLeave(object sender, MouseEventArgs e)
        {
            // Cancelling first keeps a pending timer from reopening the popup after the mouse has
            // left.
            _showTimer?.Cancel();
            var parent = sender as FrameworkElement;
            if (parent != null)
            {
                //locate the Popup object
                Popup popup = ChildFinder.ChildByType<Popup>(parent);
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            }
        }
    }
}
