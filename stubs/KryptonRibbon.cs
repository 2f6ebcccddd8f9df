/*
 * Stand-in for the Krypton ribbon (namespace ComponentFactory.Krypton.Ribbon), written from its
 * callers in LocBuilder. The ribbon is a plain Windows Forms strip docked at the top of its
 * form: once EndInit runs, the application menu items, every group button of every tab and the
 * button specs appear as ordinary buttons that raise the item's Click. A drop-down group button
 * opens its Krypton context menu's items as a plain menu instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Ribbon
{
	public enum QATLocation { Hidden, Above, Below }
	public enum GroupButtonType { Push, Check, DropDown, Split }

	public class KryptonRibbon : FlowLayoutPanel, ISupportInitialize
	{
		public KryptonRibbon() { Dock = DockStyle.Top; }

		public bool AllowButtonSpecToolTips { get; set; }
		public bool InDesignHelperMode { get; set; }
		/// <summary>
		/// QATLocation, SelectedContext and SelectedTab are only stored here. The strip lists every
		/// tab's buttons at once, whereas Krypton shows only the selected tab's groups.
		/// </summary>
		public QATLocation QATLocation { get; set; }
		public string SelectedContext { get; set; }
		public KryptonRibbonTab SelectedTab { get; set; }
		public List<ButtonSpecAny> ButtonSpecs { get; } = new List<ButtonSpecAny>();
		public List<KryptonRibbonTab> RibbonTabs { get; } = new List<KryptonRibbonTab>();
		public RibbonAppButton RibbonAppButton { get; } = new RibbonAppButton();
		public RibbonShortcuts RibbonShortcuts { get; } = new RibbonShortcuts();

		/// <summary>
		/// BeginInit does nothing and only EndInit builds the strip, so items added later appear
		/// only after another EndInit. The Krypton ribbon follows changes to its collections at any
		/// time.
		/// </summary>
		public void BeginInit() { }

		public void EndInit()
		{
			Controls.Clear();
			foreach (KryptonContextMenuItem item in RibbonAppButton.AppButtonMenuItems.OfType<KryptonContextMenuItem>())
				Controls.Add(PlainButton(item.Text, delegate { item.PerformClick(); }));
			foreach (KryptonRibbonTab tab in RibbonTabs)
			{
				Controls.Add(new Label { Text = tab.Text + ":", AutoSize = true, Margin = new Padding(8, 8, 0, 0) });
				foreach (KryptonRibbonGroup group in tab.Groups)
					foreach (KryptonRibbonGroupContainer container in group.Items)
						foreach (KryptonRibbonGroupButton button in container.Items)
							Controls.Add(button.View);
			}
			foreach (ButtonSpecAny spec in ButtonSpecs)
				Controls.Add(PlainButton(spec.ToolTipTitle, delegate { spec.PerformClick(); }));
		}

		private static Button PlainButton(string text, EventHandler click)
		{
			Button button = new Button { Text = text, AutoSize = true };
			button.Click += click;
			return button;
		}
	}

	public class RibbonAppButton
	{
		public List<KryptonContextMenuItemBase> AppButtonMenuItems { get; } = new List<KryptonContextMenuItemBase>();
		public bool AppButtonShowRecentDocs { get; set; }
	}

	public class RibbonShortcuts
	{
		public Keys ToggleKeyboardAccess1 { get; set; }
		public Keys ToggleKeyboardAccess2 { get; set; }
	}

	public class KryptonRibbonTab
	{
		public List<KryptonRibbonGroup> Groups { get; } = new List<KryptonRibbonGroup>();
		public string KeyTip { get; set; }
		public string Text { get; set; }
	}

	public class KryptonRibbonGroup
	{
		public bool DialogBoxLauncher { get; set; }
		public List<KryptonRibbonGroupContainer> Items { get; } = new List<KryptonRibbonGroupContainer>();
		public string TextLine1 { get; set; }
	}

	public abstract class KryptonRibbonGroupContainer
	{
		public List<KryptonRibbonGroupItem> Items { get; } = new List<KryptonRibbonGroupItem>();
	}

	public class KryptonRibbonGroupTriple : KryptonRibbonGroupContainer { }

	public abstract class KryptonRibbonGroupItem { }

	public class KryptonRibbonGroupButton : KryptonRibbonGroupItem
	{
		internal readonly Button View = new Button { AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText };
		private string m_textLine1 = String.Empty, m_textLine2 = String.Empty;

		public KryptonRibbonGroupButton()
		{
			View.Click += delegate
			{
				// A Split button acts as a push button here and a Check button never toggles. In
				// Krypton, a split button opens its menu from its arrow part and a check button
				// flips its checked state.
				if (ButtonType == GroupButtonType.DropDown && KryptonContextMenu != null)
					ShowMenu();
				else if (Click != null) Click(this, EventArgs.Empty);
			};
		}

		private void ShowMenu()
		{
			ContextMenuStrip strip = new ContextMenuStrip();
			foreach (KryptonContextMenuItemBase entry in KryptonContextMenu.Items)
			{
				KryptonContextMenuItems group = entry as KryptonContextMenuItems;
				foreach (KryptonContextMenuItem item in (group != null ? group.Items : new List<KryptonContextMenuItemBase> { entry }).OfType<KryptonContextMenuItem>())
					strip.Items.Add(item.Text, null, delegate { item.PerformClick(); });
			}
			strip.Show(View, new Point(0, View.Height));
		}

		public event EventHandler Click;
		public string TextLine1 { get { return m_textLine1; } set { m_textLine1 = value; View.Text = (m_textLine1 + " " + m_textLine2).Trim(); } }
		public string TextLine2 { get { return m_textLine2; } set { m_textLine2 = value; View.Text = (m_textLine1 + " " + m_textLine2).Trim(); } }
		public bool Enabled { get { return View.Enabled; } set { View.Enabled = value; } }
		public Image ImageSmall { get { return View.Image; } set { View.Image = value; } }
		public Image ImageLarge { get; set; }
		public Image ToolTipImage { get; set; }
		public string ToolTipTitle { get; set; }
		public string ToolTipBody { get; set; }
		public string KeyTip { get; set; }
		public GroupButtonType ButtonType { get; set; }
		public KryptonContextMenu KryptonContextMenu { get; set; }
	}
}
