/*
 * Declares the Win32 entry points and structures called through P/Invoke from user32 and gdi32.
 * Each structure uses sequential layout with its fields in the native order, so reordering or
 * adding fields breaks marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace ixvevo.BRANEREX.UI
{
    /// <summary>
    /// The user32 functions and structures that StyleWindow calls.
    /// </summary>
    public static class User32
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// MONITORINFO is a class, so it is passed by reference. The In and Out attributes on
        /// GetMonitorInfo copy the filled fields back into it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MONITORINFO
        {
            /// <summary>
            /// GetMonitorInfo requires the caller to set cbSize before the call. Here it is set to
            /// the marshaled size of this class.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        /// <summary>
        /// nIndex selects the window field to replace, and the previous value comes back as the
        /// result.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// dwFlags decides which monitor is returned when the window lies on none.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

        [DllImport("user32.dll")]
        public static extern bool GetMonitorInfo(IntPtr hMonitor, [In, Out] MONITORINFO lpmi);
    }

    /// <summary>
    /// The gdi32 function that Extensions.ToBitmapSource calls.
    /// </summary>
    public static class Gdi32
    {
        /// <summary>
        /// DeleteObject frees a GDI handle. It returns false when the handle is not valid.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
