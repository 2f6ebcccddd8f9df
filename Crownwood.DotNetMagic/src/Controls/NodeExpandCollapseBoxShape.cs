namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Defines the possible shapes that can be used to display the expand/collapse box on a tree node.
	/// </summary>
	public enum NodeExpandCollapseBoxShape
	{
		/// <summary>
		/// Normal - '-' for open, '+' for closed 
		/// </summary>
		Normal,
		/// <summary>
		/// Cross - 'x' for open, '+' for closed 
		/// </summary>
		Cross,
		/// <summary>
		/// Triangle - 'V' for open, '\' for closed 
		/// </summary>
		Triangle
	}
}
