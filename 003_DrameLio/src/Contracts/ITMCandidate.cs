/*
 * A translation candidate: source string, target string and an integer match rate.
 */
namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for a translation candidate
    /// </summary>
    public interface ITMCandidate
    {
        string SourceString
        {
            get;
            set;
        }

        string TargetString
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
