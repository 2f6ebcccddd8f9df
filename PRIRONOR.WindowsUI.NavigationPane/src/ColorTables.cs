/*
 * Lists the color table choices as one system-color entry and six named variants, numbered from
 * zero in declaration order.
 */
namespace PRIRONOR.WindowsUI.NavigationPane.Design
{
  using System.Drawing.Design;
  using System.Reflection.Emit;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;
  using System.Windows.Forms.VisualStyles;

  internal enum ColorTables
  {
    /// <summary>
    /// Being first, this is value zero, so an unassigned field of this type defaults to it.
    /// </summary>
    SystemColor,
    Office2003Blue,
    Office2003Olive,
    Office2003Silver,
    Office2007Blue,
    Office2007Black,
    Office2007Silver
  }
}
