/*
 * Runs an action once after a delay, using a WPF DispatcherTimer. Start first discards any pending
 * timer, so calling it again restarts the countdown rather than scheduling a second run. Cancel
 * drops a pending run without invoking the action.
 */
using System;
using System.Windows.Threading;

namespace ValvaTec
{
    public class EasyDispatcherTimeout
    {
        public EasyDispatcherTimeout(double seconds, Action complete)
        {
            Seconds = seconds;
            Complete = complete;
        }

        public string? Name { get; set; }

        private double Seconds { get; }
        private Action Complete { get; }

        public void Start()
        {
            Delete();
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(Seconds)
            };

            _timer.Tick += (a, b) =>
            {
                try
                {
                    // A DispatcherTimer repeats every interval. Stopping it before Complete makes
                    // the action fire once, and exceptions from Complete are logged rather than
                    // thrown.
                    Delete();
                    Complete();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Start");
                }
            };

            _timer.Start();
        }

        public void Cancel()
        {
            _timer?.Stop();
            _timer = null;
        }

        private void Delete()
        {
            _timer?.Stop();
            _timer = null;
        }

        private DispatcherTimer? _timer;
    }
}
