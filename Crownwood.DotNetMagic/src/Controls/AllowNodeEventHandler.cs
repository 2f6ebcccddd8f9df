using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Delegate for method to determine if a node is allowed.
	/// </summary>
	public delegate bool AllowNodeEventHandler(Node n);
}
