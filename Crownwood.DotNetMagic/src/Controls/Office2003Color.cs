/*
 * Declares five enum values, numbered zero (Disable) through four (Enhanced).
 */
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public enum Office2003Color
    {
        Disable,
        Base,
        Light,
        Dark,
        Enhanced
    }
}
