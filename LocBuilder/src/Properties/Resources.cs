/*
 * Images named by MainForm. The originals are not part of the source, so each is a blank
 * placeholder: 16x16 for the small images and 32x32 for the large ones.
 */
using System.Drawing;

namespace LocBuilder.Properties
{
	internal static class Resources
	{
		private static Bitmap Small() { return new Bitmap(16, 16); }
		private static Bitmap Large() { return new Bitmap(32, 32); }

		internal static Bitmap information { get { return Small(); } }
		internal static Bitmap control_play { get { return Small(); } }
		internal static Bitmap control_play_large { get { return Large(); } }
		internal static Bitmap control_stop { get { return Small(); } }
		internal static Bitmap control_stop_large { get { return Large(); } }
		internal static Bitmap rebuild_excel { get { return Small(); } }
		internal static Bitmap rebuild_excel_large { get { return Large(); } }
		internal static Bitmap clear_output { get { return Small(); } }
		internal static Bitmap clear_output_large { get { return Large(); } }
		internal static Bitmap settings_small { get { return Small(); } }
		internal static Bitmap settings_large { get { return Large(); } }
		internal static Bitmap theme { get { return Small(); } }
		internal static Bitmap theme_large { get { return Large(); } }
		internal static Bitmap project_settings { get { return Small(); } }
		internal static Bitmap project_settings_large { get { return Large(); } }
	}
}
