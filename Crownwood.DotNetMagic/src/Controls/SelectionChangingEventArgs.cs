/*
 * Packages the page being switched to and the page being left for a tab selection change, with the
 * Cancel flag inherited from CancelEventArgs that handlers can set.
 */
using System.ComponentModel;

namespace Crownwood.DotNetMagic.Controls
{
    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs e);

    public class SelectionChangingEventArgs : CancelEventArgs
    {
        TabPage newPage;
        TabPage oldPage;

        /// <summary>
        /// Stores both references as given, with no null check, so either page may be null.
        /// </summary>
        public SelectionChangingEventArgs(TabPage newPage, TabPage oldPage)
        {
            this.newPage = newPage;
            this.oldPage = oldPage;
        }

        public TabPage NewPage
        {
            get{ return newPage; }
        }

        public TabPage OldPage
        {
            get{ return oldPage; }
        }
    }
}
