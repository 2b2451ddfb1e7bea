using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Client
{
    /// <summary>
    /// Decides whether a memory's fuzzy index statistics are stale enough to recompute; it never
    /// recomputes them itself.
    /// </summary>
    public class RecomputeStatisticsHelper
    {
        private const int minSize = 50000;
        private const double minGrowth = 0.1;
        private const int maxSize = 1000000;

        /// <summary>
        /// Returns true if it might make sense to recompute the fuzzy index statistics.
        /// Note that this method does not actually perform the recompute; clients
        /// must call ITranslationMemory.RecomputeFuzzyIndexStatistics() if they wish to do so.
        /// </summary>
        /// <param name="tm">The ITranslationMemory instance to check the recompute status for</param>
        /// <returns>true if it might make sense to recompute the fuzzy index statistics</returns>
        public static bool ShouldRecomputeFuzzyIndexStatistics(ITranslationMemory tm)
        {
            return ShouldRecomputeFuzzyIndexStatistics(tm.LastRecomputeSize, tm.GetTuCount());
        }

        public static bool ShouldRecomputeFuzzyIndexStatistics(int? lastRecomputeSize, int tuCount)
        {
            if (lastRecomputeSize.HasValue)
            {
                // This check comes before the size check, so a memory last recomputed above
                // maxSize never qualifies again, however much it grows.
                if (lastRecomputeSize.Value > maxSize)
                    return false; // no more recomputes allowed beyond this size
            }

            if (tuCount < minSize)
                return false; // TM too small for statistics to matter

            if ( ! lastRecomputeSize.HasValue)
                return true; // statistics were never computed yet

            // Growth is measured against the current count. For example, 100000 to 120000 gives
            // 20000/120000 ≈ 0.167 (true), and 100000 to 110000 gives ≈ 0.091 (false). If the
            // memory shrank, growth is negative and the result is false.
            double growth = ((double)(tuCount - lastRecomputeSize.Value)) / (double)tuCount;

            return growth > minGrowth;
                // true if TM grew more than expected since last statistics recompute
        }
    }
}
