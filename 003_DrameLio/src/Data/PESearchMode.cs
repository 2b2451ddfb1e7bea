namespace DrameLio.Data
{
    /// <summary>
    /// BestMatchesFromAll is 0, so an unset mode searches all TMs.
    /// </summary>
    public enum PESearchMode
    {
        BestMatchesFromAll, // Highest penalty value from all TM
        MatchesFromFirst    // Highest penalty value of first TM providing match
    }
}
