/*
 * Adds WS_EX_NOACTIVATE to a window's extended style by OR-ing it into the current value, so the
 * other style bits stay set.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using ValvaTec.SDK;

namespace ValvaTec
{
    public static class WindowUtils
    {
        public static void SetNoActivateStyleOnWindowToPreventTopmostWindowFromStealingForegroundStateWhenClickedAndFromAppearingInTaskManagerButAlsoPreventsKeyboardInput(IntPtr hWnd)
        {
            var exStyle = NativeMethods.GetWindowLong(hWnd, -20 /* GWL_EXSTYLE */);
            NativeMethods.SetWindowLong(hWnd, -20 /* GWL_EXSTYLE */, exStyle | 0x08000000 /* WS_EX_NOACTIVATE */);
        }
    }
}
