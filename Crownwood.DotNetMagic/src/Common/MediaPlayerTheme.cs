using System.Xml.Serialization;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Common
{
	// Declare enumeration for the type of theme
	public enum MediaPlayerTheme
	{
		/// <summary>
		/// Members take implicit values from zero, so Blue is the default; reordering changes
		/// stored values.
		/// </summary>
		Blue,
		Orange,
		Purple,
	}
}
