/*
 * Names a group of panes and the View submenu they are listed under; a set built with no arguments
 * defaults to the Art submenu.
 */
using System;
using System.Collections.Generic;

namespace LorneTia.PluginAPI
{
    public class RegisteredPaneSet
    {
        /// <summary>
        /// Backing field for property PaneNames.
        /// </summary>
        private List<string> m_cPaneNames = new List<string>();

        /// <summary>
        /// Backing field for property Menu.
        /// </summary>
        private ViewSubMenus m_eMenu = ViewSubMenus.Art;

        /// <summary>
        /// Initializes an empty pane set.
        /// </summary>
        public RegisteredPaneSet()
        {
        }

        /// <summary>
        /// Initializes a pane set for the given menu with the given pane names.
        /// </summary>
        public RegisteredPaneSet(ViewSubMenus eMenu, params string[] cPaneNames)
        {
            m_eMenu = eMenu;
            // The params array may be empty, giving an empty set, but passing null explicitly
            // makes AddRange throw ArgumentNullException.
            m_cPaneNames.AddRange(cPaneNames);
        }

        /// <summary>
        /// The view submenu this pane set belongs to.
        /// </summary>
        public ViewSubMenus Menu
        {
            get { return m_eMenu; }
            set { m_eMenu = value; }
        }

        /// <summary>
        /// The names of the panes in this set.
        /// </summary>
        public List<String> PaneNames
        {
            // Returns the live list, not a copy, so callers add or remove pane names through it;
            // the list reference itself cannot be replaced.
            get { return m_cPaneNames; }
        }
    }
}
