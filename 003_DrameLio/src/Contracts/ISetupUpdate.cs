/*
 * Update settings: the URI of the TM to update, the kind of user name to record, and an enumerable
 * collection of field values found by index or id.
 */
using System;
using System.Collections.Generic;

using DrameLio.Data;

namespace DrameLio.Contracts
{
    public interface ISetupUpdate : IEnumerable<ISetupUpdateFieldValue>, IBaseSetup, ICloneable
    {
        string UpdateTMUri
        {
            get;
            set;
        }

        PEUserType UpdateUserType
        {
            get;
            set;
        }

        int GetFieldCount();

        void AddFieldValue(ISetupUpdateFieldValue fieldValue);

        ISetupUpdateFieldValue GetFieldValue(int index);

        ISetupUpdateFieldValue GetFieldValue(string id);

        void ClearFieldValues();
    }
}
