/*
 * Draws a half-transparent piece of content over a control on the adorner layer, offset from the
 * control's top-left corner. The constructor builds the single ContentPresenter child. WPF layout
 * then reaches that child through VisualChildrenCount and GetVisualChild, and measures and
 * arranges it to the control's rendered size. The adorner's visibility follows the control's
 * IsVisible through a binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Data;

namespace ValvaTec
{
    internal class WatermarkAdorner : Adorner
    {
        #region Property

        #region Child

        private readonly ContentPresenter _contentPresenter;

        /// <summary>
        /// There is exactly one visual child, the presenter, so GetVisualChild returns it whatever
        /// index it is given.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        #endregion

        #region Control

        private Control Control
        {
            // This casts the adorned element, so that element must be a Control or every use of
            // this property throws InvalidCastException.
            get { return (Control)AdornedElement; }
        }

        #endregion

        #endregion

        #region Constructor
        public WatermarkAdorner(UIElement adornedElement, object watermark)
            : base(adornedElement)
        {
            // Mouse clicks pass through the watermark to the control beneath it.
            IsHitTestVisible = false;

            _contentPresenter = new ContentPresenter();
            _contentPresenter.Content = watermark;
            _contentPresenter.Opacity = 0.5;
            // The offset is the control's margin plus its padding on each axis; for example, a
            // left margin of 2 and a left padding of 4 put the content 6 units in.
            _contentPresenter.Margin = new Thickness(
                Control.Margin.Left + Control.Padding.Left,
                Control.Margin.Top + Control.Padding.Top, 0, 0);

            // Item lists other than ComboBox get the watermark centred in both directions, while
            // ComboBox keeps the top-left placement.
            if (Control is ItemsControl && !(Control is ComboBox))
            {
                _contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                _contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;
            }

            // Hide the control adorner when the adorned element is hidden
            var binding = new Binding("IsVisible")
            {
                Source = adornedElement,
                Converter = new BooleanToVisibilityConverter()
            };
            SetBinding(VisibilityProperty, binding);
        }

        #endregion

        #region Protected Methods

        protected override Visual GetVisualChild(int index)
        {
            return _contentPresenter;
        }

        /// <summary>
        /// The given constraint is ignored, and the size is taken from the control's current
        /// RenderSize so the watermark spans the control.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _contentPresenter.Measure(Control.RenderSize);
            return Control.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        #endregion
    }
}
