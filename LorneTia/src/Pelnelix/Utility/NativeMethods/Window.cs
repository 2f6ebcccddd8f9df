/*
 * Exposes the Win32 ShowWindow function for changing a window's show state by its handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;


namespace Pelnelix.Utility.NativeMethods
{
	/// <summary>
	/// A collection of native window functions.
	/// </summary>
	public class Window
	{
		/// <summary>
		/// nCmdShow takes Win32 show-command values; the return is nonzero if the window was
		/// visible before the call.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern IntPtr ShowWindow(IntPtr hwnd, int nCmdShow);

		/// <summary>
		/// Intentionally Private, since there's no need to instantiate this class.
		/// It's just a collection of functions.
		/// </summary>
		private Window() {}
	}
}
