/*
 * Plain property bag for ITMProperties: each public property reads and writes its own private
 * field directly, with no validation, conversion or change notification. Until assigned, strings
 * and the TargetLanguages array are null and numbers are zero.
 */
using TMFramework.Contracts;

namespace TMFramework.Data
{
	/// <summary>
	/// Description of Properties.
	/// </summary>
	public class TMProperties : ITMProperties
	{
		#region Properties
		#region Private Properties
		private string m_TMVersion;
		private string m_TMLocation;
		private long m_IndexedOn;
		private string m_SrcFile;
		private long m_SrcFileSize;
		private long m_SrcLastWriteOn;
		private int m_NoTransUnits;
		private int m_SourceLanguage;
		private int m_NoTargetLang;
		/// <summary>
		/// Stored and returned by reference, so changing the elements through any holder of the
		/// array changes this object; nothing keeps its length in step with NoTargetLang.
		/// </summary>
		private int[] m_TargetLanguages;
		#endregion

		#region Public Properties
		public string TMVersion {
			get {
				return m_TMVersion;
			}
			set {
				m_TMVersion = value;
			}
		}
		public string TMLocation {
			get {
				return m_TMLocation;
			}
			set {
				m_TMLocation = value;
			}
		}
		public long IndexedOn {
			get {
				return m_IndexedOn;
			}
			set {
				m_IndexedOn = value;
			}
		}
		public string SrcFile {
			get {
				return m_SrcFile;
			}
			set {
				m_SrcFile = value;
			}
		}
		public long SrcFileSize {
			get {
				return m_SrcFileSize;
			}
			set {
				m_SrcFileSize = value;
			}
		}
		public long SrcLastWriteOn {
			get {
				return m_SrcLastWriteOn;
			}
			set {
				m_SrcLastWriteOn = value;
			}
		}
		public int NoTransUnits {
			get {
				return m_NoTransUnits;
			}
			set {
				m_NoTransUnits = value;
			}
		}
		public int SourceLanguage {
			get {
				return m_SourceLanguage;
			}
			set {
				m_SourceLanguage = value;
			}
		}
		public int NoTargetLang {
			get {
				return m_NoTargetLang;
			}
			set {
				m_NoTargetLang = value;
			}
		}
		public int[] TargetLanguages {
			get {
				return m_TargetLanguages;
			}
			set {
				m_TargetLanguages = value;
			}
		}
		#endregion
		#endregion
	}
}
