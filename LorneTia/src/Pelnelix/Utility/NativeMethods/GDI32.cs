/*
 * Declares gdi32.dll calls for off-screen drawing: make a memory DC and a compatible bitmap,
 * select the bitmap into the DC, copy pixels with BitBlt or StretchBlt, then free the bitmap and
 * the DC. The private constructor leaves only the static members.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelnelix.Utility.NativeMethods
{
    public class Gdi32
    {
        #region Members (7) 

        // Public Methods (7) 
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern int StretchBlt(
                              IntPtr destDC, int dX, int dY, int dWidth, int dHeight,
                              IntPtr sourceDC, int sX, int sY, int sWidth, int sHeight,
                              int opCode
        );
        
        [DllImport( "gdi32.dll", SetLastError = true)]
        public static extern int BitBlt( 
                              IntPtr destDC, int x, int y, int nWidth, int nHeight,
                              IntPtr sourceDC, int xSrc, int ySrc, int opCode
        );
        
        /// <summary>
        /// Returns the object previously selected, which should be selected back before the DC or
        /// the bitmap is deleted.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr SelectObject( IntPtr hdc, IntPtr hgdiobj );
        
        [DllImport( "gdi32.dll", SetLastError = true)]
        public static extern IntPtr DeleteObject( IntPtr hgdiobj );

        [DllImport( "gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC( IntPtr hdc );
        
        /// <summary>
        /// Pass the source screen or window DC here. A new memory DC holds a one-pixel monochrome
        /// bitmap, so a bitmap made compatible with it is monochrome.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleBitmap( 
                               IntPtr hdc, int width, int height
        );
        
        [DllImport( "gdi32.dll", SetLastError = true)]
        public static extern bool DeleteDC( IntPtr hdc );

        #endregion Members 

        // Private Constructors (1) 
        private Gdi32() { }
    }
}
