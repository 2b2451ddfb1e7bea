/*
 * A named filter that carries a penalty value, an ordered condition list and a parentheses option,
 * with Reset, XML load and save, and cloning.
 */
using System;

using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for a separate filter containing filter conditions
    /// </summary>
    public interface ISetupFilterPenalty : IBaseSetup, ICloneable
    {
        string Name
        {
            get;
            set;
        }

        int Penalty
        {
            get;
            set;
        }

        bool UseParentheses
        {
            get;
            set;
        }

        SetupFilterConditions Conditions
        {
            get;
        }

        void Reset();
    }
}
