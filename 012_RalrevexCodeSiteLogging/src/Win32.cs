/*
 * Win32 functions of kernel32 and user32 that the library calls: the performance counter behind
 * CodeSiteManager's time stamps, the dispatcher window lookup and WM_COPYDATA/WM_CLOSE messages of
 * CodeSiteCopyDataConnection, and the window details of the logger's screen shot and window handle
 * messages. The libraries are named without extension so that another platform can supply
 * libkernel32/libuser32 of its own.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ralrevex.CodeSiteLogging
{
    internal class Win32
    {
        /// <summary>
        /// The COPYDATASTRUCT handed to the dispatcher window with WM_COPYDATA. A class rather than a
        /// struct, so that passing it to SendMessage hands over a pointer to its fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public const int GWL_STYLE = -16;
        public const int GWL_EXSTYLE = -20;
        public const int GWL_USERDATA = -21;

        [DllImport("kernel32")]
        public static extern bool QueryPerformanceFrequency(out long frequency);

        [DllImport("kernel32")]
        public static extern bool QueryPerformanceCounter(out long count);

        [DllImport("user32")]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32")]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, CopyDataStruct lParam);

        [DllImport("user32")]
        public static extern bool GetWindowRect(IntPtr hWnd, out Rect rect);

        [DllImport("user32")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32")]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [DllImport("user32")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);

        private Win32() {}
    }
}
