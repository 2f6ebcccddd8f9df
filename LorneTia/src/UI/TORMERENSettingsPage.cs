/*
 * Builds a settings dialog around a property grid and a bottom row of buttons. Each call to
 * AddSettings or RestoreDefaults clears the grid and refills it from every settings object added
 * so far, in the order they were added. Settings objects that share a Category string share one
 * root category. One running property ID is threaded through all of them, so each row gets its own
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using VisualHint.SmartPropertyGrid;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace LorneTia.UI
{
    /// <summary>
    /// Dialog that shows settings objects on a property grid, one root category per Category and one
    /// sub category per SubCategory. OK and Cancel close it with that result; Restore defaults resets
    /// every shown settings object and shows it again.
    /// </summary>
    public class TORMERENSettingsPage : KryptonForm
    {
        /// <summary>
        /// Docked to fill, so it takes whatever space the bottom button panel leaves.
        /// </summary>
        private readonly PropertyGrid m_grid = new PropertyGrid { Dock = DockStyle.Fill };
        /// <summary>
        /// The order of addition sets the order of categories and rows in the grid, since
        /// ShowSettings walks this list front to back.
        /// </summary>
        private readonly List<TORMERENSettings> m_settings = new List<TORMERENSettings>();

        public TORMERENSettingsPage()
        {
            Text = "Settings";
            Width = 480;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            KryptonButton cOk = new KryptonButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            KryptonButton cCancel = new KryptonButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            KryptonButton cRestore = new KryptonButton { Text = "Restore defaults", Dock = DockStyle.Left, Width = 120 };
            // This button has no DialogResult, so clicking it resets values while the dialog stays
            // open.
            cRestore.Click += delegate { RestoreDefaults(); };
            KryptonPanel cButtons = new KryptonPanel { Dock = DockStyle.Bottom, Height = 30 };
            cButtons.Controls.AddRange(new Control[] { cOk, cCancel, cRestore });
            // The grid is added before the bottom panel, so WinForms docks the panel first and
            // Fill gets the remaining area; reversing the two would put the grid under the panel.
            Controls.Add(m_grid);
            Controls.Add(cButtons);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = cOk;
            CancelButton = cCancel;
        }

        public void AddSettings(TORMERENSettings cSettings)
        {
            m_settings.Add(cSettings);
            // Every addition rebuilds the whole grid, not just the new object's rows.
            ShowSettings();
        }

        public void ExpandAll()
        {
            m_grid.ExpandAllProperties(true);
        }

        public void RestoreDefaults()
        {
            foreach (TORMERENSettings cSettings in m_settings)
                cSettings.RestoreDefaults();
            // The grid is rebuilt so it shows the reset values.
            ShowSettings();
            ExpandAll();
        }

        private void ShowSettings()
        {
            // Clearing first keeps the rebuild from adding a second copy of every row.
            m_grid.Clear();
            // Next free property ID, passed by ref so AssignPropertiesToGrid advances it; for
            // example, a root takes 0 and its properties start at 1.
            int iID = 0;
            Dictionary<string, PropertyEnumerator> cCategories = new Dictionary<string, PropertyEnumerator>();
            foreach (TORMERENSettings cSettings in m_settings)
            {
                PropertyEnumerator cRoot;
                // A second settings object with an already seen Category goes under the existing
                // root instead of creating another one.
                if (!cCategories.TryGetValue(cSettings.Category, out cRoot))
                    cCategories[cSettings.Category] = cRoot = m_grid.AppendRootCategory(iID++, cSettings.Category);
                PropertyGridUtils.AssignPropertiesToGrid(m_grid, cSettings, cSettings.SubCategory, cRoot, ref iID);
            }
        }
    }
}
