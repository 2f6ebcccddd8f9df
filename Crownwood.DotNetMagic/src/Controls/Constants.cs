/*
 * Shares static menu fonts, all based on the system menu font.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Crownwood.DotNetMagic.Controls
{
	internal class Constants
	{
		public Constants() {}

		public static Font MenuFont = SystemInformation.MenuFont;
		/// <summary>
		/// Keeps the system menu font's family but fixes the size at 8 points in regular style.
		/// </summary>
		public static Font MenuFontSmall = new Font(SystemInformation.MenuFont.FontFamily, 8F, FontStyle.Regular);		
		public static Font MenuFontStandard = System.Windows.Forms.SystemInformation.MenuFont;
	}

}
