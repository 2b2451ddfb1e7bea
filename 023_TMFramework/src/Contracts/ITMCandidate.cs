namespace TMFramework.Contracts
{
	/// <summary>
	/// A match with its source and target strings and its match rate.
	/// </summary>
	public interface ITMCandidate : ICandidate
	{
		string SrcString
		{
			get;
			set;
		}

		string TrgString
		{
			get;
			set;
		}

		int MatchRate
		{
			get;
			set;
		}
	}
}
