// Stand-in for the Krypton toolkit (ComponentFactory.Krypton.Toolkit): the forms, controls, context
// menu items, palette manager and message box that LorneTia and LocBuilder name, on Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonForm : Form
    {
        /// <summary>
        /// Only stored: this form shows no button spec tooltips, unlike the Krypton form.
        /// </summary>
        public bool AllowButtonSpecToolTips { get; set; }
    }

    public class KryptonPanel : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class KryptonTextBox : TextBox { }

    /// <summary>The text of a Krypton button, written through to the button.</summary>
    public class ButtonValues
    {
        private readonly Control m_owner;
        public ButtonValues(Control owner) { m_owner = owner; }
        public string Text { get { return m_owner.Text; } set { m_owner.Text = value; } }
    }

    public class KryptonButton : Button
    {
        public KryptonButton() { Values = new ButtonValues(this); }
        public ButtonValues Values { get; private set; }
    }

    /// <summary>A colour pair of a palette state that sets the owner's colour when assigned.</summary>
    public class PaletteColor
    {
        private readonly Action<Color> m_set;
        private Color m_color1 = Color.Empty;
        public PaletteColor(Action<Color> set) { m_set = set; }
        public Color Color1 { get { return m_color1; } set { m_color1 = value; m_set(value); } }
    }

    public class PaletteInputControlTripleStates
    {
        public PaletteInputControlTripleStates(Control owner)
        {
            Back = new PaletteColor(c => owner.BackColor = c);
            Content = new PaletteColor(c => owner.ForeColor = c);
        }
        public PaletteColor Back { get; private set; }
        public PaletteColor Content { get; private set; }
    }

    public class KryptonRichTextBox : RichTextBox
    {
        public KryptonRichTextBox()
        {
            StateCommon = new PaletteInputControlTripleStates(this);
            StateNormal = new PaletteInputControlTripleStates(this);
        }
        public PaletteInputControlTripleStates StateCommon { get; private set; }
        public PaletteInputControlTripleStates StateNormal { get; private set; }
        public KryptonContextMenu KryptonContextMenu { get; set; }
        /// <summary>The inner rich text box; here the control itself.</summary>
        public RichTextBox RichTextBox { get { return this; } }
    }

    public abstract class KryptonContextMenuItemBase : Component { }

    public class KryptonContextMenuItemCollection : List<KryptonContextMenuItemBase> { }

    public class KryptonContextMenu : Component
    {
        public KryptonContextMenu() { Items = new KryptonContextMenuItemCollection(); }
        public KryptonContextMenuItemCollection Items { get; private set; }
    }

    public class KryptonContextMenuItems : KryptonContextMenuItemBase
    {
        public KryptonContextMenuItems() { Items = new KryptonContextMenuItemCollection(); }
        public KryptonContextMenuItemCollection Items { get; private set; }
    }

    public class KryptonContextMenuSeparator : KryptonContextMenuItemBase { }

    public class KryptonContextMenuItem : KryptonContextMenuItemBase
    {
        public string Text { get; set; }
        public object Tag { get; set; }
        public bool Checked { get; set; }
        public CheckState CheckState { get; set; }
        public event EventHandler Click;
        public void PerformClick() { if (Click != null) Click(this, EventArgs.Empty); }
    }

    public class ButtonSpecAny : Component
    {
        public Image Image { get; set; }
        public Image ToolTipImage { get; set; }
        public string ToolTipTitle { get; set; }
        public string UniqueName { get; set; }
        public event EventHandler Click;
        public void PerformClick() { if (Click != null) Click(this, EventArgs.Empty); }
    }

    public enum PaletteModeManager { ProfessionalSystem, ProfessionalOffice2003, Office2007Blue, Office2007Silver, Office2007Black, Office2010Blue, Office2010Silver, Office2010Black, SparkleBlue, SparkleOrange, SparklePurple }

    /// <summary>Holds the palette chosen for the application.</summary>
    public class KryptonManager : Component
    {
        public KryptonManager() { }
        public KryptonManager(IContainer container) { if (container != null) container.Add(this); }
        /// <summary>
        /// Only stored here. In Krypton, setting GlobalPaletteMode restyles every Krypton control
        /// that uses the global palette.
        /// </summary>
        public PaletteModeManager GlobalPaletteMode { get; set; }
    }

    public static class KryptonMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Shows the standard Windows Forms message box, where Krypton draws its own themed
            // dialog.
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
