/*
 * Finds the first object of a given type whose objName equals a given name, searching within the
 * organization of the current thread's identity. It returns that object's UniqueId, or Guid.Empty
 * when no object matches.
 */
using System;
using System.Threading;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Connection;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.Core;
using BelroTec.Security;

namespace Garletor.TMServer.Client.Tools
{
    /// <summary>
    /// Holds a single static lookup. It needs a live IServerConnection and a GarletorIdentity on
    /// the current thread.
    /// </summary>
    public class DuplicateNameChecker
    {
        /// <summary>
        /// Checks if an object with the same name has already been defined.  Returns they Guid for that object, Guid.Empty if none was found.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public static Guid DuplicateNameExists(String objectType, String objectName, IServerConnection serverConnection)
        {
            ICeafQuery query = QueryManager.CreateQuery(SearchScope.SearchWithinOrganization, QueryOptions.None, objectType);

            // Equality filter on objName. The query also asks for that property through
            // AddDefinition below.
            ICeafQueryStringFilter stringFilter = QueryManager.CreateStringFilter("objName", StringFilterOperator.Equal, objectName);
            query.ObjectTypes[objectType].AddFilter(stringFilter);

            query.ObjectTypes[objectType].AddDefinition("objName");

            // If the current principal's identity is not a GarletorIdentity, the cast gives null
            // and reading ParentGuid throws NullReferenceException.
            Guid thisId = (Thread.CurrentPrincipal.Identity as GarletorIdentity).ParentGuid;

            using (var connection = serverConnection.CreateInstanceProvider<IObjectProvider>())
            {
                // The same parent guid is passed as both ids to GetObjectCollection.
                ICeafObjectCollection objects = connection.GetObjectCollection(thisId, thisId, query);

                ICeafObject[] objectArray = objects.GetObjects(objectType);

                // When several objects share the name, only the first one returned is reported.
                if (objectArray.Length > 0)
                {
                    return objectArray[0].UniqueId;
                }

                return Guid.Empty;
            }
        }
    }
}
