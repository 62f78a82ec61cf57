/*
 * Calls a given action when a mouse click lands outside a WPF element's on-screen rectangle,
 * watching global mouse activity through a UserActivityHook. The constructor subscribes to the
 * hook's OnMouseActivity event. Each event that carries clicks is tested against the element's
 * bounds, and an outside click unsubscribes before running the action, so later clicks no longer
 * reach this instance. Dispose also unsubscribes, and Hook and UnHook guard a flag under a lock so
 * the handler is added or removed only once.
 */
using System;
using System.Windows;
using gma;

namespace ValvaTec
{
    public class WhenClickOutsideWindow : IDisposable
    {
        public WhenClickOutsideWindow(FrameworkElement elem, Action clicked)
        {
            _elem = elem;
            _clicked = clicked;
            Hook();
        }

        private void HandleMouseActivity(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Events with zero clicks, such as plain moves, are ignored.
            if (e.Clicks> 0)
            {
                var presentationSource=PresentationSource.FromVisual(_elem);
                // When the element is not currently in a presentation source, no test is made and
                // the click is not reported.
                if (presentationSource?.CompositionTarget != null)
                {
                    var topLeft = _elem.PointToScreen(new Point(0,0));
                    // The hook's click is in screen pixels like PointToScreen, so it is mapped the same way.
                    var click = presentationSource.CompositionTarget.TransformFromDevice.Transform(new Point(e.X, e.Y));
                    // Both corners and the click are converted from device pixels to
                    // device-independent units so they can be compared in the same space.
                    var start = presentationSource.CompositionTarget.TransformFromDevice.Transform(topLeft);
                    var bottomRight = _elem.PointToScreen(new Point(_elem.ActualWidth, _elem.ActualHeight));
                    var end = presentationSource.CompositionTarget.TransformFromDevice.Transform(bottomRight);

                    // The bounds are inclusive, so a click exactly on the edge counts as inside.
                    if (!(click.X >= start.X && click.X <= end.X && click.Y >= start.Y && click.Y <= end.Y))
                    {
                        HandleOutsideClick();
                    }
                }
            }
        }

        private void HandleOutsideClick()
        {
            // Unhooking first stops any further events from reaching this instance before the
            // action runs.
            UnHook();
            _clicked();
        }

        private void Hook()
        {
            // The flag check and the event subscription happen together under the lock, so
            // repeated calls add the handler only once.
            lock (this)
            {
                if (!_isHooked)
                {
                    _actHook.OnMouseActivity += HandleMouseActivity;
                    _isHooked = true;
                }
            }
        }

        private void UnHook()
        {
            lock (this)
            {
                if (_isHooked)
                {
                    _actHook.OnMouseActivity -= HandleMouseActivity;
                    _isHooked = false;
                }
            }
        }

        public void Dispose()
        {
            UnHook();
        }

        private bool _isHooked;

        private readonly Action _clicked;
        private readonly UserActivityHook _actHook=new UserActivityHook();
        private readonly FrameworkElement _elem;
    }
}
