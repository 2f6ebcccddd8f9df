/*
 * Shows the program's name and version.
 */
using System.Windows.Forms;

namespace LocBuilder
{
	public class AboutDialog : Form
	{
		public AboutDialog()
		{
			Text = "About Loc Builder";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			// A fixed-size dialog centred on its parent, with no maximize or minimize box and no
			// taskbar entry.
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(280, 90);
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(190, 55) };
			// ProductVersion comes from the assembly's version attributes.
			Controls.Add(new Label { Text = "Loc Builder\nVersion " + Application.ProductVersion, Location = new System.Drawing.Point(12, 12), AutoSize = true });
			Controls.Add(ok);
			// The one OK button answers both Enter and Esc, and its DialogResult closes the form
			// when it is shown modally.
			AcceptButton = CancelButton = ok;
		}
	}
}
