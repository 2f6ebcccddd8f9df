/*
 * A string table: string IDs with their text, in row order, written as plain UTF-8 text files
 * named after the table. BothInOneFile writes "<name>.strings" with one "ID<tab>text" line per
 * string; SeparateFiles writes the IDs to "<name>.ids" and the texts to "<name>.text", line by
 * line in the same order. Backslash, tab and line breaks in a text are written as \\, \t and \n.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EvriNor.Strings
{
	public class StringTableFile
	{
		public enum ExportType
		{
			BothInOneFile,
			SeparateFiles
		}

		public string Name { get; set; }
		public List<KeyValuePair<string, string>> Entries { get; private set; }

		public StringTableFile(string name)
		{
			Name = name;
			Entries = new List<KeyValuePair<string, string>>();
		}

		/// <summary>
		/// Adds a string; an ID already in the table throws ArgumentException.
		/// </summary>
		public void Add(string id, string text)
		{
			if (Entries.Any(e => e.Key == id))
				throw new ArgumentException("Duplicate string ID '" + id + "'.");
			Entries.Add(new KeyValuePair<string, string>(id, text));
		}

		/// <summary>
		/// Writes the table into folder (created if missing) and returns the paths written.
		/// </summary>
		public string[] Save(string folder, ExportType exportType)
		{
			Directory.CreateDirectory(folder);
			string basePath = Path.Combine(folder, Name);
			if (exportType == ExportType.SeparateFiles)
			{
				File.WriteAllLines(basePath + ".ids", Entries.Select(e => e.Key), Encoding.UTF8);
				File.WriteAllLines(basePath + ".text", Entries.Select(e => Escape(e.Value)), Encoding.UTF8);
				return new string[] { basePath + ".ids", basePath + ".text" };
			}
			File.WriteAllLines(basePath + ".strings", Entries.Select(e => e.Key + "\t" + Escape(e.Value)), Encoding.UTF8);
			return new string[] { basePath + ".strings" };
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
		}
	}
}
