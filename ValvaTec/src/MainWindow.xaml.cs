namespace ValvaTec
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;

    public partial class MainWindow : ILogWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            Global.Model.Use(Dispatcher);
            // This replaces the global log handler. Each message is formatted once and then sent
            // to the window and the crash log independently, so either, both or neither may
            // receive it.
            Log.LogHandler = (Log.Level level, string context, string message) =>
            {
                message = FormatLogMessage(level, context, message);
                if (Global.Config.ShowLog)
                {
                    AppendToLog(message);
                }
                if (Global.Config.CrashReportEnabled)
                {
                    Global.Crash.AppendLog(message);
                }
            };
            // Otherwise visibility stays as declared, and a tray request can change it later.
            if (Global.Config.ShowLog)
            {
                Visibility = Visibility.Visible;
            }
            Global.Hub.TrayIconLogVisibility.Subscribe(HandleTrayIconLogVisibility);
        }

        private string FormatLogMessage(Log.Level level, string context, string message)
        {
            DateTime now = DateTime.Now;
            string formatDate = "yy.MM.dd-HH:mm:ss";
            // Milliseconds are padded to three digits, so 7 ms prints as ".007" after the seconds.
            return string.Format("{0}.{1:D3} {2} {3} {4}", now.ToString(formatDate), now.Millisecond, level, context, message);
        }

        private void HandleTrayIconLogVisibility(TrayIconLogVisibilityRequest e)
        {
            Visibility = e.Visible ? Visibility.Visible : Visibility.Hidden;
        }

        private delegate void AppendToLogDelegate(string line);
        private bool InvokeRequired
        {
            get
            {
                // True on any thread that has no dispatcher, such as a worker thread.
                return Dispatcher.FromThread(Thread.CurrentThread) == null;
            }
        }
        public void AppendToLog(string line)
        {
            if (InvokeRequired)
            {
                // The call is synchronous, so the calling thread waits until the UI thread has
                // appended the line.
                Dispatcher.Invoke(new AppendToLogDelegate(AppendToLog), line);
            }
            else
            {
                TextBoxLog.AppendText(String.Format("{0}{1}", line, Environment.NewLine));
                TextBoxLog.ScrollToEnd();
            }
        }

        public void ClearLog()
        {
            TextBoxLog.Clear();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing this window asks the whole program to close, not just the log.
            Global.Hub.CloseProgram.Publish(new CloseProgramRequest());
        }
    }
}
