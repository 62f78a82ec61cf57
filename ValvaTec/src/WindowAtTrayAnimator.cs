/*
 * Shows a window by sliding it up into the bottom-right of the work area, and hides it by fading
 * it out, using storyboards on the window's Top and Opacity. The constructor shows and hides the
 * window once, far off-screen, before any animation runs. SlideIn caps the window's height,
 * computes the left edge and the start and end Top, and animates Top; while that animation runs,
 * further SlideIn calls return at once. The last end position is remembered, so a repeat SlideIn
 * without a FadeOut in between starts from there. FadeOut clears that memory, fades the opacity to
 * zero, then moves the window down and hides it.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace ValvaTec
{
    public class WindowAtTrayAnimator
    {
        /// <summary>
        /// This is added to the computed left position and to both the start and end top positions.
        /// </summary>
        public Point Offset { get; set; } = new Point(0, 0);

        public double SlideInDuration { get; set; } = 0.2;

        public double FadeOutDuration { get; set; } = 0.2;

        public double MaxHeightAsFractionOfScreen { get; set; } = 2.0 / 3;

        public double MaxHeightSmallerThanScreenBy { get; set; } = 300;

        public WindowAtTrayAnimator(Window window)
        {
            _window = window;
            Init();
        }

        private void Init()
        {
            // InitialIse Window in scruffy way...
            _window.Left = -10000;
            // Showing the window once off-screen gives it a layout before SlideIn reads its
            // ActualWidth and ActualHeight.
            _window.Top = -10000;
            _window.Show();
            _window.Hide();
        }

        public void SlideIn(Action complete = null)
        {
            // While a slide is running, later calls do nothing, and their complete callback is
            // never invoked.
            if (_active)
            {
                return;
            }

            // Its a little fiddly getting the window to slide-in sensible
            var maxHeightA = SystemParameters.PrimaryScreenHeight - MaxHeightSmallerThanScreenBy;
            var maxHeightB = SystemParameters.PrimaryScreenHeight * MaxHeightAsFractionOfScreen;
            // The smaller of the two limits wins; on a 1080-high screen, 1080 − 300 = 780 and 1080
            // × 2/3 = 720, so the height becomes 720.
            var maxHeight = Math.Min(maxHeightA, maxHeightB);

            _window.Height =maxHeight;

            var left = SystemParameters.WorkArea.Width - _window.ActualWidth + Offset.X;
            // The first slide starts 50 units below the primary screen; a repeat slide starts
            // where the previous one ended.
            var topStart= _previousTopValid ? _previousTop : SystemParameters.PrimaryScreenHeight +50 + Offset.Y;
            var topEnd = SystemParameters.WorkArea.Height- _window.ActualHeight + Offset.Y;

            _previousTopValid = true;
            _previousTop = topEnd;

            // If the end lies within half a unit of the start, the window is already in place, so
            // nothing animates and complete is not called.
            if (Math.Abs(topEnd - topStart) < 0.5)
            {
                return;
            }

            var animTopIn = new DoubleAnimation()
            {
                From = topStart,
                To = topEnd,
                Duration = new Duration(TimeSpan.FromSeconds(SlideInDuration)),
                EasingFunction = new SineEase() {EasingMode = EasingMode.EaseOut},
                FillBehavior = FillBehavior.Stop,
            };

            // With FillBehavior.Stop, Top falls back to its base value when the animation ends, so
            // the handler writes topEnd as the new base value.
            animTopIn.Completed += (sender, e) =>
            {
                // Must set the top attribute!
                _window.Top = topEnd;
                _active = false;
                if (complete != null)
                {
                    complete();
                }
            };


            var animTopInStoryboard = new Storyboard();
            animTopInStoryboard.Children.Add(animTopIn);

            Storyboard.SetTarget(animTopIn, _window);
            Storyboard.SetTargetProperty(animTopIn, new PropertyPath(Window.TopProperty));

            // Show the Window with its started animation positions
            _window.Left = left;
            // The base values are set before Show so the window first appears at the start
            // position.
            _window.Top = topStart;

            _window.Show();
            _window.Opacity = 1;

            // The flag stays true until the animation's Completed handler clears it.
            _active = true;

            animTopInStoryboard.Begin(_window);
        }

        public void FadeOut(Action complete = null)
        {
            // Clearing the remembered position makes the next SlideIn start from below the screen
            // again.
            _previousTopValid = false;
            var animOut = new DoubleAnimation()
            {
                From = 1.0,
                To = 0.0,
                Duration = new Duration(TimeSpan.FromSeconds(FadeOutDuration)),
                FillBehavior = FillBehavior.Stop,
            };

            animOut.Completed += (sender, e) =>
            {
                // FillBehavior.Stop would otherwise restore the previous opacity, so zero is
                // written as the base value.
                _window.Opacity = 0.0;
                // The window is moved to the bottom of the primary screen and hidden, and it stays
                // fully transparent until SlideIn sets its opacity back to 1.
                _window.Top = SystemParameters.PrimaryScreenHeight;
                _window.Hide();
                if (complete != null)
                {
                    complete();
                }
            };

            var animOutStoryboard = new Storyboard();
            animOutStoryboard.Children.Add(animOut);

            Storyboard.SetTarget(animOut, _window);
            Storyboard.SetTargetProperty(animOut, new PropertyPath(Window.OpacityProperty));

            animOutStoryboard.Begin(_window);
        }

        private bool _previousTopValid;
        private double _previousTop;
        private readonly Window _window;
        private bool _active;
    }
}
