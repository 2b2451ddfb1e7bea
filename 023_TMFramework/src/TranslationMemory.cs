using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMBusinessLogic;
using TMFramework.Compression;
using TMFramework.Contracts;
using TMFramework.Data;
using TMFramework.Parser;
using TMFramework.Tools;

namespace TMFramework
{
	/// <summary>
	/// The translation memory of a glossary file. Its index folder holds the trigram index of the
	/// source strings, every string of the glossary compressed by byte pair encoding, the
	/// translations stored later, and the properties. Strings are addressed by item and column:
	/// column 0 is the source, column k the k-th target language of the properties.
	/// </summary>
	public class TranslationMemory
	{
		private const string StringsFileName = "Strings.bpe";
		private const string SetsFileName = "Strings.sets";
		private const string StoredFileName = "Stored.txt";
		private static readonly byte[] Separator = new byte[] { 0 };

		private string m_Folder;
		private TMPropertyInfos m_Properties;
		private TMIndexWrapper m_Index;
		private BPEIndexableDecompression m_Strings;
		private List<BPECompressedSet> m_Sets;
		private Dictionary<int, string> m_Stored = new Dictionary<int, string>();

		/// <summary>
		/// Builds the index folder of a glossary (a .csv file, or else a .glo file) whose source
		/// language is srcLang; the glossary's first language stands in when it has no srcLang.
		/// </summary>
		public static void Create(string srcFile, string folder, int srcLang)
		{
			Directory.CreateDirectory(folder);
			// The properties go last, so a folder without them is an unfinished index.
			File.Delete(Path.Combine(folder, TMPropertyInfos.FileName));
			File.Delete(Path.Combine(folder, StoredFileName));

			ISourceFileParser parser = string.Compare(Path.GetExtension(srcFile), ".csv", true) == 0
				? (ISourceFileParser)new CSVSourceFileParser(srcFile) : new GLOSourceFileParser(srcFile);
			List<int> languages = parser.Languages.ConvertAll(c => c.LCID);
			int srcColumn = Math.Max(languages.IndexOf(srcLang), 0);
			List<int> columns = new List<int>();
			columns.Add(srcColumn);
			for (int i = 0; i < languages.Count; i++)
			{
				if (i != srcColumn)
				{
					columns.Add(i);
				}
			}

			List<string> sources = new List<string>();
			MemoryStream strings = new MemoryStream();
			if (parser.StringCount > 0)
			{
				parser.MoveFirst();
				do
				{
					List<string> item = parser.Current.Strings;
					sources.Add(srcColumn < item.Count ? item[srcColumn] : string.Empty);
					foreach (int column in columns)
					{
						byte[] bytes = Encoding.UTF8.GetBytes(column < item.Count ? item[column] : string.Empty);
						strings.Write(bytes, 0, bytes.Length);
						strings.Write(Separator, 0, Separator.Length);
					}
				} while (parser.MoveNext());
			}
			// One more separator, so that an empty last string still makes a set.
			strings.Write(Separator, 0, Separator.Length);
			strings.Position = 0;

			using (TMIndexWrapper index = new TMIndexWrapper())
			{
				index.Build(sources);
				index.Save(folder);
			}

			BPECompression compression = new BPECompression(Separator);
			using (FileStream output = File.Create(Path.Combine(folder, StringsFileName)))
			{
				compression.Compress(strings, output);
			}
			using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(folder, SetsFileName))))
			{
				writer.Write(compression.CompressedIndex.Count);
				foreach (BPECompressedSet set in compression.CompressedIndex)
				{
					writer.Write(set.Position);
					writer.Write(set.Count);
				}
			}

			TMPropertyInfos properties = new TMPropertyInfos();
			properties.TMVersion = "1.0";
			properties.TMLocation = folder;
			properties.IndexedOn = DateTime.UtcNow.ToFileTimeUtc();
			properties.SetSourceFile(srcFile);
			properties.NoTransUnits = sources.Count;
			properties.SourceLanguage = languages.Count > 0 ? languages[srcColumn] : 0;
			properties.NoTargetLang = columns.Count - 1;
			properties.TargetLanguages = columns.Skip(1).Select(c => languages[c]).ToArray();
			properties.Save(folder);
		}

		/// <summary>
		/// Opens the index folder that Create built.
		/// </summary>
		public TranslationMemory(string folder)
		{
			m_Folder = folder;
			m_Properties = new TMPropertyInfos();
			m_Properties.Load(folder);

			m_Index = new TMIndexWrapper();
			if (!m_Index.Load(folder))
			{
				throw new IOException("The index in " + folder + " cannot be read");
			}

			m_Strings = new BPEIndexableDecompression(new MemoryStream(File.ReadAllBytes(Path.Combine(folder, StringsFileName))), Separator);
			m_Sets = new List<BPECompressedSet>();
			using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(folder, SetsFileName))))
			{
				for (int count = reader.ReadInt32(); count > 0; count--)
				{
					int position = reader.ReadInt32();
					m_Sets.Add(new BPECompressedSet(position, reader.ReadInt32()));
				}
			}

			string stored = Path.Combine(folder, StoredFileName);
			if (File.Exists(stored))
			{
				foreach (string line in File.ReadAllLines(stored))
				{
					string[] fields = line.Split(new char[] { '\t' }, 2);
					m_Stored[int.Parse(fields[0])] = EscapeString.ConvertFromEscSeq(fields[1]);
				}
			}
		}

		public ITMProperties Properties
		{
			get { return m_Properties; }
		}

		/// <summary>
		/// The entries whose source is like str, with their match rates, at least minMatch, the
		/// best first, at most maxCount. Entries without a translation into trgLang are left out.
		/// </summary>
		public List<ITMCandidate> Translate(string str, int trgLang, int minMatch, int maxCount)
		{
			List<ITMCandidate> candidates = new List<ITMCandidate>();
			if (string.IsNullOrEmpty(str))
			{
				return candidates;
			}
			foreach (int index in m_Index.GetMatchingResult(str))
			{
				TMCandidate candidate = GetCandidate(index, trgLang);
				if (candidate != null)
				{
					candidate.MatchRate = GetMatchRate(str, candidate.SrcString);
					if (candidate.MatchRate >= minMatch)
					{
						candidates.Add(candidate);
					}
				}
			}
			return candidates.OrderByDescending(c => c.MatchRate).Take(maxCount).ToList();
		}

		/// <summary>
		/// The entries whose source holds the word str, at most maxCount.
		/// </summary>
		public List<ITMCandidate> GetConcordances(string str, int trgLang, int maxCount)
		{
			return GetCandidates(string.IsNullOrEmpty(str) ? null : m_Index.GetConcordanceResult(str), trgLang).Take(maxCount).ToList();
		}

		/// <summary>
		/// The entries whose source is contained in the text str.
		/// </summary>
		public List<ITMCandidate> GetTerminology(string str, int trgLang)
		{
			return GetCandidates(string.IsNullOrEmpty(str) ? null : m_Index.GetTerminologyResult(str), trgLang);
		}

		/// <summary>
		/// The indexes of the entries whose source is exactly str.
		/// </summary>
		public List<int> GetExactMatches(string str)
		{
			List<int> indexes = new List<int>();
			if (!string.IsNullOrEmpty(str))
			{
				foreach (int index in m_Index.GetMatchingResult(str))
				{
					if (GetString(index, 0) == str)
					{
						indexes.Add(index);
					}
				}
			}
			return indexes;
		}

		/// <summary>
		/// Stores the translation into trgLang of the entry and its duplicates; it is kept in the
		/// index folder and answers from then on in place of the glossary's own.
		/// </summary>
		public void StoreTranslation(IStoreTranslationData data, int trgLang)
		{
			int column = GetColumn(trgLang);
			if (column < 0)
			{
				return;
			}
			List<int> indexes = new List<int>();
			indexes.Add(data.Index);
			if (data.DuplicateIndexes != null)
			{
				indexes.AddRange(data.DuplicateIndexes);
			}
			StringBuilder lines = new StringBuilder();
			foreach (int index in indexes)
			{
				int key = index * (m_Properties.NoTargetLang + 1) + column;
				m_Stored[key] = data.TargetString;
				lines.Append(key).Append('\t').Append(EscapeString.ConvertToEscSeq(data.TargetString)).Append('\n');
			}
			File.AppendAllText(Path.Combine(m_Folder, StoredFileName), lines.ToString());
		}

		public void Close()
		{
			if (m_Index != null)
			{
				m_Index.Dispose();
				m_Index = null;
			}
			m_Strings = null;
			m_Sets = null;
		}

		/// <summary>
		/// The column of the target language; -1 when the glossary does not have it.
		/// </summary>
		private int GetColumn(int trgLang)
		{
			int column = Array.IndexOf(m_Properties.TargetLanguages, trgLang);
			return (column < 0) ? -1 : column + 1;
		}

		private string GetString(int index, int column)
		{
			int key = index * (m_Properties.NoTargetLang + 1) + column;
			string str;
			if (!m_Stored.TryGetValue(key, out str))
			{
				// A set that decodes to nothing is an empty string.
				str = m_Strings.Decompress(m_Sets[key], Encoding.UTF8) ?? string.Empty;
			}
			return str;
		}

		/// <summary>
		/// The entry with its translation into trgLang; null when it has none.
		/// </summary>
		private TMCandidate GetCandidate(int index, int trgLang)
		{
			int column = GetColumn(trgLang);
			if (column < 0)
			{
				return null;
			}
			TMCandidate candidate = new TMCandidate();
			candidate.StringIndex = index;
			candidate.SrcString = GetString(index, 0);
			candidate.TrgString = GetString(index, column);
			candidate.MatchRate = 100;
			return string.IsNullOrEmpty(candidate.TrgString) ? null : candidate;
		}

		private List<ITMCandidate> GetCandidates(List<int> indexes, int trgLang)
		{
			List<ITMCandidate> candidates = new List<ITMCandidate>();
			if (indexes != null)
			{
				foreach (int index in indexes)
				{
					TMCandidate candidate = GetCandidate(index, trgLang);
					if (candidate != null)
					{
						candidates.Add(candidate);
					}
				}
			}
			return candidates;
		}

		/// <summary>
		/// 100 less the share of characters to change (Levenshtein distance over the longer
		/// length), rounded so that only the same string is 100: "Sabe the flie" against "Save the
		/// file" is 3 of 13, 76.
		/// </summary>
		private static int GetMatchRate(string str, string other)
		{
			int[] previous = new int[other.Length + 1];
			int[] current = new int[other.Length + 1];
			for (int j = 0; j <= other.Length; j++)
			{
				previous[j] = j;
			}
			for (int i = 1; i <= str.Length; i++)
			{
				current[0] = i;
				for (int j = 1; j <= other.Length; j++)
				{
					int change = (str[i - 1] == other[j - 1]) ? 0 : 1;
					current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + change);
				}
				int[] swap = previous;
				previous = current;
				current = swap;
			}
			int length = Math.Max(str.Length, other.Length);
			return (length == 0) ? 100 : 100 - (previous[other.Length] * 100 + length - 1) / length;
		}
	}
}
