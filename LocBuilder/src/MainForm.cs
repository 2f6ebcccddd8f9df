/*
 * Main window of the workbook-to-string-table tool: a ribbon for commands, a read-only output log,
 * and a polling build loop. A one-second UI timer scans the source folder for .xlsx files whose
 * last write time is newer than their export cache entry and queues them. A BackgroundWorker takes
 * files from the queue one at a time, calls ExcelConverter.ConvertFile, records the export time in
 * Program.ExportCache, and marshals progress messages back to the UI thread through BeginInvoke.
 * IsRunning gates the timer. TriggerRun creates a fresh worker and finish event; TriggerStop
 * cancels the worker and blocks until the worker's finally block sets that event. BuildQueue and
 * Program.ExportCache are shared by both threads and are locked around access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using LorneTia;
using LorneTia.UI;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;

namespace LocBuilder
{
    /// <summary>
    /// Main form that owns the ribbon commands, the output window, the polling timer and the
    /// background build worker; the constructor publishes the instance through Instance.
    /// </summary>
    public class MainForm : KryptonForm
    {

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbon kryptonRibbon1;
        private ComponentFactory.Krypton.Toolkit.ButtonSpecAny btnspAbout;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem appButtonMenuItemExit;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonTab krtHome;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup kryptonRibbonGroupBuild;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple kryptonRibbonGroupTriple2;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton krgbtnRun;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonTab krtTools;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup krgOptions;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple kryptonRibbonGroupTriple1;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton settingsButton;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton themeButton;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton projectSettingsButton;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup kryptonRibbonGroup1;
        /// <summary>
        /// Each item in this menu carries a numeric Tag string that themeCommand_Execute maps to a
        /// Krypton palette mode.
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenu themeContextMenu;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems kryptonContextMenuItems1;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem1;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem2;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem3;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem4;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem6;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem7;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem8;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem9;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem10;
        private ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem kryptonContextMenuItem11;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple kryptonRibbonGroupTriple3;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton krgbtnClearOutput;
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton krgbtnRebuildAll;
        private ComponentFactory.Krypton.Toolkit.KryptonManager kryptonManager;
        /// <summary>
        /// The output window is read-only; text reaches it through OutputMessage,
        /// OutputPartialMessage and the clear button.
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonRichTextBox krtbOutputWindow;

        /// <summary>
        /// The components container holds the KryptonManager created with it; child controls are
        /// disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the Home tab (Build and Display groups) and the Tools tab (Options group), wires
        /// every click handler, docks the output window under the ribbon, and hooks the Load, Shown
        /// and FormClosing handlers. All theme items share one handler and differ only by Tag.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.kryptonRibbon1 = new ComponentFactory.Krypton.Ribbon.KryptonRibbon();
            this.btnspAbout = new ComponentFactory.Krypton.Toolkit.ButtonSpecAny();
            this.appButtonMenuItemExit = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.krtHome = new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab();
            this.kryptonRibbonGroupBuild = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple2 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this.krgbtnRun = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.krgbtnRebuildAll = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroup1 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple3 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this.krgbtnClearOutput = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.krtTools = new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab();
            this.krgOptions = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple1 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this.settingsButton = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.themeButton = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.themeContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.kryptonContextMenuItems1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this.kryptonContextMenuItem1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem2 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem3 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem4 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem6 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem7 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem8 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem9 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem10 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem11 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.projectSettingsButton = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this.krtbOutputWindow = new ComponentFactory.Krypton.Toolkit.KryptonRichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonRibbon1)).BeginInit();
            this.SuspendLayout();
            // 
            // kryptonRibbon1
            // 
            this.kryptonRibbon1.AllowButtonSpecToolTips = true;
            this.kryptonRibbon1.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecAny[] {
            this.btnspAbout});
            this.kryptonRibbon1.InDesignHelperMode = true;
            this.kryptonRibbon1.Name = "kryptonRibbon1";
            this.kryptonRibbon1.QATLocation = ComponentFactory.Krypton.Ribbon.QATLocation.Hidden;
            this.kryptonRibbon1.RibbonAppButton.AppButtonMenuItems.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
            this.appButtonMenuItemExit});
            this.kryptonRibbon1.RibbonAppButton.AppButtonShowRecentDocs = false;
            this.kryptonRibbon1.RibbonShortcuts.ToggleKeyboardAccess1 = System.Windows.Forms.Keys.None;
            this.kryptonRibbon1.RibbonShortcuts.ToggleKeyboardAccess2 = System.Windows.Forms.Keys.None;
            this.kryptonRibbon1.RibbonTabs.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab[] {
            this.krtHome,
            this.krtTools});
            this.kryptonRibbon1.SelectedContext = null;
            this.kryptonRibbon1.SelectedTab = this.krtHome;
            this.kryptonRibbon1.Size = new System.Drawing.Size(695, 115);
            this.kryptonRibbon1.TabIndex = 1;
            // 
            // btnspAbout
            // 
            this.btnspAbout.Image = global::LocBuilder.Properties.Resources.information;
            this.btnspAbout.ToolTipImage = global::LocBuilder.Properties.Resources.information;
            this.btnspAbout.ToolTipTitle = "About Loc Builder";
            this.btnspAbout.UniqueName = "F0921850F60E4623ECA15DE1EDDAF972";
            this.btnspAbout.Click += new System.EventHandler(this.btnspAbout_Click);
            // 
            // appButtonMenuItemExit
            // 
            this.appButtonMenuItemExit.Text = "Exit";
            this.appButtonMenuItemExit.Click += new System.EventHandler(this.appButtonMenuItemExit_Click);
            // 
            // krtHome
            // 
            this.krtHome.Groups.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup[] {
            this.kryptonRibbonGroupBuild,
            this.kryptonRibbonGroup1});
            this.krtHome.KeyTip = "H";
            this.krtHome.Text = "Home";
            // 
            // kryptonRibbonGroupBuild
            // 
            this.kryptonRibbonGroupBuild.DialogBoxLauncher = false;
            this.kryptonRibbonGroupBuild.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
            this.kryptonRibbonGroupTriple2});
            this.kryptonRibbonGroupBuild.TextLine1 = "Build";
            // 
            // kryptonRibbonGroupTriple2
            // 
            this.kryptonRibbonGroupTriple2.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
            this.krgbtnRun,
            this.krgbtnRebuildAll});
            // 
            // krgbtnRun
            // 
            this.krgbtnRun.ImageLarge = global::LocBuilder.Properties.Resources.control_play_large;
            this.krgbtnRun.ImageSmall = global::LocBuilder.Properties.Resources.control_play;
            this.krgbtnRun.KeyTip = "V";
            this.krgbtnRun.TextLine1 = "Run";
            this.krgbtnRun.ToolTipBody = "Start processing out of date Excel files.";
            this.krgbtnRun.ToolTipImage = global::LocBuilder.Properties.Resources.control_play;
            this.krgbtnRun.ToolTipTitle = "Run";
            this.krgbtnRun.Click += new System.EventHandler(this.krgbtnRun_Click);
            // 
            // krgbtnRebuildAll
            // 
            this.krgbtnRebuildAll.ImageLarge = global::LocBuilder.Properties.Resources.rebuild_excel_large;
            this.krgbtnRebuildAll.ImageSmall = global::LocBuilder.Properties.Resources.rebuild_excel;
            this.krgbtnRebuildAll.TextLine1 = "Rebuild";
            this.krgbtnRebuildAll.TextLine2 = "All";
            this.krgbtnRebuildAll.ToolTipBody = "Force a rebuild of all Excel files.";
            this.krgbtnRebuildAll.ToolTipImage = global::LocBuilder.Properties.Resources.rebuild_excel;
            this.krgbtnRebuildAll.ToolTipTitle = "Rebuild All";
            this.krgbtnRebuildAll.Click += new System.EventHandler(this.krgbtnRebuildAll_Click);
            // 
            // kryptonRibbonGroup1
            // 
            this.kryptonRibbonGroup1.DialogBoxLauncher = false;
            this.kryptonRibbonGroup1.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
            this.kryptonRibbonGroupTriple3});
            this.kryptonRibbonGroup1.TextLine1 = "Display";
            // 
            // kryptonRibbonGroupTriple3
            // 
            this.kryptonRibbonGroupTriple3.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
            this.krgbtnClearOutput});
            // 
            // krgbtnClearOutput
            // 
            this.krgbtnClearOutput.ImageLarge = global::LocBuilder.Properties.Resources.clear_output_large;
            this.krgbtnClearOutput.ImageSmall = global::LocBuilder.Properties.Resources.clear_output;
            this.krgbtnClearOutput.TextLine1 = "Clear Output";
            this.krgbtnClearOutput.TextLine2 = "Window";
            this.krgbtnClearOutput.ToolTipBody = "Empty out all text from the output window.";
            this.krgbtnClearOutput.ToolTipImage = global::LocBuilder.Properties.Resources.clear_output;
            this.krgbtnClearOutput.ToolTipTitle = "Clear Output";
            this.krgbtnClearOutput.Click += new System.EventHandler(this.krgbtnClearOutput_Click);
            // 
            // krtTools
            // 
            this.krtTools.Groups.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup[] {
            this.krgOptions});
            this.krtTools.Text = "Tools";
            // 
            // krgOptions
            // 
            this.krgOptions.DialogBoxLauncher = false;
            this.krgOptions.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
            this.kryptonRibbonGroupTriple1});
            this.krgOptions.TextLine1 = "Options";
            // 
            // kryptonRibbonGroupTriple1
            // 
            this.kryptonRibbonGroupTriple1.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
            this.settingsButton,
            this.themeButton,
            this.projectSettingsButton});
            // 
            // settingsButton
            // 
            this.settingsButton.ImageLarge = global::LocBuilder.Properties.Resources.settings_large;
            this.settingsButton.ImageSmall = global::LocBuilder.Properties.Resources.settings_small;
            this.settingsButton.TextLine1 = "Preferences";
            this.settingsButton.ToolTipBody = "Edit user preferences.";
            this.settingsButton.ToolTipImage = global::LocBuilder.Properties.Resources.settings_small;
            this.settingsButton.ToolTipTitle = "Preferences";
            this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
            // 
            // themeButton
            // 
            this.themeButton.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.DropDown;
            this.themeButton.ImageLarge = global::LocBuilder.Properties.Resources.theme_large;
            this.themeButton.ImageSmall = global::LocBuilder.Properties.Resources.theme;
            this.themeButton.KryptonContextMenu = this.themeContextMenu;
            this.themeButton.TextLine1 = "Theme";
            this.themeButton.ToolTipBody = "Edit application appearance.";
            this.themeButton.ToolTipImage = global::LocBuilder.Properties.Resources.theme;
            this.themeButton.ToolTipTitle = "Theme";
            // 
            // themeContextMenu
            // 
            this.themeContextMenu.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
            this.kryptonContextMenuItems1});
            // 
            // kryptonContextMenuItems1
            // 
            this.kryptonContextMenuItems1.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
            this.kryptonContextMenuItem1,
            this.kryptonContextMenuItem2,
            this.kryptonContextMenuItem3,
            this.kryptonContextMenuItem4,
            this.kryptonContextMenuItem6,
            this.kryptonContextMenuItem7,
            this.kryptonContextMenuItem8,
            this.kryptonContextMenuItem9,
            this.kryptonContextMenuItem10,
            this.kryptonContextMenuItem11});
            // 
            // kryptonContextMenuItem1
            // 
            this.kryptonContextMenuItem1.Tag = "1";
            this.kryptonContextMenuItem1.Text = "Professional - System";
            this.kryptonContextMenuItem1.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem2
            // 
            this.kryptonContextMenuItem2.Tag = "2";
            this.kryptonContextMenuItem2.Text = "Professional - Office 2003";
            this.kryptonContextMenuItem2.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem3
            // 
            this.kryptonContextMenuItem3.Tag = "3";
            this.kryptonContextMenuItem3.Text = "Office 2007 - Blue";
            this.kryptonContextMenuItem3.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem4
            // 
            this.kryptonContextMenuItem4.Tag = "4";
            this.kryptonContextMenuItem4.Text = "Office 2007 - Silver";
            this.kryptonContextMenuItem4.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem6
            // 
            this.kryptonContextMenuItem6.Tag = "6";
            this.kryptonContextMenuItem6.Text = "Office 2010 - Blue";
            this.kryptonContextMenuItem6.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem7
            // 
            this.kryptonContextMenuItem7.Tag = "7";
            this.kryptonContextMenuItem7.Text = "Office 2010 - Silver";
            this.kryptonContextMenuItem7.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem8
            // 
            this.kryptonContextMenuItem8.Tag = "8";
            this.kryptonContextMenuItem8.Text = "Office 2010 - Black";
            this.kryptonContextMenuItem8.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem9
            // 
            this.kryptonContextMenuItem9.Tag = "9";
            this.kryptonContextMenuItem9.Text = "Sparkle - Blue";
            this.kryptonContextMenuItem9.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem10
            // 
            this.kryptonContextMenuItem10.Tag = "10";
            this.kryptonContextMenuItem10.Text = "Sparkle - Orange";
            this.kryptonContextMenuItem10.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // kryptonContextMenuItem11
            // 
            this.kryptonContextMenuItem11.Tag = "11";
            this.kryptonContextMenuItem11.Text = "Sparkle - Purple";
            this.kryptonContextMenuItem11.Click += new System.EventHandler(this.themeCommand_Execute);
            // 
            // projectSettingsButton
            // 
            this.projectSettingsButton.ImageLarge = global::LocBuilder.Properties.Resources.project_settings_large;
            this.projectSettingsButton.ImageSmall = global::LocBuilder.Properties.Resources.project_settings;
            this.projectSettingsButton.TextLine1 = "Project";
            this.projectSettingsButton.TextLine2 = "Settings";
            this.projectSettingsButton.ToolTipBody = "Edit settings for the project.";
            this.projectSettingsButton.ToolTipImage = global::LocBuilder.Properties.Resources.project_settings;
            this.projectSettingsButton.ToolTipTitle = "Project Settings";
            this.projectSettingsButton.Click += new System.EventHandler(this.projectSettingsButton_Click);
            // 
            // krtbOutputWindow
            // 
            this.krtbOutputWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.krtbOutputWindow.Location = new System.Drawing.Point(0, 115);
            this.krtbOutputWindow.Name = "krtbOutputWindow";
            this.krtbOutputWindow.ReadOnly = true;
            this.krtbOutputWindow.Size = new System.Drawing.Size(695, 455);
            this.krtbOutputWindow.StateNormal.Back.Color1 = System.Drawing.Color.White;
            this.krtbOutputWindow.StateNormal.Content.Color1 = System.Drawing.Color.White;
            this.krtbOutputWindow.TabIndex = 2;
            this.krtbOutputWindow.Text = "";
            // 
            // MainForm
            // 
            this.AllowButtonSpecToolTips = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(695, 570);
            this.Controls.Add(this.krtbOutputWindow);
            this.Controls.Add(this.kryptonRibbon1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "Loc Builder";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonRibbon1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set by the constructor to the most recently constructed form, so code outside the form
        /// can reach its public output methods.
        /// </summary>
        public static MainForm Instance { get; private set; }

        /// <summary>
        /// True from TriggerRun until TriggerStop; the timer scans only while it is set, and
        /// UpdateRibbon uses it to choose the Run or Stop face of the button.
        /// </summary>
        private bool IsRunning { get; set; }

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread alongside the ribbon handlers.
        /// </summary>
        private System.Windows.Forms.Timer FileWatchTimer { get; set; }

        /// <summary>
        /// Full paths of workbooks waiting for export. The timer fills it on the UI thread and the
        /// worker drains it, both under lock on the queue. The worker peeks, converts and only then
        /// dequeues, so the file being built stays at the head, and the timer skips scanning while
        /// anything is queued.
        /// </summary>
        private Queue<string> BuildQueue = new Queue<string>();

        /// <summary>
        /// Replaced by ResetBuildThread before every run, so each run gets a new, idle worker.
        /// </summary>
        private BackgroundWorker BuildWorker;

        /// <summary>
        /// Created unsignaled in TriggerRun, set in the worker's finally block, and waited on by
        /// TriggerStop.
        /// </summary>
        private AutoResetEvent BuildWorkerFinishedEvent;

        /// <summary>
        /// Exposes the form's palette manager to code outside the form.
        /// </summary>
        public KryptonManager KryptonManager
        {
            get { return kryptonManager; }
        }

        #endregion

        #region MainForm

        /// <summary>
        /// The timer is enabled at once, but Tick returns early until a run starts.
        /// ResetBuildThread creates a worker here so that FormClosing can call CancelAsync even
        /// when no run ever started.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            Instance = this;
            IsRunning = false;
            FileWatchTimer = new System.Windows.Forms.Timer();
            FileWatchTimer.Enabled = true;
            // 1000 ms gives one scan of the source folder per second.
            FileWatchTimer.Interval = 1000;
            FileWatchTimer.Tick += new EventHandler(FileWatchTimer_Tick);
            ResetBuildThread();
        }

        /// <summary>
        /// A saved layout is applied only if the file exists, so the first launch uses the designer
        /// layout; output colors always come from settings.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            string layoutFile = Path.Combine(Program.CONFIG_PATH, "layout.xml");
            if (File.Exists(layoutFile))
            {
                LocBuilderLayout.Load(this, layoutFile);
            }

            RefreshOutputWindowColors();
        }

        /// <summary>
        /// Prints the version, then either starts a run at once or, when either folder is blank,
        /// opens the project settings dialog. Saving the dialog in that path does not start a run;
        /// UpdateRibbon enables the Run button and the user starts it.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            System.Reflection.Assembly thisAssem = System.Reflection.Assembly.GetExecutingAssembly();
            System.Diagnostics.FileVersionInfo thisInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(thisAssem.Location);
            krtbOutputWindow.AppendText("Loc Builder " + thisInfo.ProductVersion);
            HideCaret(krtbOutputWindow.RichTextBox.Handle);

            UpdateRibbon();

            if (string.IsNullOrWhiteSpace(Program.LocBuilderSettings.SourceXlsxFolder) ||
                string.IsNullOrWhiteSpace(Program.LocBuilderSettings.ProjectRootFolder))
            {
                EditProjectSettings();

                if(string.IsNullOrWhiteSpace(Program.LocBuilderSettings.SourceXlsxFolder))
                {
                    OutputMessage("Warning: Source .xlsx folder is not set. Please update project settings.");
                }

                if (string.IsNullOrWhiteSpace(Program.LocBuilderSettings.ProjectRootFolder))
                {
                    OutputMessage("Warning: Project root folder is not set. Please update project settings.");
                    return;
                }
            }
            else
            {
                TriggerRun();
            }
        }

        /// <summary>
        /// Stops the timer and requests cancellation without waiting for the worker. Layout and
        /// settings are saved in separate try blocks, so a failed layout save still lets settings
        /// be saved; errors are only shown and the close goes ahead.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            FileWatchTimer.Enabled = false;
            BuildWorker.CancelAsync();

            try
            {
                LocBuilderLayout.Save(this, Path.Combine(Program.CONFIG_PATH, "layout.xml"));
            }
            catch (Exception exc)
            {
                KryptonMessageBox.Show("An error occurred saving layouts. " + exc.Message, "Shutdown Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            try
            {
                Program.SaveLocBuilderSettings();
            }
            catch (Exception exc)
            {
                KryptonMessageBox.Show("An error occurred saving settings. " + exc.Message, "Shutdown Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Controls and Helpers

        /// <summary>
        /// Updates run button image and states
        /// </summary>
        private void UpdateRibbon()
        {
            // Guards calls made before the designer has created the ribbon.
            if (kryptonRibbon1 == null) return;

            if (!IsRunning)
            {
                krgbtnRun.ImageLarge = LocBuilder.Properties.Resources.control_play_large;
                krgbtnRun.ImageSmall = LocBuilder.Properties.Resources.control_play;
                krgbtnRun.TextLine1 = "Run";

                krgbtnRun.ToolTipTitle = "Run";
                krgbtnRun.ToolTipBody = "Start processing out of date Excel files.";
                krgbtnRun.ToolTipImage = LocBuilder.Properties.Resources.control_play;
            }
            else
            {
                krgbtnRun.ImageLarge = LocBuilder.Properties.Resources.control_stop_large;
                krgbtnRun.ImageSmall = LocBuilder.Properties.Resources.control_stop;
                krgbtnRun.TextLine1 = "Stop";

                krgbtnRun.ToolTipTitle = "Stop";
                krgbtnRun.ToolTipBody = "Stop processing out of date Excel files.";
                krgbtnRun.ToolTipImage = LocBuilder.Properties.Resources.control_stop;
            }

            // The button is disabled while either folder setting is blank, whichever face it
            // shows.
            if (string.IsNullOrWhiteSpace(Program.LocBuilderSettings.SourceXlsxFolder) || 
                string.IsNullOrWhiteSpace(Program.LocBuilderSettings.ProjectRootFolder))
            {
                krgbtnRun.Enabled = false;
            }
            else
            {
                krgbtnRun.Enabled = true;
            }
        }

        /// <summary>
        /// Prints a message at the end of the output window
        /// </summary>
        /// <param name="message">Message to print</param>
        public void OutputMessage(string message)
        {
            // A message starts on a new line unless the window is empty, so the log never begins
            // with a blank line. OutputPartialMessage continues the current line, e.g. "Building
            // a.xlsx..." followed by "Complete." reads "Building a.xlsx...Complete.". Both touch
            // the control directly, so the worker calls them through BeginInvoke.
            if (krtbOutputWindow.Text.Length == 0)
            {
                krtbOutputWindow.AppendText(message);
                HideCaret(krtbOutputWindow.RichTextBox.Handle);
            }
            else
            {
                krtbOutputWindow.AppendText("\n" + message);
                HideCaret(krtbOutputWindow.RichTextBox.Handle);
            }            
        }

        /// <summary>
        /// Appends a message at the end of the output window but does not insert a new line
        /// </summary>
        /// <param name="message">Message to print</param>
        public void OutputPartialMessage(string message)
        {
            lock (krtbOutputWindow)
            {
                krtbOutputWindow.AppendText(message);
                HideCaret(krtbOutputWindow.RichTextBox.Handle);
            }
        }
        
        /// <summary>
        /// Triggers application exit
        /// </summary>
        private void appButtonMenuItemExit_Click(object sender, EventArgs e)
        {
            // Does nothing while CommonUtils.DesignMode is set.
            if (CommonUtils.DesignMode) return;
            Close();
        }

        /// <summary>
        /// Triggers edit of application settings
        /// </summary>
        private void settingsButton_Click(object sender, EventArgs e)
        {
            // Shows the generic settings page over the live settings object. OK writes settings to
            // disk; any other result re-reads Program.ConfigFile, replacing the in-memory values
            // with the stored ones. Output colors are refreshed in both cases.
            using (TORMERENSettingsPage appSettings = new TORMERENSettingsPage())
            {
                appSettings.AddSettings(Program.LocBuilderSettings);
                appSettings.ExpandAll();
                if (appSettings.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Program.SaveLocBuilderSettings();
                }
                else
                {
                    Program.LocBuilderSettings.ReadFromIniFile(Program.ConfigFile);
                }

                // Update the output window colors
                RefreshOutputWindowColors();
            }
        }

        /// <summary>
        /// Updates output window colors
        /// </summary>
        private void RefreshOutputWindowColors()
        {
            // Copies the background and font colors from user settings onto the output window.
            krtbOutputWindow.StateCommon.Back.Color1 = Program.LocBuilderSettings.OutputWindowBackgroundColor;
            krtbOutputWindow.StateCommon.Content.Color1 = Program.LocBuilderSettings.OutputWindowFontColor;
        }

        /// <summary>
        /// Disposes the previous worker and builds a new one that supports cancellation and runs
        /// ExportStringTablesWorker. It is called from the constructor and before every run.
        /// </summary>
        private void ResetBuildThread()
        {
            if (BuildWorker != null) BuildWorker.Dispose();
            BuildWorker = new BackgroundWorker();
            BuildWorker.WorkerSupportsCancellation = true;
            BuildWorker.DoWork += new DoWorkEventHandler(ExportStringTablesWorker);
        }

        /// <summary>
        /// Processes a click to an item on the theme dropdown
        /// </summary>
        private void themeCommand_Execute(object sender, EventArgs e)
        {
            KryptonContextMenuItem clickedMenuItem = sender as KryptonContextMenuItem;
            if (clickedMenuItem == null) return;

            // Tag "8" gives 8 and selects Office 2010 Black. A Tag that is not a string becomes
            // null, converts to 0, and falls to the default case, leaving the palette unchanged.
            int selectedTheme = Convert.ToInt32(clickedMenuItem.Tag as String);
            switch (selectedTheme)
            {
                default:
                    return;
                case 1:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.ProfessionalSystem;
                    return;
                case 2:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.ProfessionalOffice2003;
                    return;
                case 3:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Blue;
                    return;
                case 4:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Silver;
                    return;
                case 5:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Black;
                    return;
                case 6:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2010Blue;
                    return;
                case 7:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2010Silver;
                    return;
                case 8:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2010Black;
                    return;
                case 9:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.SparkleBlue;
                    return;
                case 10:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.SparkleOrange;
                    return;
                case 11:
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.SparklePurple;
                    return;
            }
        }

        /// <summary>
        /// Shows project settings dialog click
        /// </summary>
        private void projectSettingsButton_Click(object sender, EventArgs e)
        {
            EditProjectSettings();
        }

        /// <summary>
        /// Edits project settings
        /// </summary>
        private void EditProjectSettings()
        {
            // The three project values are copied only when the dialog returns OK, and written to
            // disk at once, so a cancelled Preferences dialog re-reads them. An active run is
            // stopped and started again after the change; the ribbon is refreshed whatever the
            // dialog result.
            using (ProjectSettingsDialog psDialog = new ProjectSettingsDialog())
            {
                if (psDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Program.LocBuilderSettings.ExportType = psDialog.ExportType;
                    Program.LocBuilderSettings.SourceXlsxFolder = psDialog.SourceXlsxFolder;
                    Program.LocBuilderSettings.ProjectRootFolder = psDialog.ProjectRootFolder;
                    Program.SaveLocBuilderSettings();

                    if (this.IsRunning)
                    {
                        TriggerStop();
                        TriggerRun();
                    }
                }
            }
            UpdateRibbon();
        }

        private void btnspAbout_Click(object sender, EventArgs e)
        {
            using (AboutDialog about = new AboutDialog())
            {
                about.ShowDialog();
            }
        }

        private void krgbtnClearOutput_Click(object sender, EventArgs e)
        {
            // After clearing, the next OutputMessage writes without a leading newline.
            krtbOutputWindow.Text = string.Empty;
        }

        /// <summary>
        /// Processes a click to the run or stop button
        /// </summary>
        private void krgbtnRun_Click(object sender, EventArgs e)
        {
            if (IsRunning) TriggerStop();
            else TriggerRun();
        }

        /// <summary>
        /// Creates the source folder if it is missing; if creation fails, the error is logged and
        /// the tool stays stopped. The project root folder is not checked here.
        /// </summary>
        private void TriggerRun()
        {
            if (!Directory.Exists(Program.LocBuilderSettings.SourceXlsxFolder))
            {
                try
                {
                    Directory.CreateDirectory(Program.LocBuilderSettings.SourceXlsxFolder);
                }
                catch (Exception exc)
                {
                    this.OutputMessage("ERROR: Could not create directory " + Program.LocBuilderSettings.SourceXlsxFolder + ". " + exc.Message);
                    return;
                }
            }
            
            IsRunning = true;

            // A new unsignaled event per run ties TriggerStop's wait to this run's worker.
            if (BuildWorkerFinishedEvent != null) BuildWorkerFinishedEvent.Dispose();
            this.BuildWorkerFinishedEvent = new AutoResetEvent(false);
            OutputMessage("Begin processing...");
            ResetBuildThread();
            BuildWorker.RunWorkerAsync();

            UpdateRibbon();
        }

        /// <summary>
        /// IsRunning is cleared first so the timer stops queueing files. The UI thread then blocks
        /// under a wait cursor until the worker's finally block signals. The worker checks for
        /// cancellation only between files, so a stop waits for the current conversion to end.
        /// Files still queued are kept and built on the next run.
        /// </summary>
        private void TriggerStop()
        {
            IsRunning = false;

            using (new TORMERENWaitCursor())
            {
                OutputMessage("Cancelling build process...");
                BuildWorker.CancelAsync();
                BuildWorkerFinishedEvent.WaitOne();
                OutputPartialMessage("Stopped.");
            }
            UpdateRibbon();
        }

        private void krgbtnRebuildAll_Click(object sender, EventArgs e)
        {
            // Stop processing
            OutputMessage("Rebuilding all...");
            // The timer is paused so no scan runs while the cache is being emptied.
            FileWatchTimer.Enabled = false;
            if (IsRunning) TriggerStop();

            // Clear all cache entries
            lock (Program.ExportCache)
            {
                // With no cache entries, every workbook has a null entry at the next scan and is
                // queued. Files already in BuildQueue stay there.
                Program.ExportCache.ExportEntries.Clear();
            }
            FileWatchTimer.Enabled = true;
            TriggerRun();
        }
        #endregion

        #region File Watch and Build Thread

        /// <summary>
        /// Checks for changes in Excel files
        /// </summary>
        private void FileWatchTimer_Tick(object sender, EventArgs args)
        {
            // Ensure everything is set and we are running
            if (!IsRunning) return;
            // A scan needs both folders set and the source folder present.
            if (string.IsNullOrWhiteSpace(Program.LocBuilderSettings.SourceXlsxFolder) ||
                string.IsNullOrWhiteSpace(Program.LocBuilderSettings.ProjectRootFolder)) 
                return;
            if (!Directory.Exists(Program.LocBuilderSettings.SourceXlsxFolder)) return;
            // Scanning waits until the worker has emptied the queue, so each scan starts from an
            // empty queue.
            if (BuildQueue.Count > 0) return;

            // Any exception, such as an unreadable folder, ends this scan silently; files queued
            // before it stay queued, and the next tick tries again.
            try
            {
                // Compare the time stamps for all excel files
                string[] files = Directory.GetFiles(Program.LocBuilderSettings.SourceXlsxFolder, "*.xlsx", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    // Excel creates "~$"-prefixed owner files next to open workbooks; these are
                    // skipped.
                    if (Path.GetFileName(file).StartsWith("~$")) continue;    // this is an active excel workbook lock file

                    ExportCacheData.ExportEntry exportEntry;
                    lock (Program.ExportCache)
                    {
                        exportEntry = Program.ExportCache.GetExportEntry(file);
                    }

                    // If time stamps are inconsistent, add this to the queue for processing
                    if (exportEntry == null || File.GetLastWriteTime(file) > exportEntry.LastExportedOn)
                    {
                        lock (BuildQueue)
                        {
                            if (!BuildQueue.Contains(file))
                            {
                                BuildQueue.Enqueue(file);
                            }
                        }
                    }
                }
            }
            catch { /* do nothing if some files could not be accessed */ }
        }

        /// <summary>
        /// Worker thread that exports out of date workbooks
        /// </summary>
        private void ExportStringTablesWorker(object sender, DoWorkEventArgs args)
        {
            // Loops until cancellation is requested. Each pass holds the queue lock while it peeks
            // at the head, converts the file if it still exists, updates the cache and dequeues
            // the file, then sleeps 100 ms outside the lock. A queued path that no longer exists
            // is dequeued with no message.
            BackgroundWorker bgWorker = sender as BackgroundWorker;
            try
            {
                while (!bgWorker.CancellationPending)
                {
                    // Ensure the queue has a pending file to be processed
                    lock (BuildQueue)
                    {
                        if (BuildQueue.Count > 0)
                        {
                            string filename = BuildQueue.Peek();
                            if (File.Exists(filename))
                            {
                                // Output progress message
                                if (!IsDisposed && !Disposing)
                                {
                                    // BeginInvoke posts the message without waiting, so a Stop
                                    // that blocks the UI thread until this worker ends cannot
                                    // deadlock; the IsDisposed and Disposing checks skip it
                                    // once the form is going away.
                                    BeginInvoke(new MethodInvoker(() =>
                                    {
                                        OutputMessage("Building " + Path.GetFileName(filename) + "...");
                                    }));
                                }

                                // Run the export
                                string errorMessage = String.Empty;
                                // ConvertFile reports success as its return value and passes
                                // failure text back through errorMessage; the settings are read on
                                // the worker thread.
                                bool success = ExcelConverter.ConvertFile(filename, Program.LocBuilderSettings.ProjectRootFolder,
                                    Program.LocBuilderSettings.ExportType, out errorMessage);

                                // Update the cache entry
                                try
                                {
                                    lock (Program.ExportCache)
                                    {
                                        // The cache records the workbook's last write time, either
                                        // in a new entry or over the old value; the timer compares
                                        // against this value.
                                        ExportCacheData.ExportEntry exportEntry = Program.ExportCache.GetExportEntry(filename);
                                        if (exportEntry == null)
                                        {
                                            exportEntry = new ExportCacheData.ExportEntry(filename, File.GetLastWriteTime(filename));
                                            Program.ExportCache.ExportEntries.Add(exportEntry);
                                        }
                                        else exportEntry.LastExportedOn = File.GetLastWriteTime(filename);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    if (!IsDisposed && !Disposing)
                                    {
                                        BeginInvoke(new MethodInvoker(() =>
                                        {
                                            OutputPartialMessage("Failed. Could not access last write time. " + exc.Message);
                                        }));
                                    }
                                    // The file is dequeued here, as the continue skips the
                                    // Dequeue below; the next scan queues it again.
                                    BuildQueue.Dequeue();
                                    continue;
                                }

                                // Output message about the status of this conversion
                                if (!bgWorker.CancellationPending && !IsDisposed && !Disposing)
                                {
                                    if (success)
                                    {
                                        BeginInvoke(new MethodInvoker(() =>
                                        {
                                            OutputPartialMessage("Complete.");
                                        }));
                                    }
                                    else
                                    {
                                        BeginInvoke(new MethodInvoker(() =>
                                        {
                                            OutputPartialMessage("Failed.");
                                            // The converter's error text goes on its own line
                                            // after "Failed.".
                                            OutputMessage(errorMessage);
                                        }));
                                    }
                                }
                            }
                            // The file is dequeued after processing, whether it was converted,
                            // failed or no longer exists.
                            BuildQueue.Dequeue();
                        }
                    }

                    // The sleep runs outside the lock so the UI thread can take the queue and
                    // cache locks between files.
                    Thread.Sleep(100);  // give the main thread additional time
                }
            }
            finally
            {
                // The event is set even if the loop throws, so TriggerStop's WaitOne returns in
                // every case.
                this.BuildWorkerFinishedEvent.Set();
            }
        }

        /// <summary>
        /// Win32 HideCaret on the rich text box's handle hides the blinking caret in the read-only
        /// log; each append calls it again.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);

        #endregion
    }
}
