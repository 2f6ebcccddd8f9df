/*
 * The rich edit scroll messages that RichTextBoxExtensions sends through user32.
 */
using System;
using System.Runtime.InteropServices;

namespace LorneTia
{
    public static class PInvokeUtils
    {
        /// <summary>
        /// Rich edit messages are numbered from WM_USER (0x0400); these two read and set the scroll
        /// position through a POINTL.
        /// </summary>
        public const int EM_GETSCROLLPOS = 0x0400 + 221;
        public const int EM_SETSCROLLPOS = 0x0400 + 222;

        /// <summary>
        /// Sequential layout matches the native POINTL of two 32-bit integers, which is passed by
        /// reference as lParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINTL
        {
            public int x;
            public int y;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref POINTL lParam);
    }
}
