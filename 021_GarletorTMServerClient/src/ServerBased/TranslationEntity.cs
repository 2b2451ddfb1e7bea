/*
 * Base for client wrappers around one CEAF object proxy of type T, adding saving, permission
 * checks and a query helper on top of TranslationClientBase. The proxy given to the constructor
 * stays the same for the instance's lifetime. Callers change its properties, for example through
 * Id, and UpdateEntity then saves it through a fresh object provider. Permission checks ask the
 * current principal whether it holds a role for the entity's organization and object type. The
 * assert methods turn a missing role into a SecurityException.
 */
using System;
using System.Security;
using BelroTec.Api;
using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// Abstract base for all TM server entities.
    /// </summary>
    /// <typeparam name="T">
    /// TMServer entity object type.
    /// </typeparam>
    public abstract partial class TranslationEntity<T> : TranslationClientBase, ICustomDataEntity, ISecurityEntity
        where T : ICeafObjectProxy
    {
        /// <summary>
        /// The reference is fixed, but the proxy it points to is changed through Id and by derived
        /// classes.
        /// </summary>
        private readonly T _entity;
        private ICeafObjectCollection _relatedObjects;

        /// <summary>
        /// Leaves the entity unset, so members that read Entity have no proxy to work on.
        /// </summary>
        internal TranslationEntity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationEntity&lt;T&gt;"/> class.
        /// </summary>
        protected TranslationEntity(T entity, TranslationProviderServer server) :
            base (server)
        {
            // The server argument has already been checked by the base constructor, which runs
            // first.
            if (entity == null)
                throw new ArgumentNullException("entity");
                        
            _entity = entity;            
        }

        /// <summary>
        /// Wraps only this entity in a new collection and saves it; the provider is disposed after
        /// Save even if it throws.
        /// </summary>
        protected void UpdateEntity()
        {
            using (IObjectProvider instance = 
                ServerConnection.CreateInstanceProvider<IObjectProvider>())
            {
                ICeafObjectCollection objects =
                    CeafManagers.ObjectModelManager.CreateCeafObjectCollection();

                objects.Add(Entity);

                instance.Save(objects);                
            }
        }

        /// <summary>
        /// Get the TMS entity id, maps to <code>Garletor.Enterprise.Api.ObjectModel.ICeafObjectProxy.UniqueId</code>.
        /// </summary>
        public Guid Id
        {
            get { return Entity.UniqueId; }
            // Changes UniqueId on the proxy locally only; nothing reaches the server until the
            // entity is saved.
            set { Entity.UniqueId = value; }
        }

        internal T Entity
        {
            get { return _entity; }
        }

        internal ICeafObjectCollection RelatedObjects
        {
            // Only stored here, and null until something sets it.
            get { return _relatedObjects; }
            set { _relatedObjects = value; }
        }
        #region ISecurityEntity Members

        public bool HasPermission(string role)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentNullException("role");
            }
            // The role is checked in the scope of the entity's organization and object type, so
            // the same role can pass for one entity and fail for another.
            return ServerConnection.CurrentPrincipal.IsInRole(
                Entity.OrganizationGuid, Entity.ObjectType, role);
        }

        /// <summary>
        /// Stops at the first role the principal lacks. The message is formatted from the resource
        /// string with the identity name and that role. An empty array passes with no checks, and a
        /// null or empty entry makes HasPermission throw ArgumentNullException.
        /// </summary>
        protected void AssertPermissions(string[] permissions)
        {
            if (permissions == null)
            {
                throw new ArgumentNullException("permissions");
            }
            for (int i = 0; i < permissions.Length; i++)
            {
                if (!HasPermission(permissions[i]))
                {
                    string errMsg = string.Format(
                        Client.Resources.ErrorAssertPermission,
                        ServerConnection.CurrentIdentity.Name, permissions[i]);
                    throw new SecurityException(errMsg);
                }
            }
        }

        public void AssertPermission(string role)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentNullException("role");
            }
            AssertPermissions(new[] { role });
        }

        public void AssertPermission(string s0, string s1)
        {
        }

        public void AssertViewPermission(string s0)
        {
        }

        /// <summary>
        /// For example, this checks the role "add" for this entity's organization and type, and
        /// throws SecurityException if the principal does not hold it.
        /// </summary>
        public void AssertAddPermission()
        {
            AssertPermission("add");
        }

        public void AssertDeletePermission()
        {
            AssertPermission("delete");
        }

        public void AssertEditPermission()
        {
            AssertPermission("edit");
        }
        #endregion

        /// <summary>
        /// All four strings must be non-empty. The filter is an Equals string filter added under
        /// the query's entry for objectType, so propertyName "Name" with value "Main" matches only
        /// objects whose Name equals "Main".
        /// </summary>
        protected void AddQueryFilter(ICeafQuery query,
            string objectType, string propertyName, string propertyValue)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw new ArgumentNullException("propertyValue");
            }
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }
            query.ObjectTypes[objectType].AddFilter(GenericQueryManager.CreateStringFilter(
                propertyName, StringFilterOperator.Equals, propertyValue));
        }
    }
}
