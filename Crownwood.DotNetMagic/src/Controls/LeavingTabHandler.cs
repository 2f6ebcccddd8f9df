/*
 * Declares a delegate for tab changes, passing both pages and cancellation arguments.
 */
using System.ComponentModel;

namespace Crownwood.DotNetMagic.Controls
{
	public delegate void LeavingTabHandler(TabControl sender, TabPage oldPage, TabPage newPage, CancelEventArgs cae);
}
