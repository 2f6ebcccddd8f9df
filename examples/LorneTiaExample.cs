/*
 * Drives each part of LorneTia in turn from Run. This covers the transaction manager, the message
 * box (closed by code through timers set before Show), the console window, the settings page with
 * its grid, the small utility helpers and the plug-in types. The parts that need a UI rely on
 * WinForms timers and Application.DoEvents to pump messages while a form is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LorneTia;
using LorneTia.PluginAPI;
using LorneTia.UI;
using VisualHint.SmartPropertyGrid;

namespace Examples
{
    /// <summary>
    /// Runs LorneTia's jobs: undo/redo, the message box (answered by code), the console, the settings
    /// page with grid lookups and layout states, the small utilities and the plug-in types.
    /// </summary>
    public static class LorneTiaExample
    {
        /// <summary>Adds its amount to a shared total; the type decides how the manager records it.</summary>
        public class AddTransaction : ITransaction
        {
            /// <summary>
            /// Static and never reset, so it is shared by every instance and every manager in
            /// Transactions, and its value carries over from one step to the next.
            /// </summary>
            public static int Total;
            private readonly int m_amount;
            private readonly TransactionType m_type;
            public AddTransaction(int amount, TransactionType type = TransactionType.Standard) { m_amount = amount; m_type = type; }
            /// <summary>
            /// Execute is the only place that sets Status to Success.
            /// </summary>
            public override void Execute() { Total += m_amount; Status = TransactionStatus.Success; }
            public override void Undo() { Total -= m_amount; }
            public override void Redo() { Total += m_amount; }
            public override string ToString() { return "Add " + m_amount; }
            public override TransactionType GetTransactionType { get { return m_type; } }
        }

        public class ExampleSettings : TORMERENSettings
        {
            /// <summary>
            /// Used by the settings page as the root category name, and the sub category below is
            /// the group inside it. Together they form the path "Example.General.Title" used later.
            /// </summary>
            public override string Category { get { return "Example"; } }
            public override string SubCategory { get { return "General"; } }
            /// <summary>
            /// The grid lookup and AttributeUtils both find this property through the name "Line
            /// Count".
            /// </summary>
            [DisplayName("Line Count")]
            public int LineCount { get; set; }
            [UserModified]
            public string Title { get; set; }
            [Browsable(false)]
            public string Hidden { get; set; }
            /// <summary>
            /// SettingsPage calls this before showing the page, so the grid starts at 10 and
            /// "Untitled".
            /// </summary>
            public override void RestoreDefaults() { LineCount = 10; Title = "Untitled"; }
        }

        public static void Run(string[] args)
        {
            Transactions();
            MessageBoxes();
            ConsoleWindow();
            SettingsPage();
            Utilities();
            Plugins();
        }

        static void Transactions()
        {
            var manager = new TransactionManager();
            manager.OnMessage += (s, e) => Console.WriteLine("  message: " + e.Message);
            manager.TransactionExecuted += (t, undo) => Console.WriteLine("  executed: " + t.ToString() + (undo ? " (undo)" : ""));
            manager.ExecuteTransaction(new AddTransaction(2));
            manager.ExecuteTransaction(new AddTransaction(3));
            // Total is 5 after adding 2 and 3. If Undo(1) undoes the last transaction, the total
            // drops to 2, and Redo(1) brings it back to 5.
            manager.Undo(1);
            Console.WriteLine("after undo: total {0}, undo {1}, redo {2}", AddTransaction.Total, manager.UndoCount, manager.RedoCount);
            manager.Redo(1);
            Console.WriteLine("after redo: total {0}, top {1}, clean {2}", AddTransaction.Total, manager.GetTopUndoCommandText(), manager.IsClean);
            // For each transaction type, a fresh manager runs one standard transaction, marks that
            // state clean, and then runs one transaction of the given type. The print shows how
            // that type affects IsClean and UndoCount.
            foreach (TransactionType type in Enum.GetValues(typeof(TransactionType)))
            {
                var m = new TransactionManager();
                m.ExecuteTransaction(new AddTransaction(1));
                m.CleanDirtyState();
                m.ExecuteTransaction(new AddTransaction(1, type));
                Console.WriteLine("{0}: clean {1}, undo {2}", type, m.IsClean, m.UndoCount);
            }
        }

        /// <summary>Clicks the named button of the message box once it is shown.</summary>
        public static void PressWhenShown(string buttonName)
        {
            // Searches all child controls by name; indexing [0] throws if no such button exists.
            WhenShown<TORMERENMessageBox>(box => ((Button)box.Controls.Find(buttonName, true)[0]).PerformClick());
        }

        /// <summary>Runs the action on the first visible form of the type once one is shown, e.g. a modal dialog.</summary>
        public static void WhenShown<T>(Action<T> action) where T : Form
        {
            // A WinForms timer ticks on the UI thread through the message loop, so it still fires
            // while a modal dialog is running its own loop.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                // Keeps ticking until a visible form of type T exists.
                if (form == null) return;
                // The timer is disposed before the action runs, so an action that shows another
                // modal form does not trigger it a second time.
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        static void MessageBoxes()
        {
            // Each press is armed before Show is called, because Show does not return until the
            // box is closed.
            PressWhenShown("btnCancel");
            Console.WriteLine("OKCancel, Cancel pressed: " + TORMERENMessageBox.Show("Save?", "Example", MessageBoxButtons.OKCancel, TORMERENMessageBoxIcon.Question));
            PressWhenShown("btnNo");
            Console.WriteLine("YesNo, No pressed: " + TORMERENMessageBox.Show("Overwrite?", "Example", MessageBoxButtons.YesNo, TORMERENMessageBoxIcon.Warning));
            PressWhenShown("btnYesToAll");
            Console.WriteLine("YesToAllNoToAll, Yes to All pressed: " + TORMERENMessageBox.Show("Replace all?", "Example", MessageBoxYesToAllButtons.YesToAllNoToAll, TORMERENMessageBoxIcon.Sync));
            foreach (TORMERENMessageBoxIcon icon in Enum.GetValues(typeof(TORMERENMessageBoxIcon)))
            {
                // A new press is armed for every icon, since each press stops its timer after one
                // use.
                PressWhenShown("btnOk");
                TORMERENMessageBox.Show(icon.ToString(), "Icon", MessageBoxButtons.OK, icon);
            }
            Console.WriteLine("every icon shown");
        }

        /// <summary>Pumps the message loop until the condition holds or the seconds pass.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 2)
        {
            // Each pass sleeps 50 ms, so the loop runs seconds × 20 times; the default of 2 gives
            // 40 passes, or about 2 s.
            for (int i = 0; i < seconds * 20 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>Types text into the console's input box and presses Return.</summary>
        public static void TypeInput(TORMERENConsole console, string text)
        {
            console.ReceiveInputBoxText(text);
            Control input = console.Controls.Find("tbInput", true)[0];
            // Calls the console's private key handler through reflection with Return, which has
            // the same effect as pressing the key in the input box.
            typeof(TORMERENConsole).GetMethod("tbInput_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(console, new object[] { input, new KeyEventArgs(Keys.Return) });
        }

        static void ConsoleWindow()
        {
            using (var console = new TORMERENConsole())
            {
                console.OnConsoleInput += (s, e) => Console.WriteLine("console input: " + e.Input);
                console.Show();
                foreach (TORMERENConsole.LineType type in new[] { TORMERENConsole.LineType.Info, TORMERENConsole.LineType.Warning, TORMERENConsole.LineType.Error, TORMERENConsole.LineType.External })
                    console.WriteLine(type, (object)null, "a line");
                // Pumps messages until the last line written appears in ConsoleText, or until 2 s
                // have passed.
                WaitFor(() => console.ConsoleText.Contains("External"));
                var box = console.ConsoleTextBox;
                foreach (string line in box.Lines.Where(l => l.Length > 0))
                {
                    // Selects the first character of each line in order to read its colour.
                    // IndexOf finds the first occurrence, so two identical lines would both report
                    // the first one's colour.
                    box.Select(box.Text.IndexOf(line), 1);
                    Console.WriteLine("console: {0} in {1}", line.Replace("\t", " "), box.SelectionColor.Name);
                }
                string file = Path.Combine(Path.GetTempPath(), "console.txt");
                console.SaveToFile(file);
                Console.WriteLine("saved {0} bytes", new FileInfo(file).Length);
                console.Clear();
                // Three lines are allowed, with a lower threshold of 2, and then five lines are
                // written. The print shows which lines remain.
                console.MaxLines = 3;
                console.LowerMaxLinesThreshold = 2;
                for (int i = 1; i <= 5; i++)
                    console.WriteLine("line " + i);
                WaitFor(() => console.ConsoleText.Contains("line 5"));
                Console.WriteLine("after MaxLines trim: " + console.ConsoleText.Replace(Environment.NewLine, " | "));
                TypeInput(console, "help");
            }
        }

        static void SettingsPage()
        {
            var settings = new ExampleSettings();
            settings.RestoreDefaults();
            using (var page = new TORMERENSettingsPage())
            {
                page.AddSettings(settings);
                page.ExpandAll();
                page.Show();
                // The grid is one of the page's direct controls.
                var grid = page.Controls.OfType<VisualHint.SmartPropertyGrid.PropertyGrid>().First();
                foreach (Property property in grid.GetAllProperties())
                    Console.WriteLine("grid row: " + property.DisplayName + (property.Value != null ? " = " + property.Value.DisplayString : ""));
                grid.GetPropertyEnumeratorByDisplayName("Line Count").Property.Value.SetValue(25);
                // The value is read from the settings object itself, to show whether an edit in
                // the grid reaches it.
                Console.WriteLine("after edit: LineCount = " + settings.LineCount);
                Console.WriteLine("by path Example.General.Title: " + grid.GetPropertyEnumeratorByHierarchicalPath("Example.General.Title").Property.Value.GetValue());

                string file = Path.Combine(Path.GetTempPath(), "layout_states.xml");
                // The grid's layout state is stored under the settings type, written to a file and
                // read back. The lookup then checks that a state is found for that type.
                PropertyGridUtils.SetLayoutStates(typeof(ExampleSettings), (PropertiesStates)grid.SavePropertiesStates(true));
                PropertyGridUtils.SaveLayoutStates(file);
                PropertyGridUtils.LoadLayoutStates(file);
                Console.WriteLine("layout states saved and loaded: " + (PropertyGridUtils.GetLayoutStates(typeof(ExampleSettings), grid) != null));
                var modified = PropertyGridUtils.FindUserModifiedAttribute(grid.GetPropertyEnumeratorByDisplayName("Title"));
                // Finds the property by its display name, not its member name.
                AttributeUtils.SetPropertyValue(settings, "Line Count", 30);
                Console.WriteLine("AttributeUtils by display name: Line Count = " + AttributeUtils.GetPropertyValue(settings, "Line Count"));
                Console.WriteLine("UserModifiedAttribute on Title: " + (modified == null ? "none" : modified.IsUserModified(settings, "Title").ToString()));
            }
        }

        static void Utilities()
        {
            var code = new FourCC("RIFF");
            // Prints the packed value in hex, then checks whether a FourCC built from that number
            // compares equal to the original.
            Console.WriteLine("FourCC RIFF = 0x{0:X8}, back to {1}, equals FourCC(int): {2}", code.IntValue, code, code == new FourCC(code.IntValue));
            code.CharValue = new[] { 'a', 'b' };
            Console.WriteLine("FourCC after a two-char value (ignored): " + code);
            var list = new List<string> { "a", "b", "a", "c" };
            Console.WriteLine("FindAllIndices a: " + string.Join(",", list.FindAllIndices("a")));
            Console.WriteLine("DistinctIndices: " + string.Join(" ", list.DistinctIndices().Select(g => "[" + string.Join(",", g) + "]")));
            var rows = new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6 } };
            Console.WriteLine("Transpose: " + string.Join(" ", rows.Transpose().Select(c => "[" + string.Join(",", c) + "]")));
            // The first case differs only in letter case, and the other two test whether ? matches
            // exactly one character.
            Console.WriteLine("Like: {0} {1} {2}", "report.xlsx".Like("*.XLSX"), "a.txt".Like("?.txt"), "ab.txt".Like("?.txt"));
            using (var box = new RichTextBox { Text = string.Join("\n", Enumerable.Range(1, 50)) })
            {
                box.SetScrollPosition(new System.Drawing.Point(0, 20));
                Console.WriteLine("RichTextBox scroll position: " + box.GetScrollPosition());
            }
            var data = new ReadOnlyData();
            data.headers.Add("Name");
            data.hash["Name"] = "value";
            Console.WriteLine("ReadOnlyData: {0} = {1}", data.headers[0], data.hash["Name"]);
            var converter = TypeDescriptor.GetConverter(typeof(ExpandableHDRColorAlpha));
            // Five numbers in brackets; the next line passes malformed text and prints the Alpha
            // it comes back with.
            var color = (ExpandableHDRColorAlpha)converter.ConvertFromString("[1, 0.5, 0, 1, 4]");
            Console.WriteLine("HDR colour: " + converter.ConvertToString(color));
            Console.WriteLine("HDR colour from bad text: " + ((ExpandableHDRColorAlpha)converter.ConvertFromString("[-1,x]")).Alpha);
            // Includes an empty string and a nested array to show how each is rendered.
            Console.WriteLine("collection converter: " + new MyExpandableCollectionConverter().ConvertToString(new object[] { "a", "", new[] { "b", "c" } }).Replace("\n", "|"));
        }

        static void Plugins()
        {
            int fired = 0;
            // The loop below plays the part of the dispatcher. Whenever the event is unlocked and
            // at least WaitTime (200 ms) has passed since LastTimeCalled, it stamps the time and
            // invokes the callback. It exits after the first call.
            var timed = new TimedEvent((s, e) => fired++, EventArgs.Empty, 200);
            while (fired == 0)
            {
                if (!timed.Locked && (DateTime.Now - timed.LastTimeCalled).TotalMilliseconds >= timed.WaitTime)
                {
                    timed.LastTimeCalled = DateTime.Now;
                    timed.Callback(null, timed.Args);
                }
                Thread.Sleep(10);
            }
            Console.WriteLine("TimedEvent fired after {0} ms or more", timed.WaitTime);
            var drop = new RegisteredDragDropFile("*.xlsx", f => Console.WriteLine("dropped " + f));
            // The drop callback is called directly with a file name, as a matching drop would call
            // it.
            drop.Callback("a.xlsx");
            Console.WriteLine("RegisteredDragDropFile: " + drop.Extension);
            var panes = new RegisteredPaneSet(ViewSubMenus.Art, "Palette", "Layers");
            Console.WriteLine("RegisteredPaneSet: {0} {1}", panes.Menu, string.Join(",", panes.PaneNames));
            var settings = new ExampleSettings();
            var registered = new RegisteredSettings(settings, (s, e) => { }, EventArgs.Empty);
            // Compared by reference.
            Console.WriteLine("RegisteredSettings holds the same object: " + (registered.Settings == settings));
        }
    }
}
