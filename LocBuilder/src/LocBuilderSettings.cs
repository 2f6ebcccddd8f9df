/*
 * Holds the tool's user settings: two output-window colours edited in a SmartPropertyGrid, plus an
 * export type and two folder paths kept out of the grid. The colour properties themselves are
 * excluded from XML, so they persist as separate float channels, each limited to 0 to 1 by a
 * validator. The constructor sets the non-colour values and then calls RestoreDefaults for the
 * colours.
 */
using System;
using System.Windows.Forms;
using LorneTia;
using System.Drawing;
using EvriNor.Strings;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;
using System.ComponentModel;
using System.Drawing.Design;
using Pelnelix.PersonalProjects.ColorPicker.Controls;

namespace LocBuilder
{
	public class LocBuilderSettings : TORMERENSettings
	{
		[XmlIgnore]
		public override string Category { get { return "Loc Builder Settings"; } }
		[XmlIgnore]
		public override string SubCategory { get { return "General"; } }

		[DisplayName("Output Window Background Color")]
		[Editor(typeof(ColorPanelUITypeEditor), typeof(UITypeEditor))]
		[Description("Set the background color for the background window.")]
		[Category("Display")]
		[SortedProperty(10)]
		[XmlIgnore]
		public ExpandableColor OutputWindowBackgroundColor
		{
			get { return m_outputWindowBackgroundColor; }
			set { m_outputWindowBackgroundColor = value; }
		}
		/// <summary>
		/// Hidden from the grid but serialized. Reads and writes go straight to the field, so a
		/// loaded channel changes the stored colour rather than a copy.
		/// </summary>
		[Browsable(false)]
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 1.0f)]
		public float OutputWindowBackgroundColorR
		{
			get { return m_outputWindowBackgroundColor.R; }
			set { m_outputWindowBackgroundColor.R = value; }
		}
		[Browsable(false)]
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 1.0f)]
		public float OutputWindowBackgroundColorG
		{
			get { return m_outputWindowBackgroundColor.G; }
			set { m_outputWindowBackgroundColor.G = value; }
		}
		[Browsable(false)]
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 1.0f)]
		public float OutputWindowBackgroundColorB
		{
			get { return m_outputWindowBackgroundColor.B; }
			set { m_outputWindowBackgroundColor.B = value; }
		}

		[DisplayName("Output Window Font Color")]
		[Editor(typeof(ColorPanelUITypeEditor), typeof(UITypeEditor))]
		[Description("Set the text color for the background window.")]
		[Category("Display")]
		[SortedProperty(20)]
		[XmlIgnore]
		public ExpandableColor OutputWindowFontColor
		{
			get { return m_outputWindowFontColor; }
			set { m_outputWindowFontColor = value; }
		}
		[Browsable(false)]
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 1.0f)]
		public float OutputWindowFontColorR
		{
			get { return m_outputWindowFontColor.R; }
			set { m_outputWindowFontColor.R = value; }
		}
		[Browsable(false)]
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 1.0f)]
		public float OutputWindowFontColorG
		{
			get { return m_outputWindowFontColor.G; }
			set { m_outputWindowFontColor.G = value; }
		}
		[Browsable(false)]
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 1.0f)]
		public float OutputWindowFontColorB
		{
			get { return m_outputWindowFontColor.B; }
			set { m_outputWindowFontColor.B = value; }
		}

		/// <summary>
		/// There is no XmlIgnore here, so the export type and both folders are still written to the
		/// settings XML even though the grid never shows them.
		/// </summary>
		[Browsable(false)]
		public StringTableFile.ExportType ExportType
		{
			get { return m_exportType; }
			set { m_exportType = value; }
		}

		[Browsable(false)]
		public string SourceXlsxFolder
		{
			get { return m_sourceXlsxFolder; }
			set { m_sourceXlsxFolder = value; }
		}
		[Browsable(false)]
		public string ProjectRootFolder
		{
			get { return m_projectRootFolder; }
			set { m_projectRootFolder = value; }
		}

		/// <summary>
		/// When read back by XmlSerializer, this constructor runs before saved values are applied,
		/// so any channel or field absent from the file keeps the value set here.
		/// </summary>
		public LocBuilderSettings()
		{
			m_exportType = StringTableFile.ExportType.BothInOneFile;
			m_sourceXlsxFolder = String.Empty;
			m_projectRootFolder = String.Empty;
			RestoreDefaults();
		}

		/// <summary>
		/// Resets only the two colours to the current Windows system colours; the export type and
		/// folders are left as they are.
		/// </summary>
		public override void RestoreDefaults()
		{
			// Assigning a System.Drawing.Color here relies on a conversion into ExpandableColor.
			m_outputWindowBackgroundColor = SystemColors.Window;
			m_outputWindowFontColor = SystemColors.WindowText;
		}

		private ExpandableColor m_outputWindowBackgroundColor;
		private ExpandableColor m_outputWindowFontColor;

		private StringTableFile.ExportType m_exportType; // Not user accessible
		private string m_sourceXlsxFolder; // Not user accessible
		private string m_projectRootFolder; // Not user accessible
	}
}
