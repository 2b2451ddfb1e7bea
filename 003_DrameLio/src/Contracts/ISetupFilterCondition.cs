/*
 * One cloneable, XML-persisted filter condition: a field, a comparison operator, a value, an
 * optional negation and the And/Or link to the next condition, plus methods that turn these parts
 * into filter text.
 */
using System;

using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for filter condition for a filter set
    /// </summary>
    public interface ISetupFilterCondition : IBaseSetup, ICloneable
    {
        bool NotValue
        {
            get;
            set;
        }

        PField Field
        {
            get;
            set;
        }

        PEOperator Operator
        {
            get;
            set;
        }

        string Value
        {
            get;
            set;
        }

        PELOperator AndOr
        {
            get;
            set;
        }

        string PrepareFilterFieldText();
        string PrepareFilterOperatorText();

        string PrepareFilterCondition();
    }
}
