// Stand-in for the outside DotNetMagic controls and docking library: the TabControl, TabPage,
// Node and docking Content types that Crownwood.DotNetMagic and LorneTia name, on Windows Forms.
namespace Crownwood.DotNetMagic.Controls
{
    /// <summary>A tab control of the docking library; here the Windows Forms one.</summary>
    public class TabControl : System.Windows.Forms.TabControl
    {
    }

    /// <summary>A page of a TabControl.</summary>
    public class TabPage : System.Windows.Forms.TabPage
    {
        public TabPage() { }
        public TabPage(string text) : base(text) { }
    }

    /// <summary>A tree node of the library's tree control.</summary>
    public class Node
    {
        public string Text { get; set; }
    }
}

namespace Crownwood.DotNetMagic.Docking
{
    /// <summary>A dockable pane's content: a control shown under a title.</summary>
    public class Content
    {
        public string Title { get; set; }
        public System.Windows.Forms.Control Control { get; set; }
    }
}
