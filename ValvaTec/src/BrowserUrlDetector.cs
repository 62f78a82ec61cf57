using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Automation;
using ValvaTec.SDK;

namespace ValvaTec
{
    /// <summary>
    /// Windows only. Every UrlDetectorInitialDelaySec it looks at the foreground window and, when
    /// that is a browser (and, with UrlDetectorRespectPrivateBrowsing, not a private window), reads
    /// the URL in its address bar through UI Automation. A change of window or URL is handed on; a
    /// foreground window that is no browser or shows no web address goes on as IntPtr.Zero and
    /// null. The program's own windows (code window, info window) are passed over.
    /// </summary>
    public class BrowserUrlDetector
    {
        private static readonly string[] Browsers = { "chrome", "msedge", "firefox", "opera", "brave", "vivaldi", "iexplore" };

        private static readonly string[] PrivateTitles = { "InPrivate", "Incognito", "Inkognito", "Private Browsing", "Privater Modus" };

        private readonly Action<IntPtr, Uri> _pageFound;

        private volatile bool _running;

        private IntPtr _lastWnd;

        private Uri _lastUrl;

        public BrowserUrlDetector(Action<IntPtr, Uri> pageFound)
        {
            _pageFound = pageFound;
        }

        public void Start()
        {
            _running = true;
            new Thread(() =>
            {
                while (_running)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(Global.Config.UrlDetectorInitialDelaySec));
                    Poll();
                }
            }) { IsBackground = true, Name = "BrowserUrlDetector" }.Start();
        }

        public void Stop()
        {
            _running = false;
        }

        private void Poll()
        {
            try
            {
                var wnd = NativeMethods.GetForegroundWindow();
                uint processId;
                NativeMethods.GetWindowThreadProcessId(wnd, out processId);
                if (processId == Process.GetCurrentProcess().Id)
                {
                    return;
                }

                Uri url = null;
                if (Browsers.Contains(Process.GetProcessById((int)processId).ProcessName.ToLowerInvariant()) && !IsPrivate(wnd))
                {
                    url = AddressBarUrl(wnd);
                }
                if (url == null)
                {
                    wnd = IntPtr.Zero;
                }

                // Uri equality ignores the fragment, so a jump within the page is no new page.
                if (_running && (wnd != _lastWnd || url != _lastUrl))
                {
                    _lastWnd = wnd;
                    _lastUrl = url;
                    _pageFound(wnd, url);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message, "BrowserUrlDetector");
            }
        }

        private static bool IsPrivate(IntPtr wnd)
        {
            var title = new StringBuilder(512);
            NativeMethods.GetWindowText(wnd, title, title.Capacity);
            return Global.Config.UrlDetectorRespectPrivateBrowsing && PrivateTitles.Any(t => title.ToString().Contains(t));
        }

        /// <summary>
        /// The first edit field of the window is its address bar. Browsers show it without
        /// "http://" at times, so a bare address gets one.
        /// </summary>
        private static Uri AddressBarUrl(IntPtr wnd)
        {
            var edit = AutomationElement.FromHandle(wnd).FindFirst(TreeScope.Descendants,
                new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Edit));
            object pattern;
            if (edit == null || !edit.TryGetCurrentPattern(ValuePattern.Pattern, out pattern))
            {
                return null;
            }

            var text = ((ValuePattern)pattern).Current.Value;
            if (!text.Contains("://"))
            {
                text = "http://" + text;
            }
            Uri url;
            return Uri.TryCreate(text, UriKind.Absolute, out url) && (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps) ? url : null;
        }
    }
}
