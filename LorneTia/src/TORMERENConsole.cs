/*
 * Buffers log lines from any caller into a locked queue, then on a 30 ms timer tick moves them
 * into a stored line list and appends the visible ones to a rich text box in their kind's colour.
 * Once the stored list grows past MaxLines, the oldest lines are cut from both the list and the
 * box until LowerMaxLinesThreshold remain. Context-menu toggles per kind rebuild the whole view
 * from the stored list. Typed commands are raised through OnConsoleInput and kept in a
 * newest-first history that the arrow keys browse. Messages carrying ".omni." markers are also
 * parsed to open, write to and close a local log file under BaseLocalLogPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

using ComponentFactory.Krypton.Toolkit;

namespace LorneTia
{
    /// <summary>
    /// [slow operation] - console has upper limit of allowed Lines in the output window
    /// </summary>
    public class TORMERENConsole : KryptonForm
    {
        /// <summary>
        /// Raised on Return with the typed text, before that text is pushed to history and the box
        /// is cleared; it is not raised for empty input or when no handler is attached.
        /// </summary>
        public event ConsoleInputEventHandler OnConsoleInput;

        #region Const Variables
        private const int WM_USER = 0x400;
        /// <summary>
        /// AppendText sends this with wParam 1 to hide the output box's selection and with 0 to
        /// show it again around an append.
        /// </summary>
        private const int EM_HIDESELECTION = WM_USER + 63;
        #endregion

        #region DLL Imports
        /// <summary>
        /// Used only to send EM_HIDESELECTION to the output box's window handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        #endregion

        #region Designer
        private System.ComponentModel.IContainer components = null;
        private KryptonTextBox tbInput;
        private KryptonRichTextBox rtbOutput;
        private KryptonContextMenu contextMenuStrip1;
        private KryptonContextMenuItem clearConsoleToolStripMenuItem;
        private KryptonContextMenuItem showErrorsToolStripMenuItem;
        private KryptonContextMenuItem showWarningsToolStripMenuItem;
        private KryptonContextMenuItem showInfoToolStripMenuItem;
        private KryptonContextMenuItem showExternalToolStripMenuItem;
        private System.Windows.Forms.Timer timerUpdate;
        private KryptonContextMenuItems kryptonContextMenuItems1;
        private KryptonContextMenuSeparator kryptonContextMenuSeparator1;

        /// <summary>
        /// The designer container also holds timerUpdate, which was created with it, so disposing
        /// the container disposes the timer too. An open local log is flushed and closed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                HandleCloseLog(null);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the input box docked at the bottom, a read-only output box filling the rest, four
        /// kind toggles that start checked, and the 30 ms timer, which stays disabled until Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TORMERENConsole));
            this.tbInput = new KryptonTextBox();
            this.rtbOutput = new KryptonRichTextBox();
            this.contextMenuStrip1 = new KryptonContextMenu();
            this.kryptonContextMenuItems1 = new KryptonContextMenuItems();
            this.clearConsoleToolStripMenuItem = new KryptonContextMenuItem();
            this.kryptonContextMenuSeparator1 = new KryptonContextMenuSeparator();
            this.showErrorsToolStripMenuItem = new KryptonContextMenuItem();
            this.showWarningsToolStripMenuItem = new KryptonContextMenuItem();
            this.showInfoToolStripMenuItem = new KryptonContextMenuItem();
            this.showExternalToolStripMenuItem = new KryptonContextMenuItem();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // tbInput
            // 
            this.tbInput.Dock = DockStyle.Bottom;
            this.tbInput.Location = new Point(0, 177);
            this.tbInput.Name = "tbInput";
            this.tbInput.Size = new Size(637, 20);
            this.tbInput.TabIndex = 0;
            this.tbInput.KeyDown += new KeyEventHandler(this.tbInput_KeyDown);
            // 
            // rtbOutput
            // 
            this.rtbOutput.Dock = DockStyle.Fill;
            this.rtbOutput.KryptonContextMenu = this.contextMenuStrip1;
            this.rtbOutput.Location = new Point(0, 0);
            this.rtbOutput.Name = "rtbOutput";
            this.rtbOutput.ReadOnly = true;
            this.rtbOutput.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            this.rtbOutput.Size = new Size(637, 177);
            this.rtbOutput.TabIndex = 1;
            this.rtbOutput.Text = "";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new KryptonContextMenuItemBase[] {
            this.kryptonContextMenuItems1});
            // 
            // kryptonContextMenuItems1
            // 
            this.kryptonContextMenuItems1.Items.AddRange(new KryptonContextMenuItemBase[] {
            this.clearConsoleToolStripMenuItem,
            this.kryptonContextMenuSeparator1,
            this.showErrorsToolStripMenuItem,
            this.showWarningsToolStripMenuItem,
            this.showInfoToolStripMenuItem,
            this.showExternalToolStripMenuItem});
            // 
            // clearConsoleToolStripMenuItem
            // 
            this.clearConsoleToolStripMenuItem.Text = "Clear Console";
            this.clearConsoleToolStripMenuItem.Click += new EventHandler(this.clearConsoleToolStripMenuItem_Click);
            // 
            // showErrorsToolStripMenuItem
            // 
            this.showErrorsToolStripMenuItem.Checked = true;
            this.showErrorsToolStripMenuItem.CheckState = CheckState.Checked;
            this.showErrorsToolStripMenuItem.Text = "Show Errors";
            this.showErrorsToolStripMenuItem.Click += new EventHandler(this.showErrorsToolStripMenuItem_Click);
            // 
            // showWarningsToolStripMenuItem
            // 
            this.showWarningsToolStripMenuItem.Checked = true;
            this.showWarningsToolStripMenuItem.CheckState = CheckState.Checked;
            this.showWarningsToolStripMenuItem.Text = "Show Warnings";
            this.showWarningsToolStripMenuItem.Click += new EventHandler(this.showWarningsToolStripMenuItem_Click);
            // 
            // showInfoToolStripMenuItem
            // 
            this.showInfoToolStripMenuItem.Checked = true;
            this.showInfoToolStripMenuItem.CheckState = CheckState.Checked;
            this.showInfoToolStripMenuItem.Text = "Show Info";
            this.showInfoToolStripMenuItem.Click += new EventHandler(this.showInfoToolStripMenuItem_Click);
            // 
            // showExternalToolStripMenuItem
            // 
            this.showExternalToolStripMenuItem.Checked = true;
            this.showExternalToolStripMenuItem.CheckState = CheckState.Checked;
            this.showExternalToolStripMenuItem.Text = "Show External";
            this.showExternalToolStripMenuItem.Click += new EventHandler(this.showExternalToolStripMenuItem_Click);
            // 
            // timerUpdate
            // 
            this.timerUpdate.Interval = 30;
            this.timerUpdate.Tick += new EventHandler(this.timerUpdate_Tick);
            // 
            // TORMERENConsole
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(637, 197);
            this.Controls.Add(this.rtbOutput);
            this.Controls.Add(this.tbInput);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TORMERENConsole";
            this.Text = "Console";
            this.FormClosing += new FormClosingEventHandler(this.TORMERENConsole_FormClosing);
            this.Load += new EventHandler(this.TORMERENConsole_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Line Type
        /// <summary>
        /// Line color/type
        /// </summary>
        public enum LineType
        {
            /// <summary>
            /// Undefined is the default of LineData.m_type; GetLineColor and IsLineTypeEnabled both
            /// throw for it, so every written line needs one of the other four kinds.
            /// </summary>
            Undefined = 0,
            Info,
            Warning,
            Error,
            External
        }
        #endregion

        #region LineData
        /// <summary>
        /// Data for one Line of text
        /// </summary>
        private class LineData
        {
            public LineType m_type = LineType.Undefined;
            private string m_sender_storage = null;
            /// <summary>
            /// Each setter rebuilds the cached line text, so GetLine always reflects the last
            /// sender and message assigned.
            /// </summary>
            public string m_sender
            {
                get { return m_sender_storage; }
                set
                {
                    m_sender_storage = value;
                    RefreshLineStorage();
                }
            }
            private string m_message_storage = null;
            public string m_message
            {
                get { return m_message_storage; }
                set
                {
                    m_message_storage = value;
                    RefreshLineStorage();
                }
            }

            private string m_line_storage = null;
            /// <summary>
            /// With a sender, the line is sender, colon, tab, message and newline; for example,
            /// sender "Net" with message "up" gives "Net:\tup\n". With a null or empty sender it is
            /// just the message plus newline. A null message concatenates as empty text.
            /// </summary>
            private void RefreshLineStorage()
            {
                if (!string.IsNullOrEmpty(m_sender))
                {
                    m_line_storage = m_sender + ":\t" + m_message + "\n";
                }
                else
                {
                    m_line_storage = m_message + "\n";
                }
            }

            /// <summary>
            /// convert Line Type to text color
            /// </summary>
            /// <returns>color for Line</returns>
            public Color GetLineColor()
            {
                switch (m_type)
                {
                    case LineType.Info:
                    { return Color.Black; }
                    case LineType.Warning:
                    { return Color.DarkRed; }
                    case LineType.Error:
                    { return Color.Red; }
                    case LineType.External:
                    { return Color.DarkGreen; }
                    default:
                    { throw new Exception("Unknown Line type!"); }
                }
            }

            /// <summary>
            /// gets compiled text for Line data
            /// </summary>
            /// <returns></returns>
            public string GetLine()
            {
                // Returns the cached text, which stays null until the sender or message has been
                // assigned; WriteLine and WriteLineLiteral always assign both.
                return m_line_storage;
            }
        }
        #endregion
        #region Member Fields

        /// <summary>
        /// current position of input history
        /// </summary>
        private int m_historyPosition = -1;
        /// <summary>
        /// maximum lines of text allowed before forced trim
        /// </summary>
        private int m_maxLines = 1000;
        /// <summary>
        /// After a trim, this many newest lines remain; with the defaults, reaching 1001 stored
        /// lines keeps the last 900.
        /// </summary>
        private int m_lowerMaxLinesThreshold = 900;
        /// <summary>
        /// automatically scroll to newest text
        /// </summary>
        private bool m_scrollToNewText = true;

        /// <summary>
        /// all stored Line data
        /// </summary>
        private List<LineData> m_lineData = new List<LineData>();
        /// <summary>
        /// stores all of the history of inputs made
        /// </summary>
        private List<string> m_inputHistory = new List<string>();

        /// <summary>
        /// stores the history of log base messages
        /// </summary>
        private List<string> m_LoggingHistory = new List<string>();

        /// <summary>
        /// stores the queue of text to append on the next update
        /// </summary>
        private List<LineData> m_inputQueue = new List<LineData>();
        /// <summary>
        /// Guards m_lineData across the timer tick, Clear and SyncViewWithData; the tick is the
        /// only place that holds both locks, and it takes the queue lock first.
        /// </summary>
        private object m_oUpdateLock = new object();

        /// <summary>
        /// Read once from the process's current directory when the form is built; HandleOpenLog
        /// resolves relative log names against it.
        /// </summary>
        private string m_baseLocalLogPath = Directory.GetCurrentDirectory();
        #endregion

        /// <summary>
        /// The update timer is not started here but in Load, so lines written before the form loads
        /// wait in the queue.
        /// </summary>
        public TORMERENConsole()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only builds the line and queues it under the queue lock without touching the box, which
        /// is updated on the next timer tick. Marker handling runs when a local log is already
        /// open, so plain messages are copied into it, or when the message contains ".omni.". Any
        /// exception, including a failed log write, is swallowed.
        /// </summary>
        public void WriteLine(LineType type, string sender, string message)
        {
            try
            {
                LineData localLine = new LineData();
                localLine.m_type = type;
                localLine.m_sender = sender;
                localLine.m_message = message;
                lock (m_inputQueue)
                {
                    m_inputQueue.Add(localLine);
                    if (m_localLog != null || CheckForLogFileCommand(message))
                    {
                        HandleLocalLogMessage(message);
                    }
                }
            }
            catch (Exception) { }
        }

        public void WriteLine(LineType type, object sender, string message)
        {
            if (sender == null)
            {
                // A null sender falls back to the kind's name; for example, a Warning shows as
                // "Warning:\t" followed by the message.
                WriteLine(type, type.ToString(), message);
            }
            else
            {
                WriteLine(type, sender.ToString(), message);
            }
        }

        public void WriteLine(string message)
        {
            // An empty sender means the line gets no "sender:" prefix.
            WriteLine(LineType.Info, "", message);
        }

        public void WriteLineLiteral(string message)
        {
            WriteLineLiteral(LineType.Info, message);
        }

        /// <summary>
        /// The sender is null, so there is no prefix. Unlike WriteLine, an open local log receives
        /// this message only when it contains ".omni." markers.
        /// </summary>
        public void WriteLineLiteral(LineType type, string message)
        {
            try
            {
                LineData localLine = new LineData();
                localLine.m_type = type;
                localLine.m_sender = null;
                localLine.m_message = message;
                lock (m_inputQueue)
                {
                    m_inputQueue.Add(localLine);
                    if (CheckForLogFileCommand(message))
                    {
                        HandleLocalLogMessage(message);
                    }
                }
            }
            catch (Exception) { }
        }

        private void TrimToMaxLines()
        {
            try
            {
                // Trimming happens only when the count is strictly above MaxLines.
                if (m_lineData.Count > MaxLines)
                {
                    // firstIndex is the number of oldest lines to drop so that
                    // LowerMaxLinesThreshold remain; for example, 1001 lines with a threshold of
                    // 900 gives 101. The summed text length of the shown ones among those lines is
                    // cut from the front of the box, clamped to the box's length.
                    int firstIndex = Math.Max(0, m_lineData.Count - LowerMaxLinesThreshold);
                    int lengthCount = m_lineData.Take(firstIndex).Where(t => IsLineTypeEnabled(t.m_type)).Aggregate(0, (s, t) => s + t.GetLine().Length);

                    rtbOutput.Select(0, Math.Max(0, Math.Min(rtbOutput.TextLength, lengthCount)));
                    rtbOutput.SelectedText = "";

                    // The lines leave the list only after their lengths have been measured and the
                    // box text has been cut.
                    m_lineData.RemoveRange(0, firstIndex);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Queued lines that have not yet been drained are not cleared and still appear on the next
        /// tick.
        /// </summary>
        public void Clear()
        {
            lock (m_oUpdateLock)
            {
                m_lineData.Clear();
            }
            rtbOutput.Text = string.Empty;
        }

        public void Redraw()
        {
            // Invalidates and repaints the form and its child controls synchronously.
            Refresh();
        }

        /// <summary>
        /// This is bad and should not be called often.
        /// updates the view Lines to match the allowed Line types.
        /// </summary>
        private void SyncViewWithData()
        {
            // Rebuilds the box from every stored line, appending only kinds whose toggle is
            // checked, in their colours. Layout is suspended so the loop does not relayout per
            // line.
            this.rtbOutput.SuspendLayout();
            try
            {
                rtbOutput.Clear();
                lock (m_oUpdateLock)
                {
                    foreach (LineData currentLine in m_lineData)
                    {
                        if (IsLineTypeEnabled(currentLine.m_type))
                        {
                            AppendText(currentLine.GetLine(), currentLine.GetLineColor());
                        }
                    }
                }

                Refresh();
            }
            finally
            {
                this.rtbOutput.ResumeLayout();
            }
        }

        /// <summary>
        /// Return raises OnConsoleInput, inserts the text at the front of history, resets browsing
        /// and clears the box. Escape only clears the box.
        /// </summary>
        private void tbInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            switch (e.KeyData)
            {
                case Keys.Return:
                    {
                        if (tbInput.Text.Length <= 0)
                            return;

                        if (OnConsoleInput != null)
                        {
                            ConsoleInputEventArgs consoleEvent = new ConsoleInputEventArgs(tbInput.Text);
                            this.OnConsoleInput(this, consoleEvent);
                        }

                        m_inputHistory.Insert(0, tbInput.Text);
                        m_historyPosition = -1;
                        tbInput.Text = "";
                        break;
                    }
                case Keys.Escape:
                    {
                        tbInput.Text = "";
                        break;
                    }
                case Keys.Up:
                    {
                        // Position -1 means not browsing and 0 is the newest entry. With history
                        // ["c","b","a"], Up shows "c", then "b", then "a", and stops at the
                        // oldest.
                        if (m_historyPosition + 1 < m_inputHistory.Count)
                        {
                            m_historyPosition++;
                            tbInput.Text = m_inputHistory[m_historyPosition];
                        }
                        break;
                    }
                case Keys.Down:
                    {
                        // From position 1, Down shows the newer entry at 0; from 0 or -1 it leaves
                        // browsing and empties the box.
                        if (m_historyPosition > 0)
                        {
                            m_historyPosition--;
                            tbInput.Text = m_inputHistory[m_historyPosition];
                        }
                        else
                        {
                            m_historyPosition = -1;
                            tbInput.Text = "";
                        }
                        break;
                    }
                case Keys.PageUp:
                    {
                        // Appends every piece ever written to the local log to the output box
                        // text, one per line.
                        foreach (string s in m_LoggingHistory)
                        {
                            this.ConsoleTextBox.AppendText(s + "\n");
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }


        /// <summary>
        /// saves the current state of the console's output (less the input prompt) to a text file
        /// </summary>
        /// <param name="filename"></param>
        public void SaveToFile(string filename)
        {
            try
            {
                // The helper may return null, in which case nothing is written. The box text is
                // written with its own "\n" breaks, not the converted form that ConsoleText gives.
                // Any exception is shown in a message box instead of being thrown.
                using (FileStream fs = CommonUtils.CreateWriteStreamWarnReadOnly(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    if (fs != null)
                    {
                        StreamWriter sw = new StreamWriter(fs);
                        sw.Write(this.rtbOutput.Text);
                        sw.Close();
                    }
                }
            }
            catch (Exception e)
            {
                TORMERENMessageBox.Show(e.Message, "Save Failed", MessageBoxButtons.OK, TORMERENMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// checks to ensure Line type should be displayed
        /// </summary>
        /// <param name="type">type of Line preparing to write</param>
        /// <returns>true if Line should be displayed</returns>
        private bool IsLineTypeEnabled(LineType type)
        {
            // Maps each kind to its menu toggle and throws for Undefined, which stops the tick or
            // rebuild loop that is processing that line.
            switch (type)
            {
                case LineType.Info:
                    return this.showInfoToolStripMenuItem.Checked;
                case LineType.Warning:
                    return this.showWarningsToolStripMenuItem.Checked;
                case LineType.Error:
                    return this.showErrorsToolStripMenuItem.Checked;
                case LineType.External:
                    return this.showExternalToolStripMenuItem.Checked;
                default:
                    throw new Exception("Unknown Line type!");
            }
        }

        private void clearConsoleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            Clear();
        }

        /// <summary>
        /// Flips the toggle and rebuilds the view, so showing or hiding a kind also applies to
        /// lines already written.
        /// </summary>
        private void showErrorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            KryptonContextMenuItem menuItem = sender as KryptonContextMenuItem;
            if (menuItem == null)
                return;
            menuItem.Checked = !menuItem.Checked;
            
            SyncViewWithData();
        }

        private void showWarningsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            KryptonContextMenuItem menuItem = sender as KryptonContextMenuItem;
            if (menuItem == null)
                return;
            menuItem.Checked = !menuItem.Checked;

            SyncViewWithData();
        }

        private void showInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            KryptonContextMenuItem menuItem = sender as KryptonContextMenuItem;
            if (menuItem == null)
                return;
            menuItem.Checked = !menuItem.Checked;

            SyncViewWithData();
        }

        /// <summary>
        /// Sets a 200-pixel tab stop for the "sender:\t" prefix and starts the timer, so queued
        /// lines only start to appear once the form has loaded.
        /// </summary>
        private void TORMERENConsole_Load(object sender, EventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            int[] tabsInPixels = { 200 };
            rtbOutput.SelectionTabs = tabsInPixels;
            rtbOutput.Focus();

            timerUpdate.Enabled = true;
        }

        private void TORMERENConsole_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            // The window is always hidden. The close is cancelled unless it comes from
            // Application.Exit or Windows shutdown, so the form and its stored lines survive to be
            // shown again.
            this.Hide();

            // Don't allow FormClosing down a non-exiting program
            if(e.CloseReason != CloseReason.ApplicationExitCall &&
                    e.CloseReason != CloseReason.WindowsShutDown)
                e.Cancel = true;
        }

        private void showExternalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CommonUtils.DesignMode)
                return;

            KryptonContextMenuItem menuItem = sender as KryptonContextMenuItem;
            if (menuItem == null)
                return;
            menuItem.Checked = !menuItem.Checked;

            SyncViewWithData();
        }

        /// <summary>
        /// Takes the queue lock, then the update lock. It moves every queued line into the stored
        /// list, including hidden kinds so a later toggle can show them, appends the visible ones,
        /// then trims. An empty queue returns before the box is touched.
        /// </summary>
        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            if (CommonUtils.DesignMode)
            {
                return;
            }

            lock (m_inputQueue)
            {
                if(!m_inputQueue.Any())
                    return;
                lock (m_oUpdateLock)
                {
                    rtbOutput.SuspendLayout();
                    try
                    {
                        // With auto-scroll off, the box is invalidated once after the whole batch
                        // rather than per line.
                        bool bInvalidateAfterBatch = !m_scrollToNewText;
                        foreach (LineData currentLine in m_inputQueue)
                        {
                            m_lineData.Add(currentLine);

                            if (IsLineTypeEnabled(currentLine.m_type))
                            {
                                AppendText(currentLine.GetLine(), currentLine.GetLineColor());
                            }
                        }

                        if(bInvalidateAfterBatch)
                            rtbOutput.Invalidate();
                        TrimToMaxLines();
                    }
                    finally
                    {
                        rtbOutput.ResumeLayout();
                    }
                }
                // The queue is cleared while its lock is still held, so a writer cannot add a line
                // between processing and clearing.
                m_inputQueue.Clear();
            }
        }

        /// <summary>
        /// If auto-scroll is on or the caret is already at the end, it moves the caret to the end,
        /// scrolls there and appends. Otherwise it hides the selection, appends, restores the
        /// earlier caret and selection length and shows the selection again, so the reader's place
        /// is kept. In that case focus moves to the input box and returns only if the output box
        /// had it.
        /// </summary>
        private void AppendText(string text, Color color)
        {
            bool wasFocused = rtbOutput.Focused;
            int current = rtbOutput.SelectionStart;
            int selectionLength = rtbOutput.SelectionLength;
            
            bool bRedraw = true;
            if (m_scrollToNewText || current == rtbOutput.Text.Length)
            {
                bRedraw = false;
                rtbOutput.SelectionStart = rtbOutput.Text.Length;
                rtbOutput.ScrollToCaret();
            }
            else
            {
                bRedraw = true;
            }

            if (bRedraw)
            {
                if (wasFocused)
                    tbInput.Focus();

                //hide the selection until new text has been set correctly
                SendMessage(rtbOutput.Handle, EM_HIDESELECTION, 1, 0);
            }

            //write text to the end of the rich text box in the line's colour
            rtbOutput.Select(rtbOutput.TextLength, 0);
            rtbOutput.SelectionColor = color;
            rtbOutput.AppendText(text);

            if (bRedraw)
            {
                //reset the selection back to where it was
                rtbOutput.SelectionStart = current;
                rtbOutput.SelectionLength = selectionLength;

                //show the selection again
                SendMessage(rtbOutput.Handle, EM_HIDESELECTION, 0, 0);
                if (wasFocused)
                    rtbOutput.Focus();
            }
        }

        /// <summary>
        /// Gets the complete text in the console
        /// </summary>
        [Browsable(false)]
        public string ConsoleText
        {
            get
            {
                // Converts the box's "\n" breaks to the platform newline, "\r\n" on Windows.
                return rtbOutput.Text.Replace("\n", System.Environment.NewLine);
            }
        }

        /// <summary>
        /// Checked after each tick's batch has been appended, not on every write.
        /// </summary>
        public int MaxLines
        {
            get { return m_maxLines; }
            set { m_maxLines = value; }
        }

        public int LowerMaxLinesThreshold
        {
            get { return m_lowerMaxLinesThreshold; }
            set { m_lowerMaxLinesThreshold = value; }
        }

        /// <summary>
        /// When false, new text moves the view only if the caret already sits at the end of the
        /// box.
        /// </summary>
        public bool ScrollToNewText
        {
            get { return m_scrollToNewText; }
            set { m_scrollToNewText = value; }
        }

        /// <summary>
        /// Exposes the output box itself; the PageUp key writes through this property.
        /// </summary>
        public KryptonRichTextBox ConsoleTextBox
        {
            get { return rtbOutput; }
        }
        #region Logs
        /// <summary>
        /// An empty value is treated as "." when a log is opened.
        /// </summary>
        public string BaseLocalLogPath
        {
            get { return m_baseLocalLogPath; }
            set { m_baseLocalLogPath = value; }
        }

        /// <summary>
        /// True only for a non-null, non-empty message that contains the ".omni." separator.
        /// </summary>
        private bool CheckForLogFileCommand(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                if (message.Contains(".omni."))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The open log writer, or null; while it is non-null, WriteLine routes every message
        /// through marker handling.
        /// </summary>
        private StreamWriter m_localLog;
        private void HandleLocalLogMessage(string message)
        {
            // The split drops empty pieces, and the pieces are handled in order. For example,
            // "x.omni..olog.a.txt.omni.hi" gives "x", ".olog.a.txt" and "hi": "x" is written only
            // if a log is already open, then a.txt is opened and "hi" goes into it. The whole
            // message still appears on screen.
            string[] msgs = message.Split(new string[] { ".omni." }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < msgs.Length; i++)
            {
                if (msgs[i].StartsWith(".olog."))
                {
                    // Remove(0, 6) strips the six-character ".olog." or ".clog." marker, leaving
                    // its argument.
                    HandleOpenLog(msgs[i].Remove(0, 6));
                }
                else if (msgs[i].StartsWith(".clog."))
                {
                    HandleCloseLog(msgs[i].Remove(0, 6));
                }
                else
                {
                    if (m_localLog != null)
                    {
                        m_localLog.WriteLine(msgs[i]);
                        m_LoggingHistory.Add(msgs[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Only the text before the first '&amp;' is used, as a path resolved against the base
        /// folder. For example, with base C:\logs, "run\a.txt" becomes C:\logs\run\a.txt, while
        /// "..\a.txt" resolves to C:\a.txt, is outside, and is ignored so the current log stays
        /// open.
        /// </summary>
        private void HandleOpenLog(string s)
        {
            string[] sParams = s.Split(new char[] { '&' });
            string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(m_baseLocalLogPath) ? "." : m_baseLocalLogPath);
            string fullPath = Path.GetFullPath(Path.Combine(baseFolder, sParams[0]));

            if (!IsInsideFolder(baseFolder, fullPath))
            {
                return;
            }
            
            // Missing directories are created before any open log is closed. The new file is then
            // opened for appending, so earlier content is kept.
            if (!Directory.Exists(Path.GetDirectoryName(fullPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            }

            if (m_localLog != null)
            {
                m_localLog.Flush();
                m_localLog.Close();
                m_localLog = null;
            }

            m_localLog = new StreamWriter(fullPath, true);
        }

        private static bool IsInsideFolder(string baseFolder, string fullPath)
        {
            // One separator is appended to the trimmed base before a case-insensitive prefix test.
            // A sibling such as C:\logs2 therefore does not match C:\logs, and the base folder
            // itself does not count as inside.
            string prefix = baseFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Text after ".clog." is ignored, and closing when no log is open only leaves the writer
        /// null.
        /// </summary>
        private void HandleCloseLog(string s)
        {
            if (m_localLog != null)
            {
                m_localLog.Flush();
                m_localLog.Close();
            }

            m_localLog = null;
        }
        #endregion

        /// <summary>
        /// Puts the text in the input box without raising OnConsoleInput or touching history; it is
        /// sent only when Return is pressed.
        /// </summary>
        public void ReceiveInputBoxText(string command)
        {
            tbInput.Text = command;
        }
    }
}
