using System;
using System.Collections.Generic;
using System.IO;
using TMFramework.Data;

namespace TMFramework
{
	/// <summary>
	/// The properties of a translation memory, kept as name=value lines in its index folder, and
	/// the check whether the index still matches its source file.
	/// </summary>
	public class TMPropertyInfos : TMProperties
	{
		public const string FileName = "TMProperties.txt";

		/// <summary>
		/// Reads the properties from the folder; a missing file throws FileNotFoundException.
		/// </summary>
		public void Load(string folder)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(folder, FileName)))
			{
				int pos = line.IndexOf('=');
				if (pos > 0)
				{
					values[line.Substring(0, pos)] = line.Substring(pos + 1);
				}
			}

			TMVersion = values["TMVersion"];
			TMLocation = values["TMLocation"];
			IndexedOn = long.Parse(values["IndexedOn"]);
			SrcFile = values["SrcFile"];
			SrcFileSize = long.Parse(values["SrcFileSize"]);
			SrcLastWriteOn = long.Parse(values["SrcLastWriteOn"]);
			NoTransUnits = int.Parse(values["NoTransUnits"]);
			SourceLanguage = int.Parse(values["SourceLanguage"]);
			NoTargetLang = int.Parse(values["NoTargetLang"]);
			TargetLanguages = (values["TargetLanguages"].Length == 0) ? new int[0] : Array.ConvertAll(values["TargetLanguages"].Split(','), int.Parse);
		}

		public void Save(string folder)
		{
			File.WriteAllLines(Path.Combine(folder, FileName), new string[] {
				"TMVersion=" + TMVersion,
				"TMLocation=" + TMLocation,
				"IndexedOn=" + IndexedOn,
				"SrcFile=" + SrcFile,
				"SrcFileSize=" + SrcFileSize,
				"SrcLastWriteOn=" + SrcLastWriteOn,
				"NoTransUnits=" + NoTransUnits,
				"SourceLanguage=" + SourceLanguage,
				"NoTargetLang=" + NoTargetLang,
				"TargetLanguages=" + string.Join(",", Array.ConvertAll(TargetLanguages, l => l.ToString()))
			});
		}

		/// <summary>
		/// Takes the size and last write time (UTC file time) of the source file.
		/// </summary>
		public void SetSourceFile(string srcFile)
		{
			FileInfo info = new FileInfo(srcFile);
			SrcFile = info.FullName;
			SrcFileSize = info.Length;
			SrcLastWriteOn = info.LastWriteTimeUtc.ToFileTimeUtc();
		}

		/// <summary>
		/// True when the index was built from this file as it is now: same file, same size, same
		/// last write time.
		/// </summary>
		public bool CheckSourceIndexValidity(string srcFile)
		{
			FileInfo info = new FileInfo(srcFile);
			return info.Exists
				&& string.Compare(info.FullName, SrcFile, StringComparison.OrdinalIgnoreCase) == 0
				&& info.Length == SrcFileSize
				&& info.LastWriteTimeUtc.ToFileTimeUtc() == SrcLastWriteOn;
		}
	}
}
