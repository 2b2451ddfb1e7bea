/*
 * A condition list whose Add sets the previous last condition's AndOr to And before appending.
 * Because Add is hidden with new, this linking runs only through this type.
 */
using System.Collections.Generic;

using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class SetupFilterConditions : List<ISetupFilterCondition>
    {
        public new void Add(ISetupFilterCondition condition)
        {
            if (this.Count != 0)
            {
                this[Count - 1].AndOr = PELOperator.And;
            }

            base.Add(condition);
        }
    }
}
