using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Imaging;
using Crownwood.DotNetMagic.Common;
using System.Drawing.Drawing2D;

namespace Crownwood.DotNetMagic.Controls
{
    /// <summary>
    /// Declare enumeration for the type of theme
    /// </summary>
    public enum MediaPlayerVariant
    {
        /// <summary>
        /// Implicit values start at zero, so Blue is the default and reordering changes stored
        /// values.
        /// </summary>
        Blue,
        Orange,
        Purple,
    }
}
