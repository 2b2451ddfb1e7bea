namespace TMFramework.Contracts
{
	/// <summary>
	/// A matching string, by its index in the source.
	/// </summary>
	public interface ICandidate
	{
		int StringIndex
		{
			get;
			set;
		}
	}
}
