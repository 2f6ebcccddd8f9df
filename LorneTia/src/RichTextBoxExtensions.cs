/*
 * Reads or sets a RichTextBox's scroll offset by sending the rich edit EM_GETSCROLLPOS or
 * EM_SETSCROLLPOS message with a POINTL passed by reference. A Get before changing the text and a
 * Set afterwards restores the view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace LorneTia
{
    public static class RichTextBoxExtensions
    {
        /// <summary>
        /// Gets the actual scroll position of a rich text box
        /// http://stackoverflow.com/questions/2791502/setting-richtextbox-scroll-bar-position
        /// </summary>
        public static Point GetScrollPosition(this RichTextBox cThis)
        {


            PInvokeUtils.POINTL cpoint = new PInvokeUtils.POINTL();
            // Reading Handle creates the control's window if needed, and the control fills cpoint
            // with its current offset.
            PInvokeUtils.SendMessage(cThis.Handle, PInvokeUtils.EM_GETSCROLLPOS, IntPtr.Zero, ref cpoint);

            return new Point(cpoint.x, cpoint.y);

        }



        /// <summary>
        /// Sets the scroll position of the RichTextBox. 
        /// http://stackoverflow.com/questions/2791502/setting-richtextbox-scroll-bar-position
        /// </summary>
        public static void SetScrollPosition(this RichTextBox cThis, Point origin)
        {
            PInvokeUtils.POINTL cpoint = new PInvokeUtils.POINTL();
            // The Point is copied field by field because the message takes a POINTL, not a Point.
            cpoint.x = origin.X;
            cpoint.y = origin.Y;
            PInvokeUtils.SendMessage(cThis.Handle, PInvokeUtils.EM_SETSCROLLPOS, IntPtr.Zero, ref cpoint);
        }
    }
}
