/*
 * Describes one menu entry a plugin adds: its label, click handler, the editor menu it hangs
 * under, a numeric group, and the ToolStripMenuItem that ends up on the menu. All values sit in
 * plain settable properties, with no validation.
 */
using System;
using System.Windows.Forms;

namespace LorneTia.PluginAPI
{
    /// <summary>
    /// A structure that holds a name for a new menu item,
    /// the event handler to raise if that item is clicked,
    /// the core menu to put it under, and the group
    /// to put it in.
    /// </summary>
    public struct RegisteredMenuItem
    {
        /// <summary>
        /// Backing field for the Name property.
        /// </summary>
        private string m_name;

        /// <summary>
        /// What function to call when this menu item
        /// is clicked.
        /// </summary>
        private EventHandler m_callbackEvent;

        /// <summary>
        /// What menu to put this menu item under.
        /// </summary>
        private EditorMenu m_anchor;

        /// <summary>
        /// What grouping to put this menu item under.
        /// </summary>
        private float m_group;

        /// <summary>
        /// A direct pointer to the menu item to create.
        /// </summary>
        private ToolStripMenuItem m_menuItem;

        /// <summary>
        /// The name to display that users see.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// The function that gets fired when this is clicked.
        /// </summary>
        public EventHandler CallbackEvent
        {
            get { return m_callbackEvent; }
            set { m_callbackEvent = value; }
        }

        /// <summary>
        /// Top menu or submenu this belongs to.
        /// </summary>
        public EditorMenu Anchor
        {
            get { return m_anchor; }
            set { m_anchor = value; }
        }

        /// <summary>
        /// Specific grouping this belongs to.
        /// </summary>
        public float Group
        {
            // Being a float, Group can take values such as 1.5 that lie between other group
            // numbers.
            get { return m_group; }
            set { m_group = value; }
        }

        /// <summary>
        /// The item to put on the menu in the end.
        /// </summary>
        public ToolStripMenuItem MenuItem
        {
            // Because this is a struct, assigning a RegisteredMenuItem copies its fields, and
            // setting a property on a copy, for example one read from a list, leaves the original
            // unchanged; the ToolStripMenuItem itself is a reference, so all copies point at the
            // same menu item.
            get { return m_menuItem; }
            set { m_menuItem = value; }
        }
    }
}
