/*
 * Fills a TraderResource with two text items and one picture item, saves it to a temp file and
 * loads it back. It then prints every field of every loaded item.
 */
using System;
using System.IO;
using GoldTrader;

namespace Examples
{
    /// <summary>Saves a TraderResource to an encoded file, loads it back and prints every item.</summary>
    static class GoldTraderExample
    {
        public static void Run(string[] args)
        {
            var resource = new TraderResource();
            resource.TextItems.Add(new TextItem { ID = "1", Name = "Title", Value = "Gold price", Size = 12, Bold = true });
            resource.TextItems.Add(new TextItem { ID = "2", Name = "Note", Value = "Closes at 15:00", Italic = true });
            resource.PictItems.Add(new PictureItem { ID = "3", Name = "Logo", Value = "logo.png" });
            string path = Path.Combine(Path.GetTempPath(), "TraderResource.xml");
            ConfigureMgt.SaveTraderResource(resource, path);
            // Shows the first 40 characters of the file as stored on disk, to set beside the plain
            // values printed after loading.
            Console.WriteLine("Saved file (DES-encoded): " + File.ReadAllText(path).Substring(0, 40) + "...");

            var loaded = ConfigureMgt.LoadTraderResource(path);
            foreach (TextItem t in loaded.TextItems)
                Console.WriteLine("TextItem {0} {1} = \"{2}\" font {3} size {4} bold {5} italic {6}", t.ID, t.Name, t.Value, t.Font, t.Size, t.Bold, t.Italic);
            foreach (PictureItem p in loaded.PictItems)
                Console.WriteLine("PictureItem {0} {1} = {2} fill {3}", p.ID, p.Name, p.Value, p.FillType);
        }
    }
}
