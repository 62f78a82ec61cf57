/*
 * Hosts the log text box. The constructor routes all Log output to the box with a timestamp prefix
 * and makes the window visible only when ShowLog is true. Log lines can arrive from any thread, so
 * appending is passed to the window's dispatcher when needed.
 */
using System;
using System.Windows;

namespace ValvaTec.Updater
{
    public partial class MainWindow : System.Windows.Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // Assigning the handler replaces any earlier one, so from this point every Log message
            // goes to this window.
            Log.LogHandler =
                delegate (Log.Level level, string context, string message)
                {
                    message = FormatLogMessage(level, context, message);
                    AppendToLog(message);
                };

            if (Global.Config.ShowLog == true)
            {
                this.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private string FormatLogMessage(Log.Level level, string context, string message)
        {
            var now = DateTime.Now;
            // The millisecond is zero-padded to three digits, so 45 ms prints as .045 directly
            // after the seconds.
            return string.Format("{0}.{1:D3} {2} {3} {4}"
                , now.ToString("yy.MM.dd HH:mm:ss.")
                , now.Millisecond
                , level
                , context
                , message);
        }

        private bool InvokeRequired
        {
            // A thread that has no dispatcher of its own is treated as a non-UI thread, so the
            // call must be forwarded.
            get { return null == System.Windows.Threading.Dispatcher.FromThread(System.Threading.Thread.CurrentThread); }
        }

        delegate void AppendToLogDelegate(string line);
        private void AppendToLog(string line)
        {
            if (InvokeRequired)
            {
                // Dispatcher.Invoke is synchronous, so the logging thread waits until the line has
                // been appended.
                this.Dispatcher.Invoke(new AppendToLogDelegate(AppendToLog), line);
                return;
            }

            TextBoxLog.AppendText(string.Format("{0}{1}", line, Environment.NewLine));
            TextBoxLog.ScrollToEnd();
        }
    }
}
