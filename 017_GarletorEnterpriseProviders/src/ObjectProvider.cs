using System;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Garletor.Enterprise.Messaging;

namespace Garletor.Enterprise.Providers
{
	/// <summary>
	///  Provider used to gain access to any kind of object in the REAPI system, at the object level..
	/// </summary>
	public class ObjectProvider : InstanceProvider, Garletor.Enterprise.Api.Providers.IObjectProvider
	{
		#region Constructors


		/// <summary>
		/// Constructs a new ObjectProvider instance
		/// </summary>
		public ObjectProvider()
		{
		}


		#endregion

		#region IObjectProvider Data Methods

		/// <summary>
		/// Returns the services as an xpath navigable structure, this can be used to 
		/// produce xml definitions of any peice of data in the Ceaf data structure,
		/// normally developers can make use of the data returned in XPath, Linq to XML, Xsl, XmlReader/XmlDocument.
		/// </summary>
		/// <param name="organizationId">The organization that contains the data</param>
		/// <param name="objectType">The name of the object type</param>
		/// <returns>An xpath navigable structure containing the xml inforamtion</returns>
		public virtual IXPathNavigable GetDefinitionXml(Guid organizationId, string objectType)
		{
			// The definition query is scoped to the organization itself, so the organization id is
			// passed as both the organization and the parent below.
			Api.ObjectModel.ICeafQuery query =
				CeafQueryManager.CreateObjectTypeDefinitionQuery(organizationId, objectType);
			// Passing an empty organization id fails here with ArgumentNullException, since it is
			// also the parent id checked by _getGenericObjectData.
			return this.GetObjectXml(organizationId, organizationId, query);
		}

		/// <summary>
		/// Retrieves an xml representation of the object properties of a given object type's id.
		/// and the type properties id.
		/// Remember that TypeProperties are the properties of the object which are actually created by the
		/// developer in the studio.
		/// </summary>
		/// <param name="organizationId">The organization Id which contains the objects.</param>
		/// <param name="objectType">The name of the object type.</param>
		/// <param name="objectId">The id of the object.</param>
		/// <returns>An Xml navigable structure with the objects type and type property values.</returns>
		public virtual IXPathNavigable GetDefinitionAndObjectXml(
				Guid organizationId, string objectType, Guid objectId)
		{
			// A single id is wrapped in a one-element array so the array overload's checks and
			// query are shared; an empty id is not rejected at this point.
			return GetDefinitionAndObjectXml(organizationId, objectType, new Guid[1] { objectId } );
		}


		/// <summary>
		/// Retrieves all of the instance information from a given parentId which
		/// were instances of a specified object type.
		/// This query provides the instance information whether or not
		/// the returned instances are derived from a mapped object type(or derived mapping object type)
		/// or simply just an instance of the specified object type.
		/// </summary>
		/// <returns>
		/// An Xml navigable structure with the instances of a particular object type.
		/// </returns>
		public IXPathNavigable GetObjectXml(
			System.Guid organizationId, System.Guid parentId, Api.ObjectModel.ICeafQuery query)
		{
			// The document is built from the reader over the whole message body, so the result
			// holds the entire reply in memory.
			IXPathNavigable navigableDocument = null;

			// Request a body reader at the ceaf data point.
			System.ServiceModel.Channels.Message message =
				this._getGenericObjectData(organizationId, parentId, query);
			// A message body can be read only once, so this reader is the only access to the
			// reply; the message is not used again after this.
			XmlReader xr = message.GetReaderAtBodyContents();

            // XPathDocument is read-only; callers that need to edit the result should use
            // GetObjectXmlDoc instead.
            navigableDocument = new XPathDocument(xr);
            return navigableDocument;
		}

		/// <summary>
		/// Retrieves the ids of the instances of a specified object type
		/// found from a given parentId within the given search scope.
		/// </summary>
		/// <returns>
		/// The ids of the matching instances.
		/// </returns>
		public System.Guid[] GetObjectIds(Guid parentId, string objectType, Api.SearchScope searchScope)
		{
			// An empty parent id is reported as ArgumentNullException rather than
			// ArgumentException, the same as the other Guid checks in this class.
			if (Guid.Equals(parentId, Guid.Empty))
			{
				throw new System.ArgumentNullException("parentId");
			}
			// Null and empty type names are both rejected with the same exception.
			if ((null == objectType) || (0 == objectType.Length))
			{
				throw new System.ArgumentNullException("objectType");
			}

			// The zero passed here selects no query options, unlike
			// CreateObjectPropertiesCeafQuery, which asks for system fields and values.
			Api.ObjectModel.ICeafQuery query =
				CeafQueryManager.CreateQuery(searchScope, 0, objectType);

			// Only the parent is set on this query; no organization id is assigned, unlike the
			// queries sent through _getGenericObjectData.
			query.ParentId = parentId;

			// This uses the ceaf.getobjectids handler, not getgenericinstancedata, and the reply
			// body is read as a Guid array rather than as XML.
			Message message = this.Query(
				"ceaf.getobjectids", null, null, query);

			return message.GetBody<Guid[]>();
		}

        /// <summary>
        /// Retrieves all of the instance information from a given parentId which
        /// were instances of a specified object type.
        /// This query provides the instance information whether or not
        /// the returned instances are derived from a mapped object type(or derived mapping object type)
        /// or simply just an instance of the specified object type.
        /// </summary>
        /// <returns>
        /// An Xml document with the instances of a particular object type.
        /// </returns>
        protected XmlDocument GetObjectXmlDoc(
            Guid organizationId, Guid parentId, Api.ObjectModel.ICeafQuery query)
        {
            // Request a body reader at the ceaf data point.
            System.ServiceModel.Channels.Message message =
                this._getGenericObjectData(organizationId, parentId, query);
            // The body can be consumed only once; it is loaded straight into a document the caller
            // can edit.
            XmlReader xr = message.GetReaderAtBodyContents();

            // Create an xml document and populate it with the xml data.
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(xr);
            return xmlDocument;
        }
		
		/// <summary>
		/// Retrieves all of the instance information from a given parentId which
		/// were instances of a specified object type.
		/// This query provides the instance information whether or not
		/// the returned instances are derived from a mapped object type(or derived mapping object type)
		/// or simply just an instance of the specified object type.
		/// </summary>
		/// <returns>
		/// A Ceaf document of unboxed objects.
		/// </returns>
		public Api.ObjectModel.ICeafObjectCollection GetObjectCollection(
			System.Guid organizationId, System.Guid parentId, Api.ObjectModel.ICeafQuery query)
		{
			// The collection is created empty before the query is sent, so a failing request or
			// read never hands back a partly filled collection.
			Api.ObjectModel.ICeafObjectCollection  completeList = 
				CeafObjectModelManager.CreateCeafObjectCollection();

			// Request a body reader at the ceaf data point.
			System.ServiceModel.Channels.Message message =
				this._getGenericObjectData(organizationId, parentId, query);
			XmlReader xr = message.GetReaderAtBodyContents();
			// The collection fills itself from the body reader; the reply must be in the
			// collection's own XML format.
			completeList.ReadXml(xr);

			return completeList;
		}

		/// <summary>
		/// Adds or modifies an object in the data store.  This is a wrapper around the
		/// setgenericinstancedata service request built into CEAF.
		/// </summary>
		/// <param name="objectXml">the xml representing a single ceaf object(and possible child objects) to save</param>
		public void Save(string objectXml)
		{
			// Null and empty strings are both rejected before any message is sent.
			if (string.IsNullOrEmpty(objectXml))
			{
				throw new System.ArgumentNullException("objectXml");
			}

			try
			{
                // The raw string is wrapped in a body writer so the XML is written into the
                // message as it stands.
                base.Execute(
                    "setgenericinstancedata", null, null, new CeafObjectCollectionBodyWriter(objectXml));
			}
			catch (System.ServiceModel.FaultException<Garletor.Enterprise.Api.PlatformServiceFault> fex)
			{
				// Was this error thrown because the name was already in the system?
				if (fex.Code.Name == "db_username_in_use")
				{
					// Only the duplicate-user fault code is turned into a typed exception; all
					// other faults are rethrown unchanged, keeping their stack trace.
					throw new Api.GarletorUserExistsException(fex.Message, fex);
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Adds or modifies an object in the data store.  This is a wrapper around the
		/// setgenericinstancedata service request built into CEAF.
		/// </summary>
		/// <param name="objectXml">The xml document that contains the definition
		/// and data of the objects to save</param>
		public void Save(System.Xml.XmlDocument objectXml)
		{
			// Only null is checked; a document with no root element is still sent.
			if (null == objectXml)
			{
				throw new System.ArgumentNullException("objectXml");
			}

			try
			{
                // The document is passed as the message body; the same duplicate-user handling as
                // the string overload follows.
                base.Execute(
                     "setgenericinstancedata", null, null, objectXml);
			}
			catch (System.ServiceModel.FaultException<Garletor.Enterprise.Api.PlatformServiceFault> fex)
			{
				// Was this error thrown because the name was already in the system?
				if (fex.Code.Name == "db_username_in_use")
				{
					throw new Api.GarletorUserExistsException(fex.Message, fex);
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Adds or modifies an object in the data store.  This is a wrapper around the
		/// setgenericinstancedata service request built into CEAF.
		/// </summary>
		/// <param name="collection">The collection of objects that contains the definition
		/// and data of the objects provided in the xmlDocument</param>
		public void Save(Api.ObjectModel.ICeafObjectCollection collection)
		{
			// The default options write mappings, types in use and definitions along with the
			// objects; use the two-argument overload to send less.
			this.Save(collection, Api.ObjectModel.CeafSerializationOptions.Mappings | Api.ObjectModel.CeafSerializationOptions.TypesInUse | Api.ObjectModel.CeafSerializationOptions.Definitions);
		}


		/// <summary>
		/// Adds or modifies an object in the data store.  This is a wrapper around the
		/// setgenericinstancedata service request built into CEAF.
		/// </summary>
		/// <param name="collection">The collection of objects that contains the definition
		/// and data of the objects provided in the xmlDocument</param>
		/// <param name="serializationOptions">The serialization options.</param>
		public void Save(Api.ObjectModel.ICeafObjectCollection collection, Api.ObjectModel.CeafSerializationOptions serializationOptions)
		{
			if (null == collection)
			{
				throw new System.ArgumentNullException("collection");
			}

			try
			{
				// The options decide which parts of the collection the body writer puts into the
				// message.
				base.Execute("setgenericinstancedata", null, null, new CeafObjectCollectionBodyWriter(collection, serializationOptions));
			}
			catch (System.ServiceModel.FaultException<Garletor.Enterprise.Api.PlatformServiceFault> fex)
			{
				// Was this error thrown because the name was already in the system?
				if (fex.Code.Name == "db_username_in_use")
				{
					throw new Api.GarletorUserExistsException(fex.Message, fex);
				}
				else
				{
					throw;
				}
			}
		}



		/// <summary>
		/// Removes objects from the data store.  This is a wrapper around the
		/// deletegenericinstancedata service request built into CEAF.
		/// </summary>
		/// <param name="objectXml">The xml of the objects which will be removed.</param>
		public void Delete(string objectXml)
		{
			if (string.IsNullOrEmpty(objectXml))
			{
				throw new System.ArgumentNullException("objectXml");
			}

            // Unlike the collection overload, the XML string is carried as the objectXml value of
            // an activity rather than as the body itself.
            Api.DataContract.Platform.Activity activity = new Api.DataContract.Platform.Activity("deletegenericinstancedata");
            activity.SetValue("objectXml", objectXml);
            // The reply is ignored; a failure can surface only as an exception from Query.
            base.Query(MessageFactory.CreateQueryMessage(this.ToAddress, null, null, activity));
		}		

		/// <summary>
		/// Removes objects from the data store.  This is a wrapper around the
		/// deletegenericinstancedata service request built into CEAF.
		/// </summary>
		/// <param name="collection">The collection of objects that contains the id's
		/// of the objects which will be removed.</param>
		public void Delete(Api.ObjectModel.ICeafObjectCollection collection)
		{
			if (null == collection)
			{
				throw new System.ArgumentNullException("collection");
			}
			// The collection is sent as the body of a deletegenericinstancedata query, and the
			// reply is ignored.
			base.Query(
				"deletegenericinstancedata",
				null, null, collection);
		}


		#endregion

		#region IObjectProvider Query Methods

		/// <summary>
		/// Retrieves property information for an object instance of the given objectType and Id.
		/// </summary>
		/// <param name="organizationId">The organization which contains the instance.</param>
		/// <param name="parentId">The  parent which contains the instance</param>
		/// <param name="objectType">The name of the object type.</param>
		/// <param name="objectId">The id of the object type instance.</param>
		/// <returns>An Xml navigable structure containing the property values of an object instance of the
		/// specified object type instance id.</returns>
		public IXPathNavigable GetObjectPropertiesXml(
			System.Guid organizationId, System.Guid parentId, string objectType, System.Guid objectId)
		{
			// All four arguments are checked here, before any query is built.
			if (System.Guid.Equals(organizationId, System.Guid.Empty))
			{
				throw new System.ArgumentNullException("organizationId");
			}
			if (System.Guid.Equals(parentId, System.Guid.Empty))
			{
				throw new System.ArgumentNullException("parentId");
			}
			if ((null == objectType) || (0 == objectType.Length))
			{
				throw new System.ArgumentNullException("objectType");
			}
			if (System.Guid.Equals(objectId, System.Guid.Empty))
			{
				throw new System.ArgumentNullException("objectId");
			}


			// The parent id is not put into the query when it is built; _getGenericObjectData sets
			// both the parent and the organization on it before sending.
			return this.GetObjectXml(organizationId, parentId,
				this.CreateObjectPropertiesCeafQuery(organizationId, parentId, objectType, objectId));
		}

		/// <summary>
		/// Creates a CEAF Query with type properties of a particular type.
		/// </summary>
		/// <param name="organizationId">The organization owner.</param>
		/// <param name="parentId">The parent to look into.</param>
		/// <param name="objectType">The type of object whose properties are being queried.</param>
		/// <param name="objectId">The id of the object whose properties are being queried.</param>
		/// <returns>A CEAF query that retrieves type properties values of a particular object type instance.</returns>
		protected Api.ObjectModel.ICeafQuery CreateObjectPropertiesCeafQuery(System.Guid organizationId, System.Guid parentId, string objectType, System.Guid objectId)
		{
			// Create a query to request the object definitions from CEAF.
			return CeafQueryManager.CreateQuery(
				Api.SearchScope.SpecificParent,
				Api.QueryOptions.WithSystemFields | Api.QueryOptions.WithValues,
				objectType,
				null, new Guid[] { objectId });
		}


		/// <summary>
		/// Retrieves the definition of an object and the values of an object instance of a given ObjectType and Id.
		/// </summary>
		/// <param name="organizationId">The organization Id which contains the object instance.</param>
		/// <param name="objectType">The name of the object type.</param>
		/// <param name="objectIds">The ids of the objects.</param>
		/// <returns>An Xml navigable structure containing the xml definition of an object type,
		/// and the property values of that object type with the specified object id.</returns>
		protected IXPathNavigable GetDefinitionAndObjectXml(Guid organizationId, string objectType, Guid[] objectIds)
		{
			// Empty ids and empty arrays are both rejected; each element of the array is not
			// checked.
			if (Guid.Equals(organizationId, Guid.Empty))
			{
				throw new System.ArgumentNullException("organizationId");
			}
			if ((null == objectType) || (0 == objectType.Length))
			{
				throw new System.ArgumentNullException("objectType");
			}
			if ((null == objectIds) || (0 == objectIds.Length))
			{
				throw new System.ArgumentNullException("objectIds");
			}

			// The organization id is not part of this query; it is applied as both the
			// organization and the parent in _getGenericObjectData.
			Api.ObjectModel.ICeafQuery query =
				CeafQueryManager.CreateObjectTypeDefinitionQuery(objectType, objectIds);

			return GetObjectXml(organizationId, organizationId, query);
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Calls CEAF's getgenericinstancedata service to obtain an xml representation of the
		/// objects matching the query.
		/// </summary>
		/// <param name="organizationId">The organization to look in for generic object instance data.</param>
		/// <param name="parentId">The project to look in for generic object instance data.</param>
		/// <param name="query">The query which defines the things being searched for.</param>
		/// <returns>A Message containing an Xml Navigable structure that can be accessed
		/// through Xml/XPath/Xls or other techniques.</returns>
		private System.ServiceModel.Channels.Message _getGenericObjectData(
			System.Guid organizationId, System.Guid parentId,
			Api.ObjectModel.ICeafQuery query)
		{
			// Every read path in this class goes through these checks, so an empty organization or
			// parent id always fails before any message is sent.
			if (Guid.Equals(organizationId, Guid.Empty))
			{
				throw new System.ArgumentNullException("organizationId");
			}
			if (Guid.Equals(parentId, Guid.Empty))
			{
				throw new System.ArgumentNullException("parentId");
			}
			if (null == query)
			{
				throw new System.ArgumentNullException("query");
			}

			// This overwrites any parent or organization ids the caller put on the query, so these
			// arguments always win.
			query.ParentId = parentId;
			query.OrganizationId = organizationId;

			return this.Query(
				"getgenericinstancedata",
				null, null, query);
		}

		#endregion
	}
}
