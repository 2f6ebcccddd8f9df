/*
 * Keeps a list of files with the time each was last exported, stored to and loaded from an XML
 * file with XmlSerializer. GetExportEntry finds a file's entry, and Clone gives a copy whose list
 * and entries are separate from the original's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;

namespace LocBuilder
{
	public class ExportCacheData
	{
		public class ExportEntry : ICloneable
		{
			public string Filename { get; set; }
			public DateTime LastExportedOn { get; set; }

			public ExportEntry()
			{
				Filename = String.Empty;
				// A new entry defaults to the current local time; when deserialized, a stored
				// value replaces it.
				LastExportedOn = DateTime.Now;
			}
			public ExportEntry(string filename, DateTime lastExportedOn)
			{
				Filename = filename;
				LastExportedOn = lastExportedOn;
			}

			#region ICloneable Members
			public virtual object Clone()
			{
				return this.MemberwiseClone();
			}
			#endregion

			public override string ToString()
			{
				return Path.GetFileName(Filename);
			}
		} // end ExportEntry

		[Browsable(false)]
		public List<ExportEntry> ExportEntries { get; set; }

		public ExportCacheData()
		{
			ExportEntries = new List<ExportEntry>();
		}

		#region ICloneable Members
		public virtual object Clone()
		{
			ExportCacheData exportCacheData = this.MemberwiseClone() as ExportCacheData;
			// A fresh list with cloned entries keeps edits to the copy from reaching the original.
			// Memberwise cloning each entry suffices since string and DateTime are immutable.
			exportCacheData.ExportEntries = new List<ExportEntry>();
			ExportEntries.ForEach(delegate(ExportEntry entry)
				{
					exportCacheData.ExportEntries.Add(entry.Clone() as ExportEntry);
				}
			);
			return exportCacheData;
		}
		#endregion

		// Static factory methods
		public static ExportCacheData Load(string filename)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ExportCacheData));
			// StreamReader throws if the file does not exist.
			using (StreamReader sr = new StreamReader(filename))
			{
				return serializer.Deserialize(sr) as ExportCacheData;
			}
		}
		public static void Save(ExportCacheData data, string filename)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ExportCacheData));
			using (StreamWriter sw = new StreamWriter(filename))
			{
				serializer.Serialize(sw, data);
			}
		}

		public ExportEntry GetExportEntry(string filename)
		{
			// Matches ignoring case and returns the first hit, or null when no entry matches.
			return ExportEntries.Find(delegate(ExportEntry e) { return String.Compare(e.Filename, filename, true) == 0; });
		}
	}
}
