/*
 * Exercises the LorneTia library through xUnit facts and a theory. It covers the transaction
 * manager's undo and redo stacks and dirty state, and the values the message box returns. It also
 * covers the console's colouring, kind-filter menu, line trimming, saving, input event and log
 * routing, the settings page's grid binding and INI round trip, and a few utilities. Screen tests
 * open real forms and use helpers from the namespace aliased as Ex to press buttons, wait for text
 * and type input. Several tests touch static state (AddTransaction.Total,
 * CommonUtils.SuppressPopups, the thread culture) and reset or restore it themselves.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LorneTia;
using LorneTia.UI;
using ComponentFactory.Krypton.Toolkit;
using VisualHint.SmartPropertyGrid;
using Xunit;
using Ex = Examples.LorneTiaExample;

namespace Tests
{
    /// <summary>LorneTia's undo/redo, message box, console, settings and utilities, on screens opened under Xvfb.</summary>
    public class LorneTiaTests
    {
        [Fact]
        public void Transactions_UndoRedoMoveBetweenStacksAndRaiseEvents()
        {
            var manager = new TransactionManager();
            int messages = 0, executed = 0;
            manager.OnMessage += (s, e) => messages++;
            manager.TransactionExecuted += (t, undo) => executed++;
            // Total is static, so it is zeroed first. The two adds make it 5; undoing the 3 leaves
            // 2 with one entry on each stack, and redo gives 5 again with the redo stack empty.
            Ex.AddTransaction.Total = 0;
            manager.ExecuteTransaction(new Ex.AddTransaction(2));
            manager.ExecuteTransaction(new Ex.AddTransaction(3));
            manager.Undo(1);
            Assert.Equal(new[] { 2, 1, 1 }, new[] { Ex.AddTransaction.Total, manager.UndoCount, manager.RedoCount });
            manager.Redo(1);
            Assert.Equal(new[] { 5, 2, 0 }, new[] { Ex.AddTransaction.Total, manager.UndoCount, manager.RedoCount });
            Assert.Equal("Add 3", manager.GetTopUndoCommandText());
            Assert.False(manager.IsClean);
            Assert.True(messages >= 2);
            // TransactionExecuted fires for each of the four actions (two executes, one undo, one
            // redo), which is why the count is 4 and not 2.
            Assert.Equal(4, executed);
        }

        /// <summary>
        /// Each row gives the type of a second transaction run after a clean point, whether the
        /// manager must still be clean, and how many undo entries remain: 2 (both), 1 (one) or 0
        /// (stack emptied).
        /// </summary>
        [Theory]
        [InlineData(TransactionType.Standard, false, 2)]
        [InlineData(TransactionType.NoDirty, true, 2)]
        [InlineData(TransactionType.Cleans, true, 1)]
        [InlineData(TransactionType.CleansUndoImpossible, true, 0)]
        [InlineData(TransactionType.UndoImpossible, false, 0)]
        [InlineData(TransactionType.NoUndoDirties, false, 1)]
        [InlineData(TransactionType.NoUndo, true, 1)]
        public void TransactionType_DecidesDirtyStateAndUndoStack(TransactionType type, bool clean, int undoCount)
        {
            var manager = new TransactionManager();
            manager.ExecuteTransaction(new Ex.AddTransaction(1));
            // Marks the first add as clean, so IsClean afterwards reflects only what the second
            // transaction's type does.
            manager.CleanDirtyState();
            manager.ExecuteTransaction(new Ex.AddTransaction(1, type));
            Assert.Equal(clean, manager.IsClean);
            Assert.Equal(undoCount, manager.UndoCount);
        }

        [Fact]
        public void MessageBox_ReturnsPressedButton_ClosedGivesSetFallback_SuppressedGivesFixedAnswer()
        {
            // PressWhenShown arms a click on the named button before Show is called, because Show
            // returns only once the box has been closed.
            Ex.PressWhenShown("btnYesToAll");
            Assert.Equal(DialogResultYesToAll.YesToAll, TORMERENMessageBox.Show("Replace all?", "T", MessageBoxYesToAllButtons.YesToAllNoToAll, TORMERENMessageBoxIcon.Sync));
            Ex.PressWhenShown("btnNo");
            Assert.Equal(DialogResult.No, TORMERENMessageBox.Show("Overwrite?", "T", MessageBoxButtons.YesNo, TORMERENMessageBoxIcon.Warning));
            Ex.PressWhenShown("btnIgnore");
            Assert.Equal(DialogResult.Ignore, TORMERENMessageBox.Show("Tape drive not ready", "Backup", MessageBoxButtons.AbortRetryIgnore));

            // Closing the box without pressing a button makes Show return No for a YesNo box, the
            // fallback this test expects.
            Ex.WhenShown<TORMERENMessageBox>(box => box.Close());
            Assert.Equal(DialogResult.No, TORMERENMessageBox.Show("Closed", "T", MessageBoxButtons.YesNo, TORMERENMessageBoxIcon.Question));

            // With popups suppressed no box appears and Show answers at once: Yes for YesNo and
            // Ignore for AbortRetryIgnore. The static flag is switched back in finally so later
            // tests see boxes again.
            CommonUtils.SuppressPopups = true;
            try
            {
                Assert.Equal(DialogResult.Yes, TORMERENMessageBox.Show("Quiet", "T", MessageBoxButtons.YesNo, TORMERENMessageBoxIcon.Question));
                Assert.Equal(DialogResult.Ignore, TORMERENMessageBox.Show("Quiet", "T", MessageBoxButtons.AbortRetryIgnore, TORMERENMessageBoxIcon.Error));
            }
            finally { CommonUtils.SuppressPopups = false; }
        }

        [Fact]
        public void Console_TrimsToThresholdAboveMaxLines_ColoursLines_MenuHidesKinds_SavesAndLogs_RaisesInput()
        {
            // A new temp folder serves as the log root; its locked subfolder is created up front.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "locked"));
            using (var console = new TORMERENConsole())
            {
                // colourAt selects one character to read its colour, so every call also moves the
                // selection.
                Func<int, int> colourAt = index => { console.ConsoleTextBox.Select(index, 1); return console.ConsoleTextBox.SelectionColor.ToArgb(); };
                string typed = null;
                console.OnConsoleInput += (s, e) => typed = e.Input;
                console.BaseLocalLogPath = dir;
                console.Show();
                console.WriteLine(TORMERENConsole.LineType.Error, (object)null, "bad");
                // Each write is followed by WaitFor until the text appears, rather than asserting
                // straight after the write.
                Ex.WaitFor(() => console.ConsoleText.Contains("bad"));
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), colourAt(0));
                console.WriteLine(TORMERENConsole.LineType.External, (object)null, "ok");
                Ex.WaitFor(() => console.ConsoleText.Contains("ok"));
                // Adding a line of another kind leaves earlier colouring alone: the Error line
                // stays red at index 0 and the External line is dark green.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), colourAt(0));
                Assert.Equal(System.Drawing.Color.DarkGreen.ToArgb(), colourAt(console.ConsoleTextBox.Text.IndexOf("ok")));

                // Menu items 1 to 4 toggle line kinds. Clicking all four hides every kind written
                // so far, so the text empties. Clicking 1, 3 and 4 again brings back Error,
                // External and Info, but Warning stays hidden.
                var menu = ((KryptonContextMenuItems)console.ConsoleTextBox.KryptonContextMenu.Items[0]).Items.OfType<KryptonContextMenuItem>().ToArray();
                console.WriteLine(TORMERENConsole.LineType.Warning, (object)null, "w");
                console.WriteLine(TORMERENConsole.LineType.Info, (object)null, "i");
                Ex.WaitFor(() => console.ConsoleText.Contains("Info"));
                for (int i = 1; i <= 4; i++)
                    menu[i].PerformClick();
                Assert.Equal("", console.ConsoleText);
                foreach (int i in new[] { 1, 3, 4 })
                    menu[i].PerformClick();
                // Lines shown again carry their kind name and a tab as a prefix.
                Assert.Equal("Error:\tbad\nExternal:\tok\nInfo:\ti\n".Replace("\n", Environment.NewLine), console.ConsoleText);

                console.Clear();
                console.MaxLines = 3;
                console.LowerMaxLinesThreshold = 2;
                for (int i = 1; i <= 3; i++)
                    console.WriteLine("line " + i);
                Ex.WaitFor(() => console.ConsoleText.Contains("line 3"));
                Assert.StartsWith("line 1", console.ConsoleText);
                console.WriteLine(TORMERENConsole.LineType.Error, "", "line 4");
                Ex.WaitFor(() => console.ConsoleText.Contains("line 4"));
                Assert.Equal("line 3" + Environment.NewLine + "line 4" + Environment.NewLine, console.ConsoleText);
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), colourAt(7));
                console.WriteLine(TORMERENConsole.LineType.Warning, (object)null, "hidden");
                console.WriteLine("line 5");
                console.WriteLine("line 6");
                Ex.WaitFor(() => console.ConsoleText.Contains("line 6"));
                Assert.Equal("line 5" + Environment.NewLine + "line 6" + Environment.NewLine, console.ConsoleText);
                // The saved file must match the box text character for character.
                console.SaveToFile(Path.Combine(dir, "saved.txt"));
                Assert.Equal(console.ConsoleTextBox.Text, File.ReadAllText(Path.Combine(dir, "saved.txt")));

                // TypeInput drives the input box, and OnConsoleInput hands the typed text back
                // through e.Input.
                Ex.TypeInput(console, "help");
                Assert.Equal("help", typed);

                console.Clear();
                console.WriteLine(".omni..olog.a.txt.omni..olog.locked");
                console.WriteLineLiteral(".omni..olog.locked&lit");
                console.WriteLine(TORMERENConsole.LineType.Error, "", ".omni..olog.b.txt.omni.later");
                Ex.WaitFor(() => console.ConsoleText.Contains("later"));
                // The assertion shows that WriteLineLiteral prints its string exactly as given,
                // while WriteLine output is processed before display.
                Assert.Contains(".olog.locked" + Environment.NewLine + ".omni..olog.locked&lit", console.ConsoleText);
                // The private key handler is invoked by reflection with PageUp. Afterwards "later"
                // is still red, so the key leaves line colours unchanged.
                typeof(TORMERENConsole).GetMethod("tbInput_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(console, new object[] { null, new KeyEventArgs(Keys.PageUp) });
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), colourAt(console.ConsoleTextBox.Text.IndexOf("later")));
            }
            // Once the console is disposed, b.txt in the log folder holds only "later" and a line
            // break, the part of the Error line that followed its markers.
            Assert.Equal("later" + Environment.NewLine, File.ReadAllText(Path.Combine(dir, "b.txt")));
        }

        [Fact]
        public void SettingsPage_GridEditWritesObject_RowNamesWalkCategories_FileRoundTripKeepsInstance()
        {
            // RestoreDefaults gives a known starting object before the grid edits it.
            var settings = new Ex.ExampleSettings();
            settings.RestoreDefaults();
            using (var page = new TORMERENSettingsPage())
            {
                page.AddSettings(settings);
                page.Show();
                var grid = page.Controls.OfType<VisualHint.SmartPropertyGrid.PropertyGrid>().First();
                // Members named Hidden, Category and SubCategory must not appear as grid rows.
                Assert.Empty(grid.GetAllProperties().Cast<Property>().Where(p => new[] { "Hidden", "Category", "SubCategory" }.Contains(p.DisplayName)));
                // Setting the value through the grid writes straight to the bound object's
                // LineCount.
                grid.GetPropertyEnumeratorByDisplayName("Line Count").Property.Value.SetValue(25);
                Assert.Equal(25, settings.LineCount);
            }
            using (var grid = new VisualHint.SmartPropertyGrid.PropertyGrid())
            {
                // A hand-built grid with root category General, subcategory Geometry, and a row
                // shown as Box Width that is bound to LineCount.
                PropertyEnumerator general = grid.AppendRootCategory(0, "General");
                PropertyEnumerator width = grid.AppendProperty(grid.AppendSubCategory(general, 1, "Geometry"), 2, "Box Width", settings, "LineCount", "");
                // The display name walks up both categories, giving General.Geometry.Box Width.
                // The underlying name swaps in the bound property LineCount. The version without
                // categories gives Geometry.Box Width, dropping only the root. A row directly
                // under the root gives General.Box Label.
                Assert.Equal(new[] { "General.Geometry.Box Width", "General.Geometry.LineCount", "Geometry.Box Width", "General.Box Label" },
                    new[] { AttributeUtils.MakeNameFromProperty(width), AttributeUtils.MakeUnderlyingNameFromProperty(width),
                        AttributeUtils.MakeNameFromPropertyWithoutCategories(width),
                        AttributeUtils.MakeNameFromProperty(grid.AppendProperty(general, 3, "Box Label", settings, "Title", "")) });
                // Enumeration lists categories and rows in the order they were appended.
                Assert.Equal(new[] { "General", "Geometry", "Box Width", "Box Label" }, grid.GetAllPropertyEnumerators().Select(e => e.Property.DisplayName));
            }
            // The folder in this path is new and is not created by the test.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "settings.ini");
            settings.SaveToIniFile(file);
            settings.RestoreDefaults();
            // ReadFromIniFile fills the same instance, so the 25 set through the grid returns
            // after RestoreDefaults.
            settings.ReadFromIniFile(file);
            Assert.Equal(25, settings.LineCount);
            // Content that is not XML is ignored on read, and the values already in the object
            // stay.
            File.WriteAllText(file, "not xml");
            settings.ReadFromIniFile(file);
            Assert.Equal(25, settings.LineCount);
        }

        [Fact]
        public void Utilities_RejectBadValues()
        {
            var code = new FourCC("RIFF");
            Assert.Equal(0x46464952, code.IntValue);
            // A two-character array is rejected, and the code keeps RIFF.
            code.CharValue = new[] { 'a', 'b' };
            Assert.Equal("RIFF", code.ToString());
            // Like ignores case and uses * for any run; ? matches exactly one character, so "ab"
            // fails.
            Assert.True("report.xlsx".Like("*.XLSX"));
            Assert.False("ab.txt".Like("?.txt"));
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(ExpandableHDRColorAlpha));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under a culture whose decimal separator is a comma, parsing and printing still use
            // dots. Output drops the spaces of the input.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Assert.Equal("[1,0.5,0,1,4]", converter.ConvertToString(converter.ConvertFromString("[1, 0.5, 0, 1, 4]"))); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            // Input that cannot be parsed gives all five components as 0, Alpha included.
            Assert.Equal(0f, ((ExpandableHDRColorAlpha)converter.ConvertFromString("[-1,x]")).Alpha);
            Assert.Equal("[0,0,0,0,0]", converter.ConvertToString(converter.ConvertFromString("[-1,x]")));
            var label = new System.Windows.Forms.Label();
            // Tag is null, so the path Tag.Length cannot be followed; the call returns without
            // setting anything and Tag stays null.
            AttributeUtils.SetPropertyValue(label, "Tag.Length", "x");
            Assert.Null(label.Tag);
        }
    }
}
