using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using System.Xml;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// Provides various methods and properties mandatory for utilising the business object layer.
	/// </summary>
	/// <typeparam name="T">A <see cref="ICeafObjectProxy"/> type.</typeparam>
	public abstract partial class BusinessObjectProxy<T> : IBusinessObjectProxy<T> where T : ICeafObjectProxy
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="organization">The organization associated with this business object.</param>
		/// <param name="objectType">The type of the business object.</param>
		/// <exception cref="ArgumentNullException">When either of the arguments are null.</exception>
		protected BusinessObjectProxy(IOrganization organization, string objectType)
			: this(objectType)
		{
			if (organization == null)
			{
				throw new ArgumentNullException("organization");
			}
			// The OrganizationScope setter also copies the organization id onto Entity, which
			// creates the entity in Context on first use.
			OrganizationScope = organization;
		}

		/// <summary>
		/// Constructor for instances where an organization is not available to the instance at construction time.
		/// </summary>
		/// <param name="objectType">The type of business object</param>
		/// <exception cref="ArgumentNullException">When either of the arguments are null.</exception>
		protected BusinessObjectProxy(string objectType)
		{
			if (String.IsNullOrEmpty(objectType))
			{
				throw new ArgumentNullException("objectType");
			}

			// The context is not set here. The Context getter creates a private
			// BusinessDataContext lazily when it is first read.
			_objectType = objectType;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="organization">The organization associated with this business object.</param>
		/// <param name="objectType">The type of the business object.</param>
		/// <param name="context">A reference to the business data context which manages this instance.</param>
		/// <exception cref="ArgumentNullException">When either of the arguments are null.</exception>
		protected BusinessObjectProxy(IOrganization organization, string objectType, IBusinessDataContext context)
			: this(objectType, context)
		{
			if (organization == null)
			{
				throw new ArgumentNullException("organization");
			}
			OrganizationScope = organization;
		}

		/// <summary>
		/// Constructor for instances where an organization is not available to the instance at construction time.
		/// </summary>
		/// <param name="objectType">The type of business object</param>
		/// <param name="context">A reference to the business data context which manages this instance.</param>
		/// <exception cref="ArgumentNullException">When objectType or context are null.</exception>
		protected BusinessObjectProxy(string objectType, IBusinessDataContext context)
		{
			if (String.IsNullOrEmpty(objectType))
			{
				throw new ArgumentNullException("objectType");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			_objectType = objectType;
			Context = context;
		}

		#region IBusinessObject Members

		/// <summary>
		/// Tests current user permissions on an instance object against 
		/// role with the scope of the instance's organization.
		/// </summary>
		/// <param name="role">The role to test permissions against.</param>
		/// <returns>True if user has requested permission.</returns>
		/// <exception cref="ArgumentNullException">When role is null.</exception>
		public bool HasPermission(string role)
		{
			if (string.IsNullOrEmpty(role))
			{
				throw new ArgumentNullException("role");
			}
			// The organization id comes from the entity, so an empty entity is created if none
			// exists yet.
			return Connection.CurrentPrincipal.IsInRole(OrganizationId, ObjectType, role);
		}

		/// <summary>
		/// Tests current user permissions on an instance object against 
		/// role with the scope of the instance's organization.
		/// </summary>
		/// <param name="objectType">Type of objects to test permissions against.</param>
		/// <param name="role">The role to test permissions against.</param>
		/// <returns>True if user has requested permission.</returns>
		/// <exception cref="ArgumentNullException">When objectType or role is null.</exception>
		public bool HasPermission(string objectType, string role)
		{
			if (String.IsNullOrEmpty(objectType))
			{
				throw new ArgumentNullException("objectType");
			}

			if (string.IsNullOrEmpty(role))
			{
				throw new ArgumentNullException("role");
			}
			return Connection.CurrentPrincipal.IsInRole(OrganizationId, objectType, role);
		}

		/// <summary>
		/// Asserts current user permissions on an instance object against 
		/// role with the scope of the instance's organization.
		/// </summary>
		/// <param name="role">The role to test permissions against.</param>
		/// <exception cref="ArgumentNullException">When role is null.</exception>
		/// <exception cref="SecurityException">If user does not have the permission.</exception>
		public void AssertPermission(string role)
		{
			AssertPermission(ObjectType, role);
		}

		/// <summary>
		/// Asserts current user permissions on an instance object against 
		/// role with the scope of the instance's organization.
		/// </summary>
		/// <param name="objectType">Type of objects to test permissions against.</param>
		/// <param name="role">The role to test permissions against.</param>
		/// <exception cref="ArgumentNullException">When objectType or role is null.</exception>
		/// <exception cref="SecurityException">If user does not have the permission.</exception>
		public void AssertPermission(string objectType, string role)
		{
			if (!HasPermission(objectType, role))
			{
				// The format arguments are in the order organization, type, role, while the
				// placeholders appear in the message as role, type, organization.
				throw new SecurityException(String.Format("Current user does not have '{2}' permission for objects of type '{1}' within the scope of organization '{0}'.", OrganizationId, objectType, role));
			}
		}

		/// <summary>
		/// Asserts current user permissions on an instance object against 
		/// role with the scope of the instance's organization.
		/// </summary>
		/// <exception cref="SecurityException">If user does not have the permission.</exception>
		public void AssertSavePermission()
		{
			// An object that already has an id is treated as an edit, and one without an id as an
			// add.
			if (Entity.CurrentObject.HasId)
			{
				AssertEditPermission();
			}
			else
			{
				AssertAddPermission();
			}
		}

		/// <summary>
		/// Asserts "edit" permissions against current user and a business object.
		/// </summary>
		/// <exception cref="SecurityException">If user does not have the permission.</exception>
		public void AssertEditPermission()
		{
			AssertPermission("edit");
		}

		/// <summary>
		/// Asserts "add" permissions against current user and a business object.
		/// </summary>
		/// <exception cref="SecurityException">If user does not have the permission.</exception>
		public void AssertAddPermission()
		{
			AssertPermission("add");
		}

		/// <summary>
		/// Asserts "delete" permissions against current user and a business object.
		/// </summary>
		/// <exception cref="SecurityException">If user does not have the permission.</exception>
		public void AssertDeletePermission()
		{
			AssertPermission("delete");
		}

		/// <summary>
		/// Asserts "view" permissions against current user and a business object.
		/// </summary>
		/// <exception cref="SecurityException">If user does not have the permission.</exception>
		public void AssertViewPermission()
		{
			AssertPermission("view");
		}

		/// <summary>
		/// Gets the data context which manages this instance.
		/// </summary>
		/// <example>
		/// Any additional objects attached to the underlying object container prior 
		/// to a save operation will automatically be persisted with their reference
		/// object.  If two business objects share the same container, the relevant
		/// underlying object for both will be persisted as a single batch operation.
		/// </example>
		public IBusinessDataContext Context
		{
			get
			{
				// A lazily created context is private to this instance. Objects are saved as one
				// batch only if they were given the same context.
				if (_context == null)
				{
					_context = new BusinessDataContext();
				}
				return _context;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException(ClientStrings.ErrorBusinessObjectContextCannotBeNull);
				}
				_context = value;
			}
		}

		/// <summary>
		/// Gets the current valid connection object.
		/// </summary>
		/// <remarks>Returns <![CDATA[null]]> if not connected.  If the property <see cref="P:OrganizationScope"/> is set object will 
		/// attempt to pick up a reference to a connection from the above business object instance.</remarks>
		public IServerConnection Connection
		{
			get 
			{
				// The connection is borrowed from the scoping organization only while no
				// connection has been set. Once copied, it is kept even if OrganizationScope
				// changes later.
				if (_serverConnection == null && OrganizationScope != null && ((IBusinessObject)OrganizationScope).Connection != null)
				{
					_serverConnection = ((IBusinessObject)OrganizationScope).Connection;
				}
				return _serverConnection; 
			}
			set { _serverConnection = value; }
		}

		/// <summary>
		/// Gets the identifier of the type of proxy object the business object class acts upon.
		/// </summary>
		/// <remarks>When overriden in a derived class, this property will normally 
		/// return a fixed string e.g. "mstrm" or "org" etc.</remarks>
		public string ObjectType
		{
			get { return _objectType; }
		}

		/// <summary>
		/// Gets or sets the organization which scopes this instance.
		/// </summary>
		public IOrganization OrganizationScope
		{
			get { return _organization; }
			set
			{
				_organization = value;
				// Assigning null throws here, because the id is read from the organization.
				OrganizationId = _organization.Id;
			}
		}

		/// <summary>
		/// Gets or sets the underlying object proxy maintained by this instance.
		/// </summary>
		public T Entity
		{
			get
			{
				if (_entity == null)
				{
					// Reading Entity creates and adds a new object to the container, so even
					// getters such as Id have that side effect.
					_entity = Context.Container.CreateObject<T>(ObjectType);
				}
				return _entity;
			}
			set
			{
				if (value != null)
				{
					// The value is added to this context's container only if it is not already
					// there, so one proxy is never added twice.
					if (!Context.Container.Contains(value))
					{
						Context.Container.Add(value);
					}
					_entity = value;
				}
				else if(_entity != null)
				{
					// Assigning null removes the current entity from the container, but _entity
					// keeps its reference.
					Context.Container.Remove(_entity);
				}
			}
		}

		/// <summary>
		/// Gets the underlying object proxy mainted by this instance.
		/// </summary>
		public ICeafObjectProxy Proxy
		{
			get { return Entity; }
		}

		/// <summary>
		/// Gets or sets the underlying entity id.
		/// </summary>
		public Guid Id
		{
			get { return Entity.UniqueId; }
			set
			{
				T entity = Entity;
				entity.UniqueId = value;
			}
		}

		/// <summary>
		/// Gets or sets the underlying entity's parent id.
		/// </summary>
		public Guid ParentId
		{
			get { return Entity.ParentGuid; }
			set
			{
				T entity = Entity;
				entity.ParentGuid = value;
			}
		}

		/// <summary>
		/// Gets or sets the underlying entity's organization id.
		/// </summary>
		public Guid OrganizationId
		{
			get { return Entity.OrganizationGuid; }
			set
			{
				T entity = Entity;
				entity.OrganizationGuid = value;
			}
		}

		/// <summary>
		/// Saves a business object back to the server.
		/// </summary>
		/// <param name="businessObject"><see cref="IBusinessObjectProxy" /> to save.</param>
		/// <exception cref="ArgumentNullException">When businessObject is null.</exception>
		public void SaveObject<TBusiness>(TBusiness businessObject) where TBusiness : IBusinessObject
		{
			if (businessObject == null)
			{
				throw new ArgumentNullException("businessObject");
			}
			SaveObjects(new IBusinessObject[] { businessObject });
		}

		/// <summary>
		/// Saves a batch of business objects back to the server.
		/// </summary>
		/// <param name="businessObjects">A collection of business objects to persist back to the server.</param>
		/// <exception cref="ArgumentNullException">When businessObjects is null.</exception>
		public void SaveObjects<TBusiness>(ICollection<TBusiness> businessObjects) where TBusiness : IBusinessObject
		{
			if (businessObjects == null)
			{
				throw new ArgumentException("businessObjects");
			}

			bool anyModified = false;
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings ws = new XmlWriterSettings();
			ws.OmitXmlDeclaration = true;
			ws.Indent = false;
			using (XmlWriter xw = XmlWriter.Create(sb, ws))
			{
				xw.WriteStartElement("Data", "http://schemas.garletor.com/2008/CeafData");
				var writtenContainers = new HashSet<ICeafObjectCollection>();
				foreach (var businessObject in businessObjects)
				{
					// Every modified object in each business object's container is written, not
					// just its entity. A container shared by several business objects is written
					// once.
					if (!writtenContainers.Add(businessObject.Context.Container))
					{
						continue;
					}
					foreach (var ceafObject in businessObject.Context.Container)
					{
						if (ceafObject.IsModified || ceafObject.PropertiesModified)
						{
							((IXmlSerializable) ceafObject).WriteXml(xw);
							anyModified = true;
						}
					}
				}
				xw.WriteEndElement();
			}

			// If nothing was modified, no server call is made.
			if (anyModified)
			{
				using (IObjectProvider objPro = Connection.CreateInstanceProvider<IObjectProvider>())
				{
					objPro.Save(sb.ToString());
				}
			}
		}

		/// <summary>
		/// Deletes a single object from the server.
		/// </summary>
		/// <param name="businessObject">The business object to delete.</param>
		/// <exception cref="ArgumentNullException">When businessObject is null or empty.</exception>
		public void DeleteObject<TBusiness>(IBusinessObject businessObject) where TBusiness : IBusinessObject
		{
			if (businessObject == null)
			{
				throw new ArgumentNullException("businessObject");
			}
			DeleteObjects(new IBusinessObject[] { businessObject });
		}

		/// <summary>
		/// Deletes a collection of business objects from the server.
		/// </summary>
		/// <param name="businessObjects">A collection of business objects to delete from the server.</param>
		/// <exception cref="ArgumentNullException">When businessObjects is null.</exception>
		public void DeleteObjects<TBusiness>(ICollection<TBusiness> businessObjects) where TBusiness : IBusinessObject
		{
			if (businessObjects == null)
			{
				throw new ArgumentException("businessObjects");
			}
			ICeafObjectCollection objects = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
			foreach (IBusinessObject businessObject in businessObjects)
			{
				// Only the identity fields are copied into fresh stubs in a new collection, so the
				// delete does not touch the business objects' own containers.
				ICeafObject proxy = objects.CreateObject(businessObject.Proxy.ObjectType, false, false);
				proxy.UniqueId = businessObject.Id;
				proxy.ParentGuid = businessObject.ParentId;
				proxy.OrganizationGuid = businessObject.OrganizationId;
				objects.Add(proxy);
			}
			using (IObjectProvider objPro = Connection.CreateInstanceProvider<IObjectProvider>())
			{
				objPro.Delete(objects);
			}
		}

		/// <summary>
		/// Each result is wrapped in a new TBusiness. The scope is set first, so the entity and
		/// parent id assignments below apply to an object that already has its organization id.
		/// </summary>
		private static IEnumerable<TInterface> _getEnumerator<TBusiness, TInterface, TProxy>(ICeafQuery query, 
			IServerConnection connection, IOrganization organzation, Guid parentGuid) 
			where TBusiness : TInterface, new() 
			where TInterface : IBusinessObjectProxy<TProxy>
			where TProxy : ICeafObjectProxy
		{
			ICeafObjectCollection results;
			using (IObjectProvider objectProvider = connection.CreateInstanceProvider<IObjectProvider>())
			{
				results = objectProvider.GetObjectCollection(organzation.Id, parentGuid, query);
			}
			foreach (TProxy result in query.ObjectTypes.Keys.SelectMany(objectType => results.GetObjects<TProxy>(objectType)))
			{
				yield return new TBusiness
				{
					OrganizationScope = organzation,
					Entity = result,
					ParentId = parentGuid
				};
			}
		}

		/// <summary>
		/// Returns an enumerator which can be used to iterate all available business objects.
		/// </summary>
		/// <param name="chunkSize">The number of objects to retrieve as part of each batch operation.</param>
		/// <param name="objectType">The business object type search for when iterating the results.</param>
		/// <param name="searchScope">The subject scope for the business objects to iterate.</param>
		/// <exception cref="ArgumentNullException">When objectType is null.</exception>
		/// <exception cref="ArgumentException">When chunkSize is less than 1 or greater than 1000.</exception>
		public IEnumerable<TInterface> GetEnumerator<TBusiness, TInterface, TProxy>(int chunkSize, string objectType, SearchScope searchScope)
			where TBusiness : TInterface, new()
			where TInterface : IBusinessObjectProxy<TProxy> where TProxy : ICeafObjectProxy
		{
			if (String.IsNullOrEmpty(objectType))
			{
				throw new ArgumentNullException("objectType");
			}
			// The valid range is 1 to 1000 inclusive.
			if (chunkSize < 1 || chunkSize > 1000)
			{
				throw new ArgumentException("The chunk Size must be a number between 1 and 1000");
			}
			((IBusinessObject) OrganizationScope).AssertPermission(objectType, "view");

			Guid[] ids;
			using (var objectProvider = Connection.CreateInstanceProvider<IObjectProvider>())
			{
				 // Id is this object's own entity id, used as the search root. The same value
				 // becomes ParentId on every result.
				 ids = objectProvider.GetObjectIds(Id, objectType, searchScope);
			}
			ICeafQuery query = null;
			// The ids are queried in batches of chunkSize. For example, 2500 ids with a chunk size of
			// 1000 give batches of 1000, 1000 and 500. No ids give no query, as a query without ids
			// answers the whole organization.
			int i = 0;
			int offset = 0;
			// Offset is only advanced inside the inner loop, so each pass consumes between 1
			// and chunkSize ids and the outer loop always ends.
			while (offset < ids.Length)
			{
				// Ids only.
				query = CeafManagers.QueryManager.CreateQuery(SearchScope.Ids, QueryOptions.None, objectType);

				i = 0;
				while (i < chunkSize && offset < ids.Length)
				{
					query.ObjectTypes[objectType].AddObject(ids[offset]);
					++i;
					++offset;
				}

				foreach (var item in _getEnumerator<TBusiness, TInterface, TProxy>(query, Connection, OrganizationScope, Id))
				{
					yield return item;
				}
			}
		}

		private IServerConnection _serverConnection;
		private IBusinessDataContext _context;
		private T _entity;
		private readonly string _objectType; 
		// ReSharper disable once InconsistentNaming
		private IOrganization _organization;
		#endregion
	}
}
