/*
 * Watches global mouse activity through a user activity hook and calls a registered callback when
 * a click lands outside one registered WPF element's on-screen rectangle. A single shared instance
 * holds the hook. Startup creates it, Shutdown unhooks and drops it, and WhenClickOutside sets the
 * element and callback that later clicks are tested against. Each outside click first deactivates
 * tracking and then invokes the callback, so a caller must register again to hear about further
 * clicks.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;

namespace ValvaTec
{
    /// <summary>
    /// Handles mouse clicks "outside" the coordinates of a certain FrameworkElement,
    /// like used by a Popup to close it it the user clicks "outside" the Popup.
    /// </summary>
    public class ScreenClickTracker
    {
        private gma.UserActivityHook _actHook;
        private bool _isHooked;
        private bool _isActive;
        private System.Action _clicked;
        private FrameworkElement _elem;
        private static ScreenClickTracker _instance;

        /// <summary>
        /// Reading Instance also creates and hooks an instance if none exists, so it can bring
        /// tracking back after Shutdown.
        /// </summary>
        public static ScreenClickTracker Instance { get { return _instance ?? (_instance = new ScreenClickTracker()); } }

        private ScreenClickTracker()
        {
            Hook();
        }

        private void Dispose()
        {
            UnHook();
        }

        /// <summary>
        /// Call this during program startup.
        /// </summary>
        public static void Startup()
        {
            // Repeated calls are ignored while an instance exists.
            if (_instance != null)
                return;
            _instance = new ScreenClickTracker();
        }

        /// <summary>
        /// Call this during program shutdown.
        /// </summary>
        public static void Shutdown()
        {
            if (_instance == null)
                return;
            _instance.Dispose();
            _instance = null;
        }

        // Link this class to UI.
        public static void WhenClickOutside(FrameworkElement elem, System.Action clicked)
        {
            // Without an instance, before Startup or after Shutdown, the registration is silently
            // dropped.
            if (_instance == null)
                return;
            lock (_instance)
            {
                if (elem == null || clicked == null)
                    return;
                // Only one element and callback are tracked at a time; a new call replaces the
                // previous pair.
                _instance._isActive = true;
                _instance._elem = elem;
                _instance._clicked = clicked;
            }
        }
        public static void WhenClickOutsideDone()
        {
            if (_instance == null)
                return;
            _instance._isActive = false;
        }

        private void Hook()
        {
            lock (this)
            {
                if (_isHooked)
                    return;
                if (_actHook == null)
                {
                    // If the hook cannot be created, the failure is only logged. The instance then
                    // stays unhooked, and because Hook runs only from the constructor, it never
                    // reports clicks.
                    try
                    {
                        _actHook = new gma.UserActivityHook(true, false);
                    }
                    catch (System.Exception exc)
                    {
                        Log.Error(exc, "Failed to initialize activity hook");
                    }
                }
                if (_actHook == null)
                    return;
                _actHook.OnMouseActivity += HandleMouseActivity;
                _isHooked = true;
            }
        }

        private void UnHook()
        {
            lock (this)
            {
                if (!_isHooked || (_actHook == null))
                    return;
                _actHook.OnMouseActivity -= HandleMouseActivity;
                _isHooked = false;
            }
        }

        private void HandleMouseActivity(object sender, MouseEventArgs e)
        {
            if (!_isActive)
                return;
            // Events whose click count is zero or less are ignored, so only actual clicks are
            // tested.
            if (e.Clicks <= 0)
                return;

            var presentationSource = PresentationSource.FromVisual(_elem);
            // An element that is not currently shown has no presentation source or composition
            // target, so the click is ignored.
            if (presentationSource?.CompositionTarget == null)
                return;
            var clickPos = new Point(e.X, e.Y);
            var popupTopLeft = _elem.PointToScreen(new Point(0, 0));
            var popupBottomRight = _elem.PointToScreen(new Point(_elem.ActualWidth, _elem.ActualHeight));

            var clickPosDevice = clickPos;
            var popupTopLeftDevice = popupTopLeft;
            var popupBottomRightDevice = popupBottomRight;

            // TransformFromDevice maps device pixels to device-independent units; for example,
            // with a 1.5 scale factor a device point at 300,150 becomes 200,100. The click and
            // both element corners go through the same transform.
            if (Global.Config.EnableScreenClickCoordinateTransform)
            {
                clickPosDevice = presentationSource.CompositionTarget.TransformFromDevice.Transform(clickPos);
                popupTopLeftDevice = presentationSource.CompositionTarget.TransformFromDevice.Transform(popupTopLeft);
                popupBottomRightDevice = presentationSource.CompositionTarget.TransformFromDevice.Transform(popupBottomRight);

                Log.Verbose($"{clickPos.X},{clickPos.Y} - > {clickPosDevice.X},{clickPosDevice.Y} vs. {popupTopLeft.X},{popupTopLeft.Y}/{popupBottomRight.X},{popupBottomRight.Y} -> {popupTopLeftDevice.X},{popupTopLeftDevice.Y}/{popupBottomRightDevice.X},{popupBottomRightDevice.Y}");
            }
            else
            {
                Log.Verbose($"{clickPosDevice.X},{clickPosDevice.Y} vs. {popupTopLeftDevice.X},{popupTopLeftDevice.Y}|{popupBottomRightDevice.X},{popupBottomRightDevice.Y}");
            }

            // The test includes the edges, so a click exactly on the element's border counts as
            // inside.
            if (clickPosDevice.X >= popupTopLeftDevice.X && clickPosDevice.X <= popupBottomRightDevice.X &&
                clickPosDevice.Y >= popupTopLeftDevice.Y && clickPosDevice.Y <= popupBottomRightDevice.Y)
                return;
            HandleOutsideClick();
        }

        private void HandleOutsideClick()
        {
            // Deactivating before the callback runs means a callback that registers again stays
            // active.
            WhenClickOutsideDone();
            _clicked();
        }
    }
}
