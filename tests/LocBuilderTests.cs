/*
 * Tests LocBuilder's spreadsheet conversion, export cache, ini settings and main window. Workbook
 * writes .xlsx packages by hand, so each case sets sheets, rows and missing cells exactly;
 * ConvertFile, the window's build runs and the refusal cases all read these. Program holds
 * settings, export cache and config folder in statics, so each window test resets them through
 * StartFresh before building a MainForm. The tests then press ribbon buttons by their text, answer
 * dialogs through Ex.WhenShown, and read private fields by reflection to wait on the build queue
 * and its finished event.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using EvriNor.Strings;
using LocBuilder;
using Xunit;
using Ex = Examples.LorneTiaExample;

namespace Tests
{
    /// <summary>LocBuilder's converter, cache, layout and settings, and its window driven through the ribbon under Xvfb.</summary>
    public class LocBuilderTests
    {
        /// <summary>
        /// Each call gets a fresh folder, so output such as a Strings folder from one test is never
        /// seen by another.
        /// </summary>
        static string TempDir() { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "LocBuilderTests-" + Guid.NewGuid().ToString("N"))).FullName; }

        /// <summary>Writes a minimal .xlsx whose sheets hold the given rows of inline strings.</summary>
        static string Workbook(string folder, string name, params string[][][] sheets)
        {
            string path = Path.Combine(folder, name + ".xlsx");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Action<string, string> add = (entry, xml) =>
                {
                    // Disposing the writer closes the entry stream; a zip in Create mode allows
                    // only one open entry at a time.
                    using (var w = new StreamWriter(zip.CreateEntry(entry).Open(), new UTF8Encoding(false))) w.Write(xml);
                };
                const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
                // Only the workbook part is declared by Override; sheets and rels get their types
                // from the xml and rels Defaults.
                add("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/></Types>");
                add("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                var book = new StringBuilder("<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + rel + "\"><sheets>");
                var rels = new StringBuilder("<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
                for (int s = 0; s < sheets.Length; s++)
                {
                    // Sheet n is named Sheetn with sheetId and relationship ID n, which is where
                    // the window test's Sheet 'Sheet1' comes from.
                    book.AppendFormat("<sheet name=\"Sheet{0}\" sheetId=\"{0}\" r:id=\"rId{0}\"/>", s + 1);
                    rels.AppendFormat("<Relationship Id=\"rId{0}\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet{0}.xml\"/>", s + 1);
                    var data = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
                    for (int r = 0; r < sheets[s].Length; r++)
                    {
                        data.AppendFormat("<row r=\"{0}\">", r + 1);
                        // Column letters come from 'A' plus the index, so only columns A to Z are
                        // addressed; a null cell writes nothing, leaving a gap in the row.
                        for (int c = 0; c < sheets[s][r].Length; c++)
                            if (sheets[s][r][c] != null)
                                data.AppendFormat("<c r=\"{0}{1}\" t=\"inlineStr\"><is><t>{2}</t></is></c>", (char)('A' + c), r + 1, SecurityElement.Escape(sheets[s][r][c]));
                        data.Append("</row>");
                    }
                    add("xl/worksheets/sheet" + (s + 1) + ".xml", data.Append("</sheetData></worksheet>").ToString());
                }
                // The workbook and its rels are written after the loop because they list every
                // sheet.
                add("xl/workbook.xml", book.Append("</sheets></workbook>").ToString());
                add("xl/_rels/workbook.xml.rels", rels.Append("</Relationships>").ToString());
            }
            return path;
        }

        /// <summary>
        /// First row of every sheet; no expected output contains it, and errors count it as row 1.
        /// </summary>
        static readonly string[] Header = { "ID", "Text" };

        [Fact]
        public void ConvertFile_WritesEachExportType()
        {
            string dir = TempDir();
            // Sheet 1 ends with a row of two empty strings, which the expected output leaves out;
            // sheet 2 follows in the same file.
            string xlsx = Workbook(dir, "ui", new[] { Header, new[] { "HELLO", "Hello\tworld" }, new[] { "", "" } }, new[] { Header, new[] { "BYE", "Line1\nLine2" } });
            Assert.True(ExcelConverter.ConvertFile(xlsx, dir, StringTableFile.ExportType.BothInOneFile, out string error), error);
            // Tabs and newlines in text become a backslash and t or n, so each entry stays on one
            // line; ID and text are tab-separated.
            Assert.Equal(new[] { "HELLO\tHello\\tworld", "BYE\tLine1\\nLine2" }, File.ReadAllLines(Path.Combine(dir, "Strings", "ui.strings")));
            Assert.True(ExcelConverter.ConvertFile(xlsx, dir, StringTableFile.ExportType.SeparateFiles, out error), error);
            // SeparateFiles writes the IDs and the texts to two files in matching line order.
            Assert.Equal(new[] { "HELLO", "BYE" }, File.ReadAllLines(Path.Combine(dir, "Strings", "ui.ids")));
            Assert.Equal(new[] { "Hello\\tworld", "Line1\\nLine2" }, File.ReadAllLines(Path.Combine(dir, "Strings", "ui.text")));
        }

        [Theory]
        [InlineData("noid", "row 2: text has no string ID.")]
        [InlineData("twice", "row 3: Duplicate string ID 'A'.")]
        [InlineData("nosheet", "The workbook has no sheet.")]
        [InlineData("notzip", "")]
        public void ConvertFile_RefusesBadWorkbookAndWritesNothing(string kind, string reason)
        {
            // One bad input per case: a plain text file, a workbook with no sheets, a row without
            // an ID, or the ID A on rows 2 and 3.
            string dir = TempDir(), xlsx;
            if (kind == "notzip")
                File.WriteAllText(xlsx = Path.Combine(dir, kind + ".xlsx"), "not a workbook");
            else if (kind == "nosheet")
                xlsx = Workbook(dir, kind);
            else
                xlsx = Workbook(dir, kind, new[] { Header, kind == "noid" ? new[] { null, "orphan" } : new[] { "A", "1" }, new[] { "A", "2" } });
            Assert.False(ExcelConverter.ConvertFile(xlsx, dir, StringTableFile.ExportType.BothInOneFile, out string error));
            // For notzip the reason is empty, so EndsWith always holds and only NotEmpty checks
            // that there is a message.
            Assert.EndsWith(reason, error);
            Assert.NotEmpty(error);
            // No Strings folder may exist after a refused workbook, not even a partly written one.
            Assert.False(Directory.Exists(Path.Combine(dir, "Strings")));
        }

        [Fact]
        public void ExportCache_SaveLoadFindsIgnoringCase_CloneIsSeparate()
        {
            var cache = new ExportCacheData();
            var when = new DateTime(2020, 5, 1, 12, 0, 0);
            cache.ExportEntries.Add(new ExportCacheData.ExportEntry("/src/UI.xlsx", when));
            string file = Path.Combine(TempDir(), "cache.xml");
            ExportCacheData.Save(cache, file);
            var loaded = ExportCacheData.Load(file);
            // Lookup by path ignores case: both folder and file name differ in case here.
            Assert.Equal(when, loaded.GetExportEntry("/SRC/ui.xlsx").LastExportedOn);
            Assert.Null(loaded.GetExportEntry("/src/other.xlsx"));
            var copy = (ExportCacheData)loaded.Clone();
            // The clone's entry is changed and then its list cleared, so the loaded cache shows
            // whether either the entry or the list was shared.
            copy.ExportEntries[0].LastExportedOn = DateTime.MinValue;
            copy.ExportEntries.Clear();
            Assert.Equal(when, loaded.ExportEntries.Single().LastExportedOn);
        }

        [Fact]
        public void Settings_SaveAndReadKeepColourChannelsAndFolders()
        {
            string file = Path.Combine(TempDir(), "LocBuilder.ini");
            var settings = new LocBuilderSettings { SourceXlsxFolder = "/xlsx", ExportType = StringTableFile.ExportType.SeparateFiles };
            // Stored as R, G and B fractions of 255: 255 gives 1, 0 gives 0 and 128 gives 128/255.
            settings.OutputWindowFontColor = System.Drawing.Color.FromArgb(255, 0, 128);
            settings.SaveToIniFile(file);
            var read = new LocBuilderSettings();
            read.ReadFromIniFile(file);
            Assert.Equal(new[] { 1f, 0f, 128 / 255f }, new[] { read.OutputWindowFontColorR, read.OutputWindowFontColorG, read.OutputWindowFontColorB });
            Assert.Equal("/xlsx", read.SourceXlsxFolder);
            Assert.Equal(StringTableFile.ExportType.SeparateFiles, read.ExportType);
        }

        static void Click(MainForm form, string text)
        {
            // Finds the ribbon by name anywhere in the form and presses its first Button child
            // with that text.
            form.Controls.Find("kryptonRibbon1", true)[0].Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        static T Field<T>(object owner, string name)
        {
            // Looks only on the owner's runtime type, so a private field declared in a base class
            // is not found and GetValue fails with a NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Sets what Program.Main would load: the settings and an empty export cache, with the per-user
        /// config folder pointed into the temp folder, so the user's own layout and settings stay untouched.</summary>
        static void StartFresh(string dir, LocBuilderSettings settings)
        {
            // The window tests read layout.xml from this folder after the form is closed.
            typeof(Program).GetField("CONFIG_PATH").SetValue(null, Directory.CreateDirectory(Path.Combine(dir, "LocBuilder")).FullName);
            Program.LocBuilderSettings = settings;
            Program.ExportCache = new ExportCacheData();
        }

        [Fact]
        public void Window_RunBuildsChangedWorkbooks_RebuildAll_ThemeAndLayoutKeptOnExit()
        {
            string dir = TempDir(), source = Path.Combine(dir, "xlsx");
            StartFresh(dir, new LocBuilderSettings { SourceXlsxFolder = source, ProjectRootFolder = Path.Combine(dir, "root") });
            Directory.CreateDirectory(source);
            Workbook(source, "menu", new[] { Header, new[] { "OK", "Okay" } });
            // One good and one bad workbook, so the first run shows both a Complete and a Failed
            // line.
            Workbook(source, "broken", new[] { Header, new[] { null, "no id" } });

            var form = new MainForm();
            Control outputWindow = form.Controls.Find("krtbOutputWindow", true)[0];
            form.Show();
            // No button is pressed, so the build seen here starts when the form is shown; the wait
            // ends at the Failed line.
            Ex.WaitFor(() => outputWindow.Text.Contains("Failed."), 20);
            string output = outputWindow.Text;
            Assert.StartsWith("Loc Builder 1.0.0\nBegin processing...", output);
            Assert.Contains("Building menu.xlsx...Complete.", output);
            Assert.Contains("Building broken.xlsx...Failed.\nSheet 'Sheet1' row 2: text has no string ID.", output);
            // Both files get a cache entry, the failed one too.
            Assert.Equal(2, Program.ExportCache.ExportEntries.Count);

            string menuStrings = Path.Combine(dir, "root", "Strings", "menu.strings");
            // menu.xlsx itself is unchanged, so the file reappearing after Rebuild All shows it is
            // built anyway.
            File.Delete(menuStrings);
            Click(form, "Clear Output Window");
            Click(form, "Rebuild All");
            Ex.WaitFor(() => File.Exists(menuStrings), 20);
            // If the file is missing, the output window text is shown as the failure message.
            Assert.True(File.Exists(menuStrings), outputWindow.Text);

            // Stop pressed while the worker is about to print for a queued file (the UI thread is busy, so the
            // worker's message waits) must not hang: the watchdog frees TriggerStop's wait only if it did.
            File.SetLastWriteTime(Path.Combine(source, "menu.xlsx"), DateTime.Now.AddMinutes(1));
            Ex.WaitFor(() => Field<System.Collections.Generic.Queue<string>>(form, "BuildQueue").Count > 0, 5);
            // Gives the worker time to reach its print for the queued file before Stop is pressed.
            System.Threading.Thread.Sleep(500);
            bool hung = false;
            var finished = Field<System.Threading.AutoResetEvent>(form, "BuildWorkerFinishedEvent");
            // If Stop has not returned within 10000 ms, the timer sets hung and signals the
            // finished event itself, so the wait returns and the test fails instead of blocking.
            using (new System.Threading.Timer(_ => { hung = true; finished.Set(); }, null, 10000, System.Threading.Timeout.Infinite))
                Click(form, "Stop");
            Assert.False(hung);

            // This private menu item is expected to switch the palette to Office2010Black.
            Field<KryptonContextMenuItem>(form, "kryptonContextMenuItem8").PerformClick();
            Assert.Equal(PaletteModeManager.Office2010Black, form.KryptonManager.GlobalPaletteMode);
            // Theme and width change before Close so that layout.xml, written on close, holds
            // both; the next window must restore them.
            form.Width = 700;
            form.Close();
            var layout = File.ReadAllText(Path.Combine(Program.CONFIG_PATH, "layout.xml"));
            Assert.Contains("Office2010Black", layout);
            Assert.True(File.Exists(Program.ConfigFile));

            // A second window in the same process must come up with the saved theme and width.
            var next = new MainForm();
            next.Show();
            Assert.Equal(PaletteModeManager.Office2010Black, next.KryptonManager.GlobalPaletteMode);
            Assert.Equal(700, next.Width);
            next.Close();
        }

        [Fact]
        public void Window_FirstStartAsksForFolders_PreferencesOkAndCancel_About_ExitSavesSettings()
        {
            // Empty settings leave both folders unset, and the window is expected to open the
            // project settings dialog on start.
            StartFresh(TempDir(), new LocBuilderSettings());
            // The handler is registered before the form is created so that it is in place when the
            // dialog appears during start-up.
            Ex.WhenShown<ProjectSettingsDialog>(dialog =>
            {
                Field<ComboBox>(dialog, "cbExportType").SelectedItem = StringTableFile.ExportType.SeparateFiles;
                Field<TextBox>(dialog, "tbSourceXlsxFolder").Text = "/xlsx";
                ((Button)dialog.AcceptButton).PerformClick();
            });
            var form = new MainForm();
            var outputWindow = (KryptonRichTextBox)form.Controls.Find("krtbOutputWindow", true)[0];
            form.Show();
            Ex.WaitFor(() => outputWindow.Text.Contains("Warning"), 10);
            // Only the source folder was filled in, so a warning about the project root ends the
            // output.
            Assert.EndsWith("1.0.0\nWarning: Project root folder is not set. Please update project settings.", outputWindow.Text);
            Assert.Equal("/xlsx", Program.LocBuilderSettings.SourceXlsxFolder);
            Assert.Equal(StringTableFile.ExportType.SeparateFiles, Program.LocBuilderSettings.ExportType);

            // OK writes the colours and recolours the output window; Cancel goes back to the written ones.
            Program.LocBuilderSettings.OutputWindowFontColor = System.Drawing.Color.Red;
            Ex.WhenShown<LorneTia.UI.TORMERENSettingsPage>(page => ((Button)page.AcceptButton).PerformClick());
            Click(form, "Preferences");
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), outputWindow.StateCommon.Content.Color1.ToArgb());
            // A project folder changed since then survives the Cancel.
            Ex.WhenShown<ProjectSettingsDialog>(dialog => { Field<TextBox>(dialog, "tbSourceXlsxFolder").Text = "/xlsx2"; ((Button)dialog.AcceptButton).PerformClick(); });
            // The project dialog accepts a new source folder between the two visits to the
            // preferences page.
            Click(form, "Project Settings");
            Program.LocBuilderSettings.OutputWindowFontColor = System.Drawing.Color.Blue;
            Ex.WhenShown<LorneTia.UI.TORMERENSettingsPage>(page => ((Button)page.CancelButton).PerformClick());
            Click(form, "Preferences");
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), outputWindow.StateCommon.Content.Color1.ToArgb());
            Assert.Equal("/xlsx2", Program.LocBuilderSettings.SourceXlsxFolder);

            string about = null;
            // The caption is read while the dialog is open; the accept button then closes it.
            Ex.WhenShown<AboutDialog>(dialog => { about = dialog.Text; ((Button)dialog.AcceptButton).PerformClick(); });
            Click(form, "About Loc Builder");
            Assert.Equal("About Loc Builder", about);

            // Exit must dispose the form and write settings; reading ConfigFile back gives the
            // last accepted folder and the red from OK, not the cancelled blue.
            Click(form, "Exit");
            Assert.True(form.IsDisposed);
            var saved = new LocBuilderSettings();
            saved.ReadFromIniFile(Program.ConfigFile);
            Assert.Equal("/xlsx2", saved.SourceXlsxFolder);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), ((System.Drawing.Color)saved.OutputWindowFontColor).ToArgb());
        }
    }
}
