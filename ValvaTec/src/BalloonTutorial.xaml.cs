/*
 * Runs a guided tour of balloon pop-ups over spots placed in the host window. Start walks the
 * window's visual tree, links active BalloonTutorialSpot controls into a chain from the first spot
 * onward, and shows the first balloon. Each balloon then calls Next or Back, which hide that
 * balloon and show its neighbour; moving past either end stops the tour. Shadow overlays are shown
 * or hidden for each balloon by their filter text. Three optional commands report the start, each
 * balloon shown and the finish, and a dispatcher timer can end the tour after a configured number
 * of seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace ValvaTec
{
    public partial class BalloonTutorial : UserControl
    {
        /// <summary>
        /// Optional command run with a null parameter when a tour starts; its CanExecute(null) can
        /// also refuse the start. Null means no check and no notification.
        /// </summary>
        public static readonly DependencyProperty TutorialStartNotificationProperty =
            DependencyProperty.Register("TutorialStartNotification", typeof(ICommand), typeof(BalloonTutorial),
                                        new UIPropertyMetadata(null));

        public ICommand TutorialStartNotification
        {
            get { return (ICommand)GetValue(TutorialStartNotificationProperty); }
            set { SetValue(TutorialStartNotificationProperty, value); }
        }

        /// <summary>
        /// Optional command run once with a null parameter when a started tour stops, whether the
        /// tour reached an end or was ended by Cancel, the timer or unloading.
        /// </summary>
        public static readonly DependencyProperty TutorialFinishedNotificationProperty =
            DependencyProperty.Register("TutorialFinishedNotification", typeof(ICommand), typeof(BalloonTutorial),
                                        new UIPropertyMetadata(null));

        public ICommand TutorialFinishedNotification
        {
            get { return (ICommand)GetValue(TutorialFinishedNotificationProperty); }
            set { SetValue(TutorialFinishedNotificationProperty, value); }
        }

        /// <summary>
        /// Optional command run with the spot's BalloonName each time a balloon is shown, and once
        /// for every chained name on Cancel.
        /// </summary>
        public static readonly DependencyProperty TutorialBalloonNotificationProperty =
        DependencyProperty.Register("TutorialBalloonNotification", typeof(ICommand), typeof(BalloonTutorial),
                                    new UIPropertyMetadata(null));

        public ICommand TutorialBalloonNotification
        {
            get { return (ICommand)GetValue(TutorialBalloonNotificationProperty); }
            set { SetValue(TutorialBalloonNotificationProperty, value); }
        }

        private bool _isStarted; //true if the tutorial is animating

        /// <summary>
        /// Read-only; set only by Start when the chain is not empty, and cleared by Stop.
        /// </summary>
        public bool IsStarted
        {
            get { return _isStarted; }
        }

        /// <summary>
        /// Built by Start and kept after Stop, so Back, Next and MarkAllAsRead work on the last
        /// chain built.
        /// </summary>
        private LinkedList<BalloonTutorialSpot> _chain;

        /// <summary>
        /// Non-null only while a time limit is running; StopTimer sets it back to null.
        /// </summary>
        private DispatcherTimer _timer;

        public BalloonTutorial()
        {
            InitializeComponent();
            // Outside the designer the control itself stays invisible and lets clicks pass
            // through; its job is to drive the balloons.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                Opacity = 0;
                IsHitTestVisible = false;
            }

            Unloaded += HandleUnloaded;
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            // Make sure the tutorial is stopped if a window closes. This is
            // only necessary for the tutorial displayed in the HTML banner.
            if (_isStarted)
            {
                Stop();
            }
        }

        private void Reset()
        {
            _chain = null;
        }

        /// <summary>
        /// Does nothing while a tour is running or when the start command refuses. An empty chain,
        /// for example with no IsFirst spot or no host window, leaves the tour not started and
        /// sends no notification.
        /// </summary>
        public void Start()
        {
            // create the chain if necessary
            var tutorialCondition = !_isStarted;
            if (TutorialStartNotification != null)
            {
                tutorialCondition &= TutorialStartNotification.CanExecute(null);
            }

            if (!tutorialCondition) return;

            // The chain is rebuilt on each start, so spots added or renamed since the last tour
            // are picked up.
            _chain = CreateChain();
            if (_chain.Count > 0)
            {
                _isStarted = true;
                if(TutorialStartNotification != null) TutorialStartNotification.Execute(null);
                ShowBalloon(_chain.First());
                StartTimer();
            }
        }

        /// <summary>
        /// Hides the given spot's balloon and shows its predecessor; the first spot has none, so
        /// calling this on it stops the tour.
        /// </summary>
        public void Back(BalloonTutorialSpot spot)
        {
            spot.HideBalloon();
            ShowBalloon(_chain.Find(spot)?.Previous?.Value);
        }

        /// <summary>
        /// Example: with chain A, B, C, Next(B) shows C, while Next(C) finds no next node, passes
        /// null and stops the tour.
        /// </summary>
        public void Next(BalloonTutorialSpot spot)
        {
            spot.HideBalloon();
            ShowBalloon(_chain.Find(spot)?.Next?.Value);
        }

        /// <summary>
        /// Null marks the end of the chain in either direction. Otherwise the notification runs
        /// first, then the shadows are set for this spot, then the spot opens its balloon.
        /// </summary>
        private void ShowBalloon(BalloonTutorialSpot spot)
        {
            if (spot == null)
            {
                Stop();
                return;
            }

            if (TutorialBalloonNotification != null) TutorialBalloonNotification.Execute(spot.BalloonName);
            AdjustShadows(spot);
            spot.ShowBalloon(this);
        }

        /// <summary>
        /// Guarded by _isStarted, so a second call does nothing and the finished command runs once
        /// per started tour. Balloons are hidden for every spot in the window, not only for those
        /// in the chain.
        /// </summary>
        public void Stop()
        {
            if (_isStarted)
            {
                _isStarted = false;
                StopTimer();
                HideAllBalloons();
                HideAllShadows();
                if (TutorialFinishedNotification != null) TutorialFinishedNotification.Execute(null);
            }
        }

        /// <summary>
        /// Reports every chained balloon name through the balloon command before stopping, just as
        /// if each balloon had been shown.
        /// </summary>
        public void Cancel()
        {
            MarkAllAsRead();
            Stop();
        }

        private void MarkAllAsRead()
        {
            if (_chain != null)
            {
                foreach (var spot in _chain)
                {
                    if (TutorialBalloonNotification !=
                         null) TutorialBalloonNotification.Execute(spot.BalloonName);
                }
            }
        }

        /// <summary>
        /// Any previous timer is stopped first, so only one limit runs at a time. A
        /// MaxTutorialDurationSec of zero or less sets no limit; a value of 90 stops the tour 90
        /// seconds after it starts.
        /// </summary>
        private void StartTimer()
        {
            StopTimer();
            if (Global.Config.MaxTutorialDurationSec > 0)
            {
                _timer = new DispatcherTimer();
                _timer.Interval = TimeSpan.FromSeconds(Global.Config.MaxTutorialDurationSec);
                _timer.Tick += _timer_Tick;
                _timer.Start();
            }
        }

        /// <summary>
        /// Stopping the timer first keeps the repeating DispatcherTimer from ticking again. Errors
        /// are logged here rather than thrown on the dispatcher.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                StopTimer();
                Stop();
            }
            catch(Exception ex)
            {
                Log.Error(ex, "_timer_Tick");
            }
        }

        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
        }

        private void HideAllBalloons()
        {
            // ToArray walks the whole tree once before any balloon is closed.
            foreach (var spot in GetSpots(Window.GetWindow(this)).ToArray())
            {
                spot.HideBalloon();
            }
        }

        private void AdjustShadows(BalloonTutorialSpot spot)
        {
            // Only show shadows that *do not* contain the name of the spot in the filter.
            // Contained means that the shadow looks transparent above the container.

            foreach (var shadow in GetShadows(Window.GetWindow(this)).ToArray())
            {
                // Contains is a substring test on the filter string. With filter "intro save" and
                // balloon "save" the shadow is hidden, while the default empty filter contains no
                // active name, so that shadow is shown.
                if (shadow.ShadowFilter.Contains(spot.BalloonName))
                {
                    // Hide other shadows
                    shadow.Hide();
                }
                else
                {
                    // Show shadow
                    shadow.Show();
                }
            }
        }

        private void HideAllShadows()
        {
            foreach (var shadow in GetShadows(Window.GetWindow(this)).ToArray())
            {
                shadow.Hide();
            }
        }

        /// <summary>
        /// Starts at the first IsFirst spot in visual-tree order. Each step takes the first active
        /// spot whose BalloonName equals the current BalloonNext. The chain ends when nothing
        /// matches, including when BalloonNext is empty, or when only spots already in the chain
        /// match, so a cycle ends. With duplicate names, tree order decides.
        /// </summary>
        private LinkedList<BalloonTutorialSpot> CreateChain()
        {
            var result = new LinkedList<BalloonTutorialSpot>();
            // The spots are materialised once because the loop below searches them again on every
            // step.
            var spots = GetSpots(Window.GetWindow(this)).ToArray();
            //Find the top of the chain - first spot
            var currentSpot = spots.FirstOrDefault(x => x.IsFirst);
            if (currentSpot != null)
            {
                result.AddLast(currentSpot);
            }

            while (currentSpot != null)
            {
                // The lambda reads currentSpot before the assignment finishes, so it compares
                // against the spot just added. result.Contains scans the list and keeps spots that
                // are already chained out.
                currentSpot =
                    spots.FirstOrDefault(
                        x => x.IsActive && currentSpot.IsActive && currentSpot.BalloonNext == x.BalloonName && !result.Contains(x));
                if (currentSpot != null)
                {
                    result.AddLast(currentSpot);
                }
            }

            if (Log.IsVerbose)
            {
                // Logs the chain's names in order, each preceded by a space.
                Log.Verbose("TutorialBalloons:" + result.Aggregate("", (accu, item) => accu = accu + " " + item.BalloonName), "CreateChain");
            }

            return result;
        }

        #region Control enumerator

        /// <summary>
        /// Both enumerators search depth-first in visual-tree order, parents before children; a
        /// null root yields nothing.
        /// </summary>
        public static IEnumerable<BalloonTutorialSpot> GetSpots(DependencyObject depObj)
        {
            return FindVisualChildren<BalloonTutorialSpot>(depObj);
        }

        public static IEnumerable<BalloonTutorialShadow> GetShadows(DependencyObject depObj)
        {
            return FindVisualChildren<BalloonTutorialShadow>(depObj);
        }

        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    // A matching element is still searched inside, so matches nested within it are
                    // also returned.
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // add support for content in a group header
                    if (child is GroupBox)
                    {
                        // When the GroupBox's Content is itself a match, it is yielded, and the
                        // search continues under that content instead of under the GroupBox's
                        // visual children.
                        var groupBox = child as GroupBox;
                        object header = groupBox.Content;
                        if (header is T)
                        {
                            yield return (T)header;
                            child = header as T;
                        }
                    }

                    // The recursion is lazy, so callers walk the tree only as far as they
                    // enumerate.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        #endregion

    }
}
