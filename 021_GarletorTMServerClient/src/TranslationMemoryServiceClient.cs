/*
 * Sends field-definition requests for TMs to the server. Each call opens a fresh IObjectProvider
 * from the stored connection, issues one named Query with the request object, and disposes the
 * provider once the result is returned. The add, remove, rename, replace, delete and generic
 * update wrappers all go through FieldGroupUpdateOperation and differ only in the operation name
 * they pass.
 */
using System;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Providers;
using Garletor.TMServer.Entities;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.TMServer.Client
{
    /// <summary>
    /// A proxy-like class to deal with TM Connector objects
    /// </summary>
    class TranslationMemoryServiceClient
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, so every method opens its
        /// providers from this connection.
        /// </summary>
        private readonly IServerConnection _connection;

        public TranslationMemoryServiceClient(IServerConnection serverConnection)
        {
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }

            _connection = serverConnection;
        }

        /// <summary>
        /// Returns a new provider from the connection. The caller owns it and must dispose it, as
        /// every method here does with using.
        /// </summary>
        public T Connect<T>() where T : IInstanceProvider
        {
            return _connection.CreateInstanceProvider<T>();
        }

        #region Field update
        /// <summary>
        /// Sends the update under its own operation name and returns the FieldDefinitions the
        /// server replies with. Unlike FieldGroupUpdateOperation, this method does not check its
        /// argument.
        /// </summary>
        public FieldDefinitions UpdateTemplate(FieldDefinitionUpdate update)
        {
            
            // If TM didn't already have fields, then we need to persist the updated field group
            using (var connection = Connect<IObjectProvider>())
            {
                return connection.Query<FieldDefinitions>(
                    "garletor.tm.fgt.btchupdt", null, null, update);
            }
        }

        /// <summary>
        /// Asks the server for the field definitions that belong to the given token. A null token
        /// is rejected before any connection is opened.
        /// </summary>
        public FieldDefinitions GetCurrentFieldDefinitions(TMToken token)
        {
            // Validate parameters
            if (token == null)
                throw new ArgumentNullException("token");

            // Search the OM for any existing FieldDefinitions
            FieldGroupStatus status = null;

            using (var connection = Connect<IObjectProvider>())
            {
                status = connection.Query<FieldGroupStatus>("garletor.tm.fg.getdef", null, null, token);
            }

            // A status whose Success is false becomes an InvalidOperationException instead of
            // returning partial definitions.
            if (!status.Success)
            {
                throw new InvalidOperationException("Query current FieldDefinitions failed.");
            }

            return status.FieldDefinitions;
        }

        /// <summary>
        /// Each of these wrappers returns the server's FieldGroupStatus unchanged. None of them
        /// checks Success; that is left to the caller.
        /// </summary>
        public FieldGroupStatus AddFieldRange(FieldDefinitionUpdate update)
        {
            return FieldGroupUpdateOperation("garletor.tm.fg.addrange", update);
        }

        public FieldGroupStatus RemoveFieldPicklistValue(FieldDefinitionUpdate update)
        {
            return FieldGroupUpdateOperation("garletor.tm.fg.rmpklstval", update);
        }

        public FieldGroupStatus RenameField(FieldDefinitionUpdate update)
        {
            return FieldGroupUpdateOperation("garletor.tm.fg.renamef", update);
        }

        public FieldGroupStatus ReplaceFieldName(FieldDefinitionUpdate update)
        {
            return FieldGroupUpdateOperation("garletor.tm.fg.renamefon", update);
        }

        public FieldGroupStatus DeleteFieldDefinitions(FieldDefinitionUpdate update)
        {
            return FieldGroupUpdateOperation("garletor.tm.fg.delfdef", update);
        }

        public FieldGroupStatus RemoveField(FieldDefinitionUpdate update)
        {
            return FieldGroupUpdateOperation("garletor.tm.fg.delfield", update);
        }

        /// <summary>
        /// Generic field update method on the server
        /// </summary>
        public FieldGroupStatus UpdateFields(FieldDefinitionUpdate update)
        {
            return FieldGroupUpdateOperation("garletor.tm.updatefields", update);
        }

        #endregion

        #region Field update - generic code
        /// <summary>
        /// Checks both arguments before connecting: an operation name that is null or empty, or an
        /// update that is null, throws ArgumentNullException.
        /// </summary>
        public FieldGroupStatus FieldGroupUpdateOperation(String operation, FieldDefinitionUpdate update)
        {
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            if (update == null)
            {
                throw new ArgumentNullException("update");
            }

            using (var connection = Connect<IObjectProvider>())
            {
                // Returning from inside the using block still disposes the provider once the query
                // result has been obtained.
                return connection.Query<FieldGroupStatus>(operation, null, null, update);
            }
        }
        #endregion
    }
}
