/*
 * Window procedure hook that rewrites the maximised size and position Windows proposes for a
 * window, so that the window fills the nearest monitor's work area. On WM_GETMINMAXINFO it finds
 * the monitor and reads its full and work rectangles through GetMonitorInfo. It then writes new
 * values into the MINMAXINFO that lParam points to. The private structs mirror the Win32 layouts
 * that the marshaller copies to and from.
 */
using System;
using System.Runtime.InteropServices;

namespace SydeBex.Wpf.Helpers
{
    public static class DisplayMethods
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const uint MONITOR_DEFAULTTONEAREST = 0x00000002;

        /// <summary>
        /// HwndSourceHook that keeps a maximised borderless window inside the work area of its
        /// monitor, so it does not cover the taskbar. Other messages pass through untouched.
        /// </summary>
        public static IntPtr MaximizedSizeFixWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                // cbSize must hold the struct size before the call, because GetMonitorInfo uses it
                // to tell which layout it was given.
                var monitorInfo = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
                // If the call fails, lParam is left as Windows filled it.
                if (GetMonitorInfo(monitor, ref monitorInfo))
                {
                    var minMaxInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                    RECT work = monitorInfo.rcWork;
                    RECT area = monitorInfo.rcMonitor;
                    // The maximised position is relative to the monitor's top-left corner.
                    minMaxInfo.ptMaxPosition.X = work.Left - area.Left;
                    minMaxInfo.ptMaxPosition.Y = work.Top - area.Top;
                    // For example, rcMonitor 1920,0,3840,1080 and rcWork 1920,0,3840,1040 give
                    // position 0,0 and size 1920 by 1040.
                    minMaxInfo.ptMaxSize.X = work.Right - work.Left;
                    minMaxInfo.ptMaxSize.Y = work.Bottom - work.Top;
                    Marshal.StructureToPtr(minMaxInfo, lParam, true);
                }
            }
            // handled is never set, so WPF still processes the message after the hook returns.
            return IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }
    }
}
