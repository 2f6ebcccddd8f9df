/*
 * Builds and runs a themed message box. A static Show call creates the form and fills in the
 * caption, text and icon. It then makes only the requested buttons visible and enabled, optionally
 * replaces their captions, re-centres the button row and shows the form modally. Each button
 * handler stores its answer in a private result field and closes the form, and Show reads that
 * field after ShowDialog returns rather than using the dialog's return value. A second Show family
 * serves the Yes to All / No to All sets through a separate result field, and ShowModeless shows
 * an OK-only box without waiting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using System.Runtime.InteropServices;

namespace LorneTia
{
    /// <summary>
    /// Form whose nine buttons start hidden and disabled. The answer is kept in private fields, so
    /// outside callers get it through the static Show methods rather than from the instance.
    /// </summary>
    public class TORMERENMessageBox : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        private System.ComponentModel.IContainer components;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnOk;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnCancel;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnAbort;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnRetry;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnIgnore;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnNo;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnYes;
        private ComponentFactory.Krypton.Toolkit.KryptonRichTextBox tbMessage;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnNoToAll;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnYesToAll;
        private System.Windows.Forms.FlowLayoutPanel flpButtons;
        /// <summary>
        /// Answer returned by the MessageBoxButtons Show overload. InitializeButtons overwrites it
        /// with a fallback for each button set, so closing with the title-bar X returns that
        /// fallback, for example No for YesNo or Abort for AbortRetryIgnore.
        /// </summary>
        private System.Windows.Forms.DialogResult m_result = System.Windows.Forms.DialogResult.OK;
        /// <summary>
        /// Answer returned by the Yes to All Show overload. The Yes, No and Cancel handlers and the
        /// two to-All handlers write it, and that overload presets it to Cancel before showing.
        /// </summary>
        private DialogResultYesToAll m_yesToAllResult = DialogResultYesToAll.Yes;
        private System.Windows.Forms.PictureBox pbIcon;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
        /// <summary>
        /// Win32 call used by the Shown handler to bring this dialog's window to the foreground.
        /// </summary>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);	

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: every button is created hidden and disabled. The flow panel adds them
        /// in the order Abort, Retry, Ignore, Yes, No, Yes to All, No to All, OK, Cancel, which
        /// fixes their left-to-right order when visible. The message box is anchored on all sides,
        /// and the icon and button row are anchored to the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TORMERENMessageBox));
            this.btnOk = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnAbort = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnRetry = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnIgnore = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnNo = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnYes = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.tbMessage = new ComponentFactory.Krypton.Toolkit.KryptonRichTextBox();
            this.btnNoToAll = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnYesToAll = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.flpButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(885, 3);
            this.btnOk.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(120, 30);
            this.btnOk.TabIndex = 7;
            this.btnOk.Values.Text = "OK";
            this.btnOk.Visible = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(1011, 3);
            this.btnCancel.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 30);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Values.Text = "Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnAbort.Enabled = false;
            this.btnAbort.Location = new System.Drawing.Point(3, 3);
            this.btnAbort.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(120, 30);
            this.btnAbort.TabIndex = 0;
            this.btnAbort.Values.Text = "&Abort";
            this.btnAbort.Visible = false;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRetry.Enabled = false;
            this.btnRetry.Location = new System.Drawing.Point(129, 3);
            this.btnRetry.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(120, 30);
            this.btnRetry.TabIndex = 1;
            this.btnRetry.Values.Text = "&Retry";
            this.btnRetry.Visible = false;
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // btnIgnore
            // 
            this.btnIgnore.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnIgnore.Enabled = false;
            this.btnIgnore.Location = new System.Drawing.Point(255, 3);
            this.btnIgnore.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Size = new System.Drawing.Size(120, 30);
            this.btnIgnore.TabIndex = 2;
            this.btnIgnore.Values.Text = "&Ignore";
            this.btnIgnore.Visible = false;
            this.btnIgnore.Click += new System.EventHandler(this.btnIgnore_Click);
            // 
            // btnNo
            // 
            this.btnNo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnNo.Enabled = false;
            this.btnNo.Location = new System.Drawing.Point(507, 3);
            this.btnNo.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(120, 30);
            this.btnNo.TabIndex = 4;
            this.btnNo.Values.Text = "&No";
            this.btnNo.Visible = false;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnYes
            // 
            this.btnYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnYes.Enabled = false;
            this.btnYes.Location = new System.Drawing.Point(381, 3);
            this.btnYes.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(120, 30);
            this.btnYes.TabIndex = 3;
            this.btnYes.Values.Text = "&Yes";
            this.btnYes.Visible = false;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // tbMessage
            // 
            this.tbMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMessage.Location = new System.Drawing.Point(0, 0);
            this.tbMessage.Name = "tbMessage";
            this.tbMessage.ReadOnly = true;
            this.tbMessage.Size = new System.Drawing.Size(657, 339);
            this.tbMessage.TabIndex = 0;
            this.tbMessage.TabStop = false;
            this.tbMessage.Text = " ";
            // 
            // btnNoToAll
            // 
            this.btnNoToAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnNoToAll.Enabled = false;
            this.btnNoToAll.Location = new System.Drawing.Point(759, 3);
            this.btnNoToAll.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnNoToAll.Name = "btnNoToAll";
            this.btnNoToAll.Size = new System.Drawing.Size(120, 30);
            this.btnNoToAll.TabIndex = 6;
            this.btnNoToAll.Values.Text = "No to All";
            this.btnNoToAll.Visible = false;
            this.btnNoToAll.Click += new System.EventHandler(this.btnNoToAll_Click);
            // 
            // btnYesToAll
            // 
            this.btnYesToAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnYesToAll.Enabled = false;
            this.btnYesToAll.Location = new System.Drawing.Point(633, 3);
            this.btnYesToAll.MinimumSize = new System.Drawing.Size(0, 30);
            this.btnYesToAll.Name = "btnYesToAll";
            this.btnYesToAll.Size = new System.Drawing.Size(120, 30);
            this.btnYesToAll.TabIndex = 5;
            this.btnYesToAll.Values.Text = "Yes to All";
            this.btnYesToAll.Visible = false;
            this.btnYesToAll.Click += new System.EventHandler(this.btnYesToAll_Click);
            // 
            // flpButtons
            // 
            this.flpButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpButtons.AutoSize = true;
            this.flpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpButtons.BackColor = System.Drawing.Color.Transparent;
            this.flpButtons.Controls.Add(this.btnAbort);
            this.flpButtons.Controls.Add(this.btnRetry);
            this.flpButtons.Controls.Add(this.btnIgnore);
            this.flpButtons.Controls.Add(this.btnYes);
            this.flpButtons.Controls.Add(this.btnNo);
            this.flpButtons.Controls.Add(this.btnYesToAll);
            this.flpButtons.Controls.Add(this.btnNoToAll);
            this.flpButtons.Controls.Add(this.btnOk);
            this.flpButtons.Controls.Add(this.btnCancel);
            this.flpButtons.Location = new System.Drawing.Point(41, 345);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Size = new System.Drawing.Size(1134, 36);
            this.flpButtons.TabIndex = 20;
            this.flpButtons.WrapContents = false;
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.tbMessage);
            this.kryptonPanel1.Controls.Add(this.flpButtons);
            this.kryptonPanel1.Controls.Add(this.pbIcon);
            this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Size = new System.Drawing.Size(657, 384);
            this.kryptonPanel1.TabIndex = 21;
            // 
            // pbIcon
            // 
            this.pbIcon.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.pbIcon.BackColor = System.Drawing.Color.Transparent;
            this.pbIcon.Location = new System.Drawing.Point(0, 348);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(32, 32);
            this.pbIcon.TabIndex = 4;
            this.pbIcon.TabStop = false;
            // 
            // TORMERENMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(657, 384);
            this.Controls.Add(this.kryptonPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(448, 168);
            this.Name = "TORMERENMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TORMERENMessageBox";
            this.Load += new System.EventHandler(this.TORMERENMessageBox_Load);
            this.Shown += new System.EventHandler(this.TORMERENMessageBox_Shown);
            this.SizeChanged += new System.EventHandler(this.TORMERENMessageBox_SizeChanged);
            this.flpButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            this.kryptonPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Reads and writes the message text box directly; the static Show methods set the same
        /// control without going through this property.
        /// </summary>
        public string Message 
        {
            get { return this.tbMessage.Text; }
            set { this.tbMessage.Text = value; }
        }

        public TORMERENMessageBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Centres again when the form loads, in addition to the CenterParent start position set in
        /// InitializeComponent.
        /// </summary>
        private void TORMERENMessageBox_Load(object sender, EventArgs e)
        {
            this.CenterToParent();
        }

        /// <summary>
        /// Shown fires after the form first appears, when its Handle exists, so the window can be
        /// pushed to the foreground.
        /// </summary>
        private void TORMERENMessageBox_Shown(object sender, EventArgs e)
        {
            SetForegroundWindow(this.Handle);
        }

        /// <summary>
        /// Makes the buttons for one MessageBoxButtons set visible and enabled and sets the Enter
        /// (AcceptButton) and Esc (CancelButton) targets. It also sets m_result to the answer
        /// reported if the dialog closes without a button click. An unlisted value leaves every
        /// button hidden and m_result unchanged.
        /// </summary>
        public void InitializeButtons(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    this.btnAbort.Enabled = true;
                    this.btnAbort.Visible = true;

                    this.btnRetry.Enabled = true;
                    this.btnRetry.Visible = true;

                    this.btnIgnore.Enabled = true;
                    this.btnIgnore.Visible = true;

                    // Closing by the title bar in this set reports Abort.
                    this.m_result = System.Windows.Forms.DialogResult.Abort;

                    this.AcceptButton = this.btnRetry;
                    this.CancelButton = this.btnIgnore;

                    break;

                case MessageBoxButtons.OK:
                    this.btnOk.Enabled = true;
                    this.btnOk.Visible = true;

                    this.m_result = System.Windows.Forms.DialogResult.OK;
                    // One button serves both keys, so Enter and Esc both click OK.
                    this.CancelButton = this.AcceptButton = this.btnOk;

                    break;

                case MessageBoxButtons.OKCancel:
                    this.btnOk.Enabled = true;
                    this.btnOk.Visible = true;

                    this.btnCancel.Enabled = true;
                    this.btnCancel.Visible = true;

                    this.m_result = System.Windows.Forms.DialogResult.Cancel;

                    this.AcceptButton = this.btnOk;
                    this.CancelButton = this.btnCancel;

                    break;

                case MessageBoxButtons.RetryCancel:
                    this.btnRetry.Enabled = true;
                    this.btnRetry.Visible= true;

                    this.btnCancel.Enabled = true;
                    this.btnCancel.Visible = true;

                    this.m_result = System.Windows.Forms.DialogResult.Cancel;

                    this.AcceptButton = this.btnRetry;
                    this.CancelButton = this.btnCancel;


                    break;

                case MessageBoxButtons.YesNo:
                    this.btnYes.Enabled = true;
                    this.btnYes.Visible = true;

                    this.btnNo.Enabled = true;
                    this.btnNo.Visible = true;

                    // Without a click, YesNo reports No, the same answer as its Esc target.
                    this.m_result = System.Windows.Forms.DialogResult.No;

                    this.AcceptButton = this.btnYes;
                    this.CancelButton = this.btnNo;

                    break;

                case MessageBoxButtons.YesNoCancel:
                    this.btnYes.Enabled = true;
                    this.btnYes.Visible = true;

                    this.btnNo.Enabled = true;
                    this.btnNo.Visible = true;

                    this.btnCancel.Enabled = true;
                    this.btnCancel.Visible = true;

                    this.m_result = System.Windows.Forms.DialogResult.Cancel;

                    this.AcceptButton = this.btnYes;
                    this.CancelButton = this.btnCancel;

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Main modal entry point. The text and icon are set before any suppression check, and the
        /// buttons are enabled before their captions are replaced. UpdateSize runs after both so
        /// the row is centred on its final contents. The answer is copied from m_result inside the
        /// using block, before the form is disposed.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(string message,
            string caption,
            System.Windows.Forms.MessageBoxButtons buttons,
            string[] buttonText,
            TORMERENMessageBoxIcon icon)
        {
            System.Windows.Forms.DialogResult dlgResult;

            // The using block disposes the form on every exit, including the early suppressed-mode
            // return.
            using (TORMERENMessageBox tormerenMessageBox = new TORMERENMessageBox())
            {
                tormerenMessageBox.Text = caption;
                tormerenMessageBox.tbMessage.Text = message;
                tormerenMessageBox.UpdateIcon(icon);

                // In suppressed mode the message still goes to the console, prefixed with the
                // class name.
                if (CommonUtils.SuppressPopups)
                {
                    System.Console.WriteLine("TORMERENMessageBox: " + message);
                }             

                // Suppressed mode returns a fixed answer for each set without showing the form.
                // For example, YesNo gives Yes, RetryCancel gives Cancel, AbortRetryIgnore gives
                // Ignore, and an unknown set gives OK. These answers differ from the
                // close-without-click fallbacks set in InitializeButtons.
                if (CommonUtils.SuppressPopups)
                {
                    switch (buttons)
                    {
                        case MessageBoxButtons.AbortRetryIgnore:
                            dlgResult = System.Windows.Forms.DialogResult.Ignore;
                            break;

                        case MessageBoxButtons.OK:
                            dlgResult = System.Windows.Forms.DialogResult.OK;
                            break;

                        case MessageBoxButtons.OKCancel:
                            dlgResult = System.Windows.Forms.DialogResult.OK;
                            break;

                        case MessageBoxButtons.RetryCancel:
                            dlgResult = System.Windows.Forms.DialogResult.Cancel;
                            break;

                        case MessageBoxButtons.YesNo:
                            dlgResult = System.Windows.Forms.DialogResult.Yes;
                            break;

                        case MessageBoxButtons.YesNoCancel:
                            dlgResult = System.Windows.Forms.DialogResult.Yes;
                            break;

                        default:
                            dlgResult = System.Windows.Forms.DialogResult.OK;
                            break;
                    }

                    return dlgResult;
                }

                tormerenMessageBox.InitializeButtons(buttons);

                if (CommonUtils.SuppressPopups)
                {
                    return System.Windows.Forms.DialogResult.OK;
                }

                // A null or empty buttonText array leaves the designer captions in place, which
                // the shorter Show overloads rely on by passing null.
                tormerenMessageBox.SetButtonText(buttons, buttonText);

                tormerenMessageBox.UpdateSize();

                // The return value of ShowDialog is not used, because the clicked handler has
                // already stored the answer in m_result before calling Close.
                tormerenMessageBox.ShowDialog();

                dlgResult = tormerenMessageBox.m_result;
            }

            return dlgResult;
        }

        /// <summary>
        /// Shows an OK-only box and returns at once without reporting an answer. The form is not in
        /// a using block because it must stay open after this call. A modeless WinForms form is
        /// disposed when it is closed.
        /// </summary>
        public static void ShowModeless(string message,
                                            string caption,                                            
                                            TORMERENMessageBoxIcon icon)
        {
            TORMERENMessageBox tormerenMessageBox = new TORMERENMessageBox();

            tormerenMessageBox.Text = caption;
            tormerenMessageBox.tbMessage.Text = message;
            tormerenMessageBox.UpdateIcon(icon);

            if (CommonUtils.SuppressPopups)
            {
                System.Console.WriteLine("TORMERENMessageBox: " + message);
            }

            if (CommonUtils.SuppressPopups)
            {
                tormerenMessageBox.Dispose();
                return;
            }

            tormerenMessageBox.InitializeButtons(MessageBoxButtons.OK);

            // Passes an explicit OK caption, the same text the designer already gives the button.
            tormerenMessageBox.SetButtonText(MessageBoxButtons.OK, new string[] { "OK" });

            tormerenMessageBox.UpdateSize();

            // Show returns immediately, so the m_result written by the OK handler is never read
            // for this form.
            tormerenMessageBox.Show();
        }

        /// <summary>
        /// Convenience overloads: each fills the missing arguments with an empty caption, the OK
        /// set, null captions or no icon, and forwards to the full MessageBoxButtons overload.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(string message)
        {
            return TORMERENMessageBox.Show(message, "", System.Windows.Forms.MessageBoxButtons.OK, null, TORMERENMessageBoxIcon.None);
        }
        
        public static System.Windows.Forms.DialogResult Show(string message, string caption)
        {
            return TORMERENMessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK, null, TORMERENMessageBoxIcon.None); 
        }

        public static System.Windows.Forms.DialogResult Show(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons)
        {
            return TORMERENMessageBox.Show(message, caption, buttons, null, TORMERENMessageBoxIcon.None); 
        }

        public static System.Windows.Forms.DialogResult Show(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, string[] buttonText)
        {
            return TORMERENMessageBox.Show(message, caption, buttons, buttonText, TORMERENMessageBoxIcon.None); 
        }

        public static System.Windows.Forms.DialogResult Show(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, TORMERENMessageBoxIcon icon)
        {
            return TORMERENMessageBox.Show(message, caption, buttons, null, icon); 
        }      

        /// <summary>
        /// Button handlers store their answer and close the form; ShowDialog then returns and the
        /// calling Show reads the stored field.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_result = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Cancel, Yes and No write both result fields because those buttons appear in both Show
        /// families, while OK, Abort, Retry and Ignore write only m_result.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_result = System.Windows.Forms.DialogResult.Cancel;
            this.m_yesToAllResult = DialogResultYesToAll.Cancel;
            this.Close();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_result = System.Windows.Forms.DialogResult.Abort;
            this.Close();
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_result = System.Windows.Forms.DialogResult.Retry;
            this.Close();
        }

        private void btnIgnore_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_result = System.Windows.Forms.DialogResult.Ignore;
            this.Close();
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_result = System.Windows.Forms.DialogResult.Yes;
            this.m_yesToAllResult = DialogResultYesToAll.Yes;
            this.Close();
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_result = System.Windows.Forms.DialogResult.No;
            this.m_yesToAllResult = DialogResultYesToAll.No;
            this.Close();
        }
       
        /// <summary>
        /// Copies caller captions onto the buttons by position, in the same order as their
        /// left-to-right layout. Missing entries keep their designer text and extra entries are
        /// ignored. For YesNoCancel with {"Save", "Discard"}, Yes becomes Save, No becomes Discard,
        /// and Cancel keeps its caption.
        /// </summary>
        private void SetButtonText(MessageBoxButtons buttons, string[] buttonText)
        {
            if (buttonText == null || buttonText.Length <= 0)
            {
                return;
            }

            int count = buttonText.Length;

            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    this.btnAbort.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnRetry.Text = buttonText[1];
                    }

                    if (count > 2)
                    {
                        this.btnIgnore.Text = buttonText[2];
                    }
                    break;

                case MessageBoxButtons.OK:
                    this.btnOk.Text = buttonText[0];
                    break;

                case MessageBoxButtons.OKCancel:
                    this.btnOk.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnCancel.Text = buttonText[1];
                    }
                    break;

                case MessageBoxButtons.RetryCancel:
                    this.btnRetry.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnCancel.Text = buttonText[1];
                    }
                    break;

                case MessageBoxButtons.YesNo:
                    this.btnYes.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnNo.Text = buttonText[1];
                    }
                    break;

                case MessageBoxButtons.YesNoCancel:
                    this.btnYes.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnNo.Text = buttonText[1];
                    }

                    if (count > 2)
                    {
                        this.btnCancel.Text = buttonText[2];
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Yes to All family: enables Yes, No and Cancel plus one or both to-All buttons, with
        /// Enter on Yes and Esc on Cancel, and returns m_yesToAllResult. Unlike the
        /// MessageBoxButtons overload, this one has no SuppressPopups branch and always calls
        /// ShowDialog.
        /// </summary>
        public static DialogResultYesToAll Show(string message,
                                                string caption,                                                
                                                MessageBoxYesToAllButtons buttons,
                                                string[] buttonText,
                                                TORMERENMessageBoxIcon icon)
        {
            DialogResultYesToAll dlgResult;

            using (TORMERENMessageBox tormerenMessageBox = new TORMERENMessageBox())
            {
                tormerenMessageBox.Text = caption;
                tormerenMessageBox.tbMessage.Text = message;
                tormerenMessageBox.UpdateIcon(icon);

                switch (buttons)
                {
                    case MessageBoxYesToAllButtons.YesToAll:
                        tormerenMessageBox.btnYes.Enabled = true;
                        tormerenMessageBox.btnYes.Visible = true;
                        
                        tormerenMessageBox.btnNo.Enabled = true;
                        tormerenMessageBox.btnNo.Visible = true;
                        
                        tormerenMessageBox.btnYesToAll.Enabled = true;
                        tormerenMessageBox.btnYesToAll.Visible = true;

                        tormerenMessageBox.btnCancel.Enabled = true;
                        tormerenMessageBox.btnCancel.Visible = true;

                        // Preset so that closing without a click reports Cancel rather than the
                        // field's initial value of Yes.
                        tormerenMessageBox.m_yesToAllResult = DialogResultYesToAll.Cancel;                                                
                        
                        tormerenMessageBox.AcceptButton = tormerenMessageBox.btnYes;
                        tormerenMessageBox.CancelButton = tormerenMessageBox.btnCancel;

                        break;

                    case MessageBoxYesToAllButtons.NoToAll:
                        tormerenMessageBox.btnYes.Enabled = true;
                        tormerenMessageBox.btnYes.Visible = true;

                        tormerenMessageBox.btnNo.Enabled = true;
                        tormerenMessageBox.btnNo.Visible = true;

                        tormerenMessageBox.btnNoToAll.Enabled = true;
                        tormerenMessageBox.btnNoToAll.Visible = true;

                        tormerenMessageBox.btnCancel.Enabled = true;
                        tormerenMessageBox.btnCancel.Visible = true;

                        tormerenMessageBox.m_yesToAllResult = DialogResultYesToAll.Cancel;

                        tormerenMessageBox.AcceptButton = tormerenMessageBox.btnYes;
                        tormerenMessageBox.CancelButton = tormerenMessageBox.btnCancel;

                        break;

                    case MessageBoxYesToAllButtons.YesToAllNoToAll:
                        tormerenMessageBox.btnYes.Enabled = true;
                        tormerenMessageBox.btnYes.Visible = true;

                        tormerenMessageBox.btnNo.Enabled = true;
                        tormerenMessageBox.btnNo.Visible = true;

                        tormerenMessageBox.btnYesToAll.Enabled = true;
                        tormerenMessageBox.btnYesToAll.Visible = true;

                        tormerenMessageBox.btnNoToAll.Enabled = true;
                        tormerenMessageBox.btnNoToAll.Visible = true;

                        tormerenMessageBox.btnCancel.Enabled = true;
                        tormerenMessageBox.btnCancel.Visible = true;

                        tormerenMessageBox.m_yesToAllResult = DialogResultYesToAll.Cancel;

                        tormerenMessageBox.AcceptButton = tormerenMessageBox.btnYes;
                        tormerenMessageBox.CancelButton = tormerenMessageBox.btnCancel;

                        break;

                    default:
                        break;
                }

                // Resolves to the MessageBoxYesToAllButtons overload of SetButtonText because of
                // the enum type of buttons.
                tormerenMessageBox.SetButtonText(buttons, buttonText);

                tormerenMessageBox.UpdateSize();

                tormerenMessageBox.ShowDialog();

                // Read before the using block disposes the form.
                dlgResult = tormerenMessageBox.m_yesToAllResult;
            }

            return dlgResult;
        }        

        /// <summary>
        /// Shorthand overloads that forward with null captions or no icon.
        /// </summary>
        public static DialogResultYesToAll Show(string message, string caption, MessageBoxYesToAllButtons buttons)
        {
            return TORMERENMessageBox.Show(message, caption, buttons, null, TORMERENMessageBoxIcon.None);
        }

        public static DialogResultYesToAll Show(string message, string caption, MessageBoxYesToAllButtons buttons, string[] buttonText)
        {
            return TORMERENMessageBox.Show(message, caption, buttons, buttonText, TORMERENMessageBoxIcon.None);
        }

        public static DialogResultYesToAll Show(string message, string caption, MessageBoxYesToAllButtons buttons, TORMERENMessageBoxIcon icon)
        {
            return TORMERENMessageBox.Show(message, caption, buttons, null, icon);
        }

        /// <summary>
        /// The to-All handlers write only m_yesToAllResult, because those buttons are made visible
        /// only by the Yes to All Show overload.
        /// </summary>
        private void btnNoToAll_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_yesToAllResult = DialogResultYesToAll.NoToAll;
            this.Close();
        }

        private void btnYesToAll_Click(object sender, EventArgs e)
        {
            // handle design mode, this gets called when closing windows in visual studio
            if (CommonUtils.DesignMode) return;

            this.m_yesToAllResult = DialogResultYesToAll.YesToAll;
            this.Close();
        }

        /// <summary>
        /// Uses the same positional mapping as the other SetButtonText, following the visible
        /// order. In YesToAllNoToAll the five slots are Yes, No, Yes to All, No to All and Cancel,
        /// so a three-entry array renames Yes, No and Yes to All and leaves the other two
        /// unchanged.
        /// </summary>
        private void SetButtonText(MessageBoxYesToAllButtons buttons, string[] buttonText)
        {
            if (buttonText == null || buttonText.Length <= 0)
            {
                return;
            }

            int count = buttonText.Length;

            switch (buttons)
            {
                case MessageBoxYesToAllButtons.YesToAll:
                    this.btnYes.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnNo.Text = buttonText[1];
                    }

                    if (count > 2)
                    {
                        this.btnYesToAll.Text = buttonText[2];
                    }

                    if (count > 3)
                    {
                        this.btnCancel.Text = buttonText[3];
                    }

                    break;

                case MessageBoxYesToAllButtons.NoToAll:
                    this.btnYes.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnNo.Text = buttonText[1];
                    }

                    if (count > 2)
                    {
                        this.btnNoToAll.Text = buttonText[2];
                    }

                    if (count > 3)
                    {
                        this.btnCancel.Text = buttonText[3];
                    }
                    break;

                case MessageBoxYesToAllButtons.YesToAllNoToAll:
                    this.btnYes.Text = buttonText[0];

                    if (count > 1)
                    {
                        this.btnNo.Text = buttonText[1];
                    }

                    if (count > 2)
                    {
                        this.btnYesToAll.Text = buttonText[2];
                    }

                    if (count > 3)
                    {
                        this.btnNoToAll.Text = buttonText[3];
                    }

                    if (count > 4)
                    {
                        this.btnCancel.Text = buttonText[4];
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Re-centres the button row whenever the form's size changes, including when the user
        /// resizes it.
        /// </summary>
        private void TORMERENMessageBox_SizeChanged(object sender, EventArgs e)
        {
            // handle design mode, this gets called when this form is being created in Visual Studio
            if (CommonUtils.DesignMode) return;

            UpdateSize();
        }

        /// <summary>
        /// Centres the flow panel horizontally and keeps its vertical position, but never lets it
        /// start left of the icon's right edge plus a 2-pixel gap.
        /// </summary>
        private void UpdateSize()
        {
            // Uses the outer form Width, which includes the borders. With Width 657 and two
            // visible buttons taking 252 pixels (120 plus a 3-pixel margin on each side per
            // button), X = 328 - 126 = 202.
            Point newLocation = new Point(this.Width / 2 - this.flpButtons.Width / 2, this.flpButtons.Location.Y );

            // Clamp example: at the 448-pixel minimum width with five buttons (about 630 wide), X
            // = 224 - 315 = -91, so X becomes 0 + 32 + 2 = 34.
            if (newLocation.X < this.pbIcon.Location.X + this.pbIcon.Width + 2)
            {
                newLocation.X = this.pbIcon.Location.X + this.pbIcon.Width + 2;
            }

            this.flpButtons.Location = newLocation;
        }

        #region Message Box Icon

        /// <summary>
        /// Sets both the window icon and the picture beside the buttons. None clears only the
        /// picture, so the window keeps the icon loaded from resources in InitializeComponent. An
        /// unlisted value changes nothing.
        /// </summary>
        public void UpdateIcon(TORMERENMessageBoxIcon icon)
        {
            switch (icon)
            {
                case TORMERENMessageBoxIcon.None:
                    {
                        this.pbIcon.Image = null;
                        break;
                    }

                case TORMERENMessageBoxIcon.Application:
                    {
                        this.Icon = System.Drawing.SystemIcons.Application;
                        // ToBitmap creates a new bitmap on each call, so calling this again
                        // replaces the picture with a fresh image.
                        this.pbIcon.Image = System.Drawing.SystemIcons.Application.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Asterisk:
                    {
                        this.Icon = System.Drawing.SystemIcons.Asterisk;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Asterisk.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Error:
                    {
                        this.Icon = System.Drawing.SystemIcons.Error;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Error.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Exclamation:
                    {
                        this.Icon = System.Drawing.SystemIcons.Exclamation;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Exclamation.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Hand:
                    {
                        this.Icon = System.Drawing.SystemIcons.Hand;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Hand.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Information:
                    {
                        this.Icon = System.Drawing.SystemIcons.Information;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Information.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Question:
                    {
                        this.Icon = System.Drawing.SystemIcons.Question;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Question.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Shield:
                    {
                        this.Icon = System.Drawing.SystemIcons.Shield;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Shield.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.Warning:
                    {
                        this.Icon = System.Drawing.SystemIcons.Warning;
                        this.pbIcon.Image = System.Drawing.SystemIcons.Warning.ToBitmap();
                        break;
                    }

                case TORMERENMessageBoxIcon.WinLogo:
                    {
                        this.Icon = System.Drawing.SystemIcons.WinLogo;
                        this.pbIcon.Image = System.Drawing.SystemIcons.WinLogo.ToBitmap();
                        break;
                    }

                // The last three cases use images from the project resources rather than system
                // icons, with a separate large image for the picture box.
                case TORMERENMessageBoxIcon.Sync:
                    {
                        this.Icon = LorneTia.Properties.Resources.obsidian_doc_sync;
                        this.pbIcon.Image = LorneTia.Properties.Resources.obsidian_doc_sync_large;
                        break;
                    }

                case TORMERENMessageBoxIcon.CheckOut:
                    {
                        this.Icon = LorneTia.Properties.Resources.obsidian_doc_check_out;
                        this.pbIcon.Image = LorneTia.Properties.Resources.obsidian_doc_check_out_large;
                        break;
                    }

                case TORMERENMessageBoxIcon.AlreadyCheckedOut:
                    {
                        this.Icon = LorneTia.Properties.Resources.locked;
                        this.pbIcon.Image = LorneTia.Properties.Resources.locked_large;
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }
        #endregion
    }
}
