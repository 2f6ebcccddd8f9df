/*
 * Turns one workbook into a string table. Every sheet is read; its first row is a header and is
 * skipped, and each further row holds a string ID in column A and its text in column B. Blank rows
 * are skipped. The table is named after the workbook and written to the "Strings" folder under the
 * project root in the chosen export type.
 */
using System;
using System.Globalization;
using System.IO;
using EvriNor.Strings;
using ExcelDataReader;

namespace LocBuilder
{
	public static class ExcelConverter
	{
		/// <summary>
		/// Returns false, with the reason in errorMessage, when the workbook cannot be read, has no
		/// sheet, or has a row with text but no ID or an ID used twice; nothing is written then.
		/// </summary>
		public static bool ConvertFile(string xlsxFile, string projectRoot, StringTableFile.ExportType exportType, out string errorMessage)
		{
			errorMessage = String.Empty;
			StringTableFile table = new StringTableFile(Path.GetFileNameWithoutExtension(xlsxFile));
			try
			{
				using (FileStream fs = new FileStream(xlsxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(fs))
				{
					if (reader.ResultsCount == 0)
					{
						errorMessage = "The workbook has no sheet.";
						return false;
					}
					do
					{
						for (int row = 1; reader.Read(); row++)
						{
							if (row == 1) continue;
							string id = Cell(reader, 0).Trim(), text = Cell(reader, 1);
							if (id.Length == 0 && text.Length == 0) continue;
							string where = "Sheet '" + reader.Name + "' row " + row + ": ";
							if (id.Length == 0)
							{
								errorMessage = where + "text has no string ID.";
								return false;
							}
							try { table.Add(id, text); }
							catch (ArgumentException exc)
							{
								errorMessage = where + exc.Message;
								return false;
							}
						}
					} while (reader.NextResult());
				}
				table.Save(Path.Combine(projectRoot, "Strings"), exportType);
				return true;
			}
			catch (Exception exc)
			{
				errorMessage = exc.Message;
				return false;
			}
		}

		private static string Cell(IExcelDataReader reader, int column)
		{
			if (column >= reader.FieldCount) return String.Empty;
			return Convert.ToString(reader.GetValue(column), CultureInfo.InvariantCulture) ?? String.Empty;
		}
	}
}
