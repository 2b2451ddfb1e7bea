using System.Collections.Generic;

namespace TMFramework.Contracts
{
	/// <summary>
	/// A translation to store for a string of the source file.
	/// </summary>
	public interface IStoreTranslationData
	{
		int Index
		{
			get;
			set;
		}

		string TargetString
		{
			get;
			set;
		}

		List<int> DuplicateIndexes
		{
			get;
			set;
		}
	}
}
