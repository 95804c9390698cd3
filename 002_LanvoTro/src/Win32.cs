using System;
using System.Runtime.InteropServices;

namespace Win32
{
    /// <summary>
    /// Window messages sent to the rich edit controls.
    /// </summary>
    public static class Win32Constants
    {
        public const int WM_SETREDRAW = 0x000B;
        public const int WM_VSCROLL = 0x0115;
        public const int WM_MOUSEWHEEL = 0x020A;
        public const int WM_USER = 0x0400;
        public const int EM_SCROLL = 0x00B5;
        public const int EM_LINESCROLL = 0x00B6;
        public const int EM_GETFIRSTVISIBLELINE = 0x00CE;
        public const int EM_GETEVENTMASK = WM_USER + 59;
        public const int EM_SETEVENTMASK = WM_USER + 69;
    }

    public static class Win32Functions
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Turns redrawing of the control off and returns its event mask, which StartRepaint gives
        /// back.
        /// </summary>
        public static IntPtr StopRepaint(IntPtr hWnd)
        {
            IntPtr eventMask = SendMessage(hWnd, Win32Constants.EM_GETEVENTMASK, IntPtr.Zero, IntPtr.Zero);
            SendMessage(hWnd, Win32Constants.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            return eventMask;
        }

        /// <summary>
        /// Restores the event mask taken by StopRepaint and turns redrawing on again.
        /// </summary>
        public static void StartRepaint(IntPtr hWnd, IntPtr eventMask)
        {
            SendMessage(hWnd, Win32Constants.EM_SETEVENTMASK, IntPtr.Zero, eventMask);
            SendMessage(hWnd, Win32Constants.WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
        }
    }
}
