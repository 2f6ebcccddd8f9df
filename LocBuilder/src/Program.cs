/*
 * Entry point: loads the user settings and the export cache from the per-user config folder, runs
 * the main window, and saves the cache when it closes (the window saves the settings itself).
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LocBuilder
{
	static class Program
	{
		public static readonly string CONFIG_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LocBuilder");
		public static string ConfigFile { get { return Path.Combine(CONFIG_PATH, "LocBuilder.ini"); } }
		private static string ExportCacheFile { get { return Path.Combine(CONFIG_PATH, "exportcache.xml"); } }

		public static LocBuilderSettings LocBuilderSettings { get; internal set; }
		public static ExportCacheData ExportCache { get; internal set; }

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Directory.CreateDirectory(CONFIG_PATH);

			LocBuilderSettings = new LocBuilderSettings();
			LocBuilderSettings.ReadFromIniFile(ConfigFile);
			// A missing cache file gives an empty cache, so every workbook is built on the first run.
			ExportCache = File.Exists(ExportCacheFile) ? ExportCacheData.Load(ExportCacheFile) : new ExportCacheData();

			Application.Run(new MainForm());

			lock (ExportCache)
			{
				ExportCacheData.Save(ExportCache, ExportCacheFile);
			}
		}

		public static void SaveLocBuilderSettings()
		{
			LocBuilderSettings.SaveToIniFile(ConfigFile);
		}
	}
}
