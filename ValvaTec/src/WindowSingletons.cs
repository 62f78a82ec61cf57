/*
 * Keeps at most one code window and one info window open, each behind its own lock. A Closing
 * handler clears the stored window, so a window the user closes can be opened again.
 * CodeWindowSingleton.Open replaces an existing window. InfoWindowSingleton.Open leaves an open
 * one in place and publishes start and finish messages around the window's lifetime.
 */
using System;
using System.Web;
using System.Windows;

namespace ValvaTec
{
    public static class CodeWindowSingleton
    {
        public static void Open()
        {
            lock (Mutex)
            {
                // Window.Close raises Closing synchronously, and HandleClosing re-enters this lock
                // on the same thread and nulls the field. The null check below then opens a fresh
                // window. If closing is cancelled, the field stays set and no new window is
                // created.
                _codeWindow?.Close();

                if (_codeWindow == null)
                {
                    _codeWindow = new CodeWindow();
                    _codeWindow.Closing += HandleClosing;
                    _codeWindow.Show();
                }
            }
        }

        private static void HandleClosing(object? sender, EventArgs e)
        {
            lock (Mutex)
            {
                _codeWindow = null;
            }
        }

        public static void Close()
        {
            lock (Mutex)
            {
                if (_codeWindow != null)
                {
                    _codeWindow.Close();
                    _codeWindow = null;
                }
            }
        }

        private static CodeWindow? _codeWindow = null;

        private static readonly object Mutex = new();
    }


    public static class InfoWindowSingleton
    {
        /// <summary>
        /// Reads the field under the lock. The answer can change as soon as the lock is released.
        /// </summary>
        public static bool IsOpen
        {
            get
            {
                lock (Mutex)
                {
                    return _infoWindow != null;
                }
            }
        }

        public static void Open()
        {
            lock (Mutex)
            {
                // A second Open while the window exists does nothing, so InfoStarted is published
                // once per window.
                if (_infoWindow == null)
                {
                    _infoWindow = new InfoWindow();
                    _infoWindow.Closing += HandleClosing;
                    _infoWindow.Show();
                    Global.Hub.InfoStarted.Publish(new InfoStartedNotification { });
                }
            }
        }

        /// <summary>
        /// Runs for both user-initiated closes and Close below, so every window that raised
        /// InfoStarted also raises InfoFinished when it closes.
        /// </summary>
        private static void HandleClosing(object? sender, EventArgs e)
        {
            lock (Mutex)
            {
                Global.Hub.InfoFinished.Publish(new InfoFinishedNotification { });
                _infoWindow = null;
            }
        }

        public static void Close()
        {
            lock (Mutex)
            {
                if (_infoWindow != null)
                {
                    // Close raises Closing, which already clears the field and publishes
                    // InfoFinished. The assignment that follows keeps the field null either way.
                    _infoWindow.Close();
                    _infoWindow = null;
                }
            }
        }

        private static InfoWindow? _infoWindow = null;

        private static readonly object Mutex = new();
    }
}
