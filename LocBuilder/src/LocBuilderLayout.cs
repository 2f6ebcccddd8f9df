/*
 * Saves the main window's size, position, maximized flag and Krypton colour theme to an XML file,
 * and applies them back to the form at a later start. Save copies the form's state into a new
 * instance and serializes it. Load deserializes the file and pushes the values onto the form. The
 * constructor's values serve as fallbacks for anything Save does not capture.
 */
using ComponentFactory.Krypton.Toolkit;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace LocBuilder
{
	public class LocBuilderLayout
	{
		public LocBuilderLayout()
		{
			Width = 1280;
			Height = 1024;
			Left = 20;
			Top = 20;
			Maximized = false;
			PaletteMode = PaletteModeManager.Office2010Blue;
		}

		// Make the form's layout persistent
		internal static void Save(MainForm form, string filename)
		{
			// Starting from a fresh instance means Top and Left keep the constructor's value of 20
			// whenever the form is maximized or minimized.
			LocBuilderLayout settings = new LocBuilderLayout();
			// A maximized or minimized form keeps its normal size in RestoreBounds.
			System.Drawing.Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			settings.Width = bounds.Width;
			settings.Height = bounds.Height;
			settings.Maximized = form.WindowState == FormWindowState.Maximized;
			// Only restore positions for non-maximized forms. Otherwise, we risk moving it to an unavailable screen.
			if (form.WindowState == FormWindowState.Normal)
			{
				settings.Top = form.Top;
				settings.Left = form.Left;
			}
			settings.PaletteMode = form.KryptonManager.GlobalPaletteMode;

			if (!Directory.Exists(Path.GetDirectoryName(filename)))
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(filename));
				}
				catch
				{
					// If the folder cannot be created, the layout is silently not written, so the
					// next start uses the constructor's defaults.
					return;
				}
			}
			XmlSerializer s = LorneTia.SerializeUtils.GetSerializer(typeof(LocBuilderLayout));
			// FileMode.Create replaces any earlier layout file.
			using (FileStream fs = new FileStream(filename, FileMode.Create))
			{
				s.Serialize(fs, settings);
			}
		}

		// Reload the form's saved layout
		internal static void Load(MainForm form, string filename)
		{
			// A missing file leaves the form at its designed size, position and palette.
			if (!File.Exists(filename))
				return;
			LocBuilderLayout settings = null;
			using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				fs.Position = 22; // Deserializing doesn't like the first 22 bytes for some reason
				settings = LorneTia.SerializeUtils.ConvertToObject(fs, typeof(LocBuilderLayout)) as LocBuilderLayout;
			}

			// Recall the settings read from the file, but only if it has been successfully read
			if (settings != null)
			{
				// Set the size of the form as it was when the app was closed
				form.SuspendLayout();
				// Width and Height are set before the window state, so a form restored from
				// maximized returns to the saved size.
				form.Width = settings.Width;
				form.Height = settings.Height;
				// Only restore positions for non-maximized forms. Otherwise, we risk moving it to an unavailable screen.
				if (!settings.Maximized)
				{
					form.Left = settings.Left;
					form.Top = settings.Top;
				}
				form.KryptonManager.GlobalPaletteMode = settings.PaletteMode;

				form.WindowState = settings.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
				form.ResumeLayout();
				form.Refresh();
			} // End settings restored
		}

		public int Width { get; set; }
		public int Height { get; set; }
		public int Left { get; set; }
		public int Top { get; set; }

		public bool Maximized { get; set; }

		public PaletteModeManager PaletteMode { get; set; }
	}
}
