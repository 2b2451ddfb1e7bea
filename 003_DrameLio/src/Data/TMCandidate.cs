using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// Translation candidate class that is used to store translation result.
    /// </summary>
    public class TMCandidate : ITMCandidate
    {
        #region ITMCandidate 成员

        public string SourceString
        {
            get;
            set;
        }

        public string TargetString
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as given; nothing here checks or limits its range.
        /// </summary>
        public int MatchRate
        {
            get;
            set;
        }

        #endregion
    }
}
