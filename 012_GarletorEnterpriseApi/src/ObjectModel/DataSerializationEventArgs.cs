using System;
using System.Data.Common;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Event arguments for performing deserialization of a data reader column
    /// value.
    /// </summary>
    public class DataSerializationEventArgs : EventArgs
    {
        // Publicly accessible data reader for application
        // classes to consume.
        public readonly DbDataReader Reader;

        /// <summary>
        /// Constructs a new <see cref="DataSerializationEventArgs"/> with the
        /// specified <see cref="DbDataReader"/>.
        /// </summary>
        /// <param name="reader">The <see cref="DbDataReader"/> used to access the inner
        /// value during custom serialization.</param>
        public DataSerializationEventArgs(DbDataReader reader)
        {
            // Rejected at construction so that handlers can always use Reader without a null
            // check.
            if(reader==null)
                throw new ArgumentNullException("reader");

            Reader = reader;
        }
    }
}
