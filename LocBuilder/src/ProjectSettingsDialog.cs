/*
 * Edits the project values: export type, source .xlsx folder and project root folder. The fields
 * start from Program.LocBuilderSettings; the caller reads the properties after OK.
 */
using System;
using System.Windows.Forms;
using EvriNor.Strings;

namespace LocBuilder
{
	public class ProjectSettingsDialog : Form
	{
		/// <summary>
		/// DropDownList lets the user pick only a listed enum value and not type free text.
		/// </summary>
		private ComboBox cbExportType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
		private TextBox tbSourceXlsxFolder = new TextBox { Dock = DockStyle.Fill };
		private TextBox tbProjectRootFolder = new TextBox { Dock = DockStyle.Fill };

		/// <summary>
		/// Unboxes the selected item. The constructor selects the saved type, so an item is
		/// selected whenever that type is one of the enum's values.
		/// </summary>
		public StringTableFile.ExportType ExportType { get { return (StringTableFile.ExportType)cbExportType.SelectedItem; } }
		public string SourceXlsxFolder { get { return tbSourceXlsxFolder.Text; } }
		public string ProjectRootFolder { get { return tbProjectRootFolder.Text; } }

		public ProjectSettingsDialog()
		{
			Text = "Project Settings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(520, 130);

			// The items are the boxed enum values. Setting SelectedItem to the saved value on the
			// next line therefore matches by Equals and selects that entry.
			foreach (object value in Enum.GetValues(typeof(StringTableFile.ExportType))) cbExportType.Items.Add(value);
			cbExportType.SelectedItem = Program.LocBuilderSettings.ExportType;
			tbSourceXlsxFolder.Text = Program.LocBuilderSettings.SourceXlsxFolder;
			tbProjectRootFolder.Text = Program.LocBuilderSettings.ProjectRootFolder;

			// Three columns: an auto-sized label, a field that takes all the remaining width, and
			// an auto-sized browse button. A fourth row holds OK and Cancel.
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4, Padding = new Padding(6) };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			// Export type has no browse button, so its third cell stays empty.
			AddRow(table, 0, "Export type:", cbExportType, null);
			AddRow(table, 1, "Source .xlsx folder:", tbSourceXlsxFolder, BrowseButton(tbSourceXlsxFolder));
			AddRow(table, 2, "Project root folder:", tbProjectRootFolder, BrowseButton(tbProjectRootFolder));
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
			// RightToLeft flow places the first control at the right edge, so Cancel sits
			// rightmost with OK to its left.
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			table.Controls.Add(buttons, 0, 3);
			table.SetColumnSpan(buttons, 3);
			Controls.Add(table);
			// Enter presses OK and Esc presses Cancel; each button's DialogResult closes the
			// dialog and tells the caller which one was chosen.
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Puts a left-anchored label in column 0, the field in column 1 and, when one is given,
		/// the button in column 2 of the row.
		/// </summary>
		private static void AddRow(TableLayoutPanel table, int row, string label, Control field, Control button)
		{
			table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			table.Controls.Add(field, 1, row);
			if (button != null) table.Controls.Add(button, 2, row);
		}

		private static Button BrowseButton(TextBox target)
		{
			Button button = new Button { Text = "...", Width = 30 };
			// The handler captures target, so each button fills only the text box it was made for.
			button.Click += delegate
			{
				// Starts the browser at the typed path and writes back only on OK, so Cancel
				// leaves the text as it was.
				using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = target.Text })
				{
					if (dialog.ShowDialog() == DialogResult.OK) target.Text = dialog.SelectedPath;
				}
			};
			return button;
		}
	}
}
