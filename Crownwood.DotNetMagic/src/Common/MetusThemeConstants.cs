/*
 * Holds a grey colour palette, one font, two scroll bar types and two heights as public static
 * fields, so every reader sees the same shared values and any code can reassign them; nothing here
 * computes or checks them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Crownwood.DotNetMagic.Common
{
	public class MetusThemeConstants
	{
		/// <summary>
		/// All members are static, so an instance carries no state.
		/// </summary>
		public MetusThemeConstants()
		{
		}

		/// <summary>
		/// These hold Type objects, not control instances.
		/// </summary>
		static public Type VScrollBarControl = typeof(VScrollBar);
		static public Type HScrollBarControl = typeof(HScrollBar);

		public static Color ControlBackColor = Color.FromArgb(39, 39, 39);
		public static Color TextColor = Color.FromArgb(200, 200, 200);
		public static Color ResizeBarBack = Color.FromArgb(102, 102, 102);
		public static Color BorderColor = Color.FromArgb(20, 20, 20);
		public static Color TabPagesArea = Color.Black;
		public static Color TabBackDarkDark = Color.FromArgb(173, 173, 173);
		public static Color TabBorder = Color.FromArgb(102, 102, 102);
		public static Color TabBorderDarkDark = Color.FromArgb(55, 55, 55);
		public static Color TabBorderActive = Color.FromArgb(82, 82, 82);
		public static Color TabBorderDark = Color.FromArgb(70, 70, 70);
		public static Color TabBorderLight = Color.FromArgb(105, 105, 105);
		public static Color TabButtonBack = Color.FromArgb(82, 82, 82);

		/// <summary>
		/// Color is a struct copied when the type initializes, after TabPagesArea, so later
		/// reassigning TabPagesArea leaves this Black.
		/// </summary>
		public static Color TabbedGroupButtonBack = TabPagesArea;

		public static Color TabActiveText = Color.FromArgb(200, 200, 200);
		public static Color TabInactiveText = Color.FromArgb(128, 128, 128);
		/// <summary>
		/// This single Font instance is created once and shared by every reader, so no caller owns
		/// it.
		/// </summary>
		public static Font TabPageTitleFont = new Font("Segoe UI", 9F);

		public static Color TabWindowTitleBack = Color.FromArgb(82, 82, 82);
		public static Color TabWindowBorderLight = Color.FromArgb(105, 105, 105);
		public static Color TabWindowBorderDark = Color.FromArgb(70, 70, 70);
		public static Color WindowTitleBack = Color.FromArgb(50, 50, 50);
		public static Color WindowTitleSubLine = Color.FromArgb(45, 45, 45);

		public static int TabsAreaHeight = 32;
		public static int TabTopBarHeight = 6;
	}
}
