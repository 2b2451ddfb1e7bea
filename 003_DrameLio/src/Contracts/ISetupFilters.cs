using System;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Setup interface for all existing filters for single language pair
    /// </summary>
    public interface ISetupFilters : IBaseSetup, ICloneable
    {
        ISetupFilterPenalty HardFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Indices for GetFilterPenalty and RemovePenaltyAt run from 0 to GetPenaltyCount() minus
        /// 1.
        /// </summary>
        int GetPenaltyCount();

        void AddFilterPenalty(ISetupFilterPenalty penalty);

        ISetupFilterPenalty GetFilterPenalty(int index);

        void RemovePenaltyAt(int index);

        void ClearPenalties();
    }
}
