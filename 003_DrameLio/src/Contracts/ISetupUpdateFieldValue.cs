/*
 * One field value written on update: the field, its id, its value type and the value as a string.
 */
using System;

using DrameLio.Data;

namespace DrameLio.Contracts
{
    public interface ISetupUpdateFieldValue : IBaseSetup, ICloneable
    {
        PField Field
        {
            get;
            set;
        }

        string ID
        {
            get;
            set;
        }

        PEFieldValueType Type
        {
            get;
            set;
        }

        string Value
        {
            get;
            set;
        }
    }
}
