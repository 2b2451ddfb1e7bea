using System.Collections.Generic;
using System.Globalization;

namespace TMFramework.Contracts
{
	/// <summary>
	/// Reads the items of a glossary file one after another.
	/// </summary>
	public interface ISourceFileParser
	{
		List<CultureInfo> Languages
		{
			get;
		}

		bool MoveNext();
		void MoveFirst();

		TranslationItem Current
		{
			get;
		}

		int StringCount
		{
			get;
		}

		string FilePath
		{
			get;
		}
	}
}
