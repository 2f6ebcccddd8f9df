using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Specifies the orientation of something in the user interface.
	/// </summary>
	public enum Direction 
	{ 
		/// <summary>
		/// Vertical orientation top-to-bottom. Generally used for horizontal lines.
		/// </summary>
		Vertical, 
		/// <summary>
		/// Horizontal orientation left-to-right. Generally used for vertical lines.
		/// </summary>
		Horizontal 
	};
}
