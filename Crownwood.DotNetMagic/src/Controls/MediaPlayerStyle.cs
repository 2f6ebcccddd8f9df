using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Sets the color for the MediaPlayerStyle element.
	/// </summary>
	public enum MediaPlayerColor
	{
		/// <summary>
		/// Set to Disable color.
		/// </summary>
		Disable,
		/// <summary>
		/// Set to Base color.
		/// </summary>
		Base,
		/// <summary>
		/// Set to Light color.
		/// </summary>
		Light,
		/// <summary>
		/// Set to Dark color.
		/// </summary>
		Dark,
		/// <summary>
		/// Set to Enhanced color.
		/// </summary>
		Enhanced,
	}

	/// <summary>
	/// Specifies combinations of the PaintMediaPlayerStyle.
	/// </summary>
	public enum MediaPlayerStyle
	{
		/// <summary>
		/// MediaPlayerStyle.SoftWhite
		/// </summary>
		SoftWhite,
		/// <summary>
		/// MediaPlayerStyle.LightWhite
		/// </summary>
		LightWhite,
		/// <summary>
		/// MediaPlayerStyle.DarkWhite
		/// </summary>
		DarkWhite,
		/// <summary>
		/// MediaPlayerStyle.SoftEnhanced
		/// </summary>
		SoftEnhanced,
		/// <summary>
		/// MediaPlayerStyle.LightEnhanced
		/// </summary>
		LightEnhanced,
		/// <summary>
		/// MediaPlayerStyle.DarkEnhanced
		/// </summary>
		DarkEnhanced,
		/// <summary>
		/// MediaPlayerStyle.Light
		/// </summary>
		Light,
		/// <summary>
		/// MediaPlayerStyle.Dark
		/// </summary>
		Dark,
	}
}
