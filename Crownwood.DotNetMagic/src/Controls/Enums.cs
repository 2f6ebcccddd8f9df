using System;
using System.ComponentModel.Design;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Values start at one, so a zero or default value matches no member and must be handled by
	/// callers.
	/// </summary>
	public enum StatusBarPanelAutoSize
	{
		/// <summary>
		/// No automatic sizing.
		/// </summary>
		None = 1,
		/// <summary>
		/// Panel receives all space not used by panels set to None or Contents.
		/// Used to create a nice grippy area at the end of the status bar.
		/// </summary>
		Spring = 2,
		/// <summary>
		/// Panel width adjusts to contents. Width only changes when Text property changes.
		/// </summary>
		Contents = 3,
	}
	/// <summary>
	/// Controls the display options of tab buttons.
	/// </summary>
	[Flags]
	public enum TabDisplayStyle
	{
		/// <summary>
		/// Displays the Tab.Text property on each button.
		/// </summary>
		Text = 1,
		/// <summary>
		/// Displays the Tab.ImageIndex on each button.
		/// </summary>
		Image = 2,
		/// <summary>
		/// Displays both the Tab.Text property and Tab.ImageIndex on each button.
		/// </summary>
		ImageAndText = 3,
	}
}
