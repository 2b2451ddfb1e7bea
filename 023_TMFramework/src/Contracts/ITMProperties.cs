namespace TMFramework.Contracts
{
	/// <summary>
	/// Properties of a translation memory and of the source file it was indexed from.
	/// </summary>
	public interface ITMProperties
	{
		string TMVersion { get; set; }
		string TMLocation { get; set; }
		long IndexedOn { get; set; }
		string SrcFile { get; set; }
		long SrcFileSize { get; set; }
		long SrcLastWriteOn { get; set; }
		int NoTransUnits { get; set; }
		int SourceLanguage { get; set; }
		int NoTargetLang { get; set; }
		int[] TargetLanguages { get; set; }
	}
}
