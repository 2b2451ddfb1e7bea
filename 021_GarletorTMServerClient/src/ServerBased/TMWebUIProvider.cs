using System;
using System.Xml;
using System.Xml.XPath;
using Garletor.Enterprise.Api;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Providers;
using Garletor.TMServer.Api;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities;
using Garletor.TMServer.Entities.DataContracts;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// Web UI provider implementation.
    /// </summary>
    [Obsolete("Use Garletor.TMServer.Client.TranslationMemoryWebUI instead.")]
    public class TMWebUIProvider : ObjectProvider, ITMWebUIProvider
    {
        /// <summary>
        ///  Constructor.
        /// </summary>
        public TMWebUIProvider()
            : base()
        {
        }

        /// <summary>
        /// Should return an XPathNavigable document that represents the dynamic And XML object definition
        /// for the object type specified. 
        /// </summary>
        /// <param name="organizationId">The parent organization or workspace id.</param>
        /// <param name="objectType">The object type name.</param>
        /// <exception cref="InfoException">InfoException</exception>
        /// <returns>defined XML as an IXPathNavigable.</returns>
        public override IXPathNavigable GetDefinitionXml(Guid organizationId, string objectType)
        {
            // The null check has to come before the switch and the query creation, so a missing
            // type fails with ArgumentNullException and not later inside the query.
            if (objectType == null)
            {
                throw new ArgumentNullException("objectType");
            }

            ICeafQuery ceafQuery = CeafQueryManager.CreateObjectTypeDefinitionQuery(organizationId, objectType);
            // Only the "garletor.tmserver.tmct" and "garletor.tmserver.tmximp" types get extra
            // object types added to the query. Any other type is queried with the definition query
            // alone.
            switch (objectType)
            {
                case "garletor.tmserver.tmct":
                    // A container definition also asks for the "garletor.tmserver.tmdb"
                    // definitions and dynamic fields. It does not ask for their values.
                    ceafQuery.AddObjectType(QueryManager.CreateCeafObjectType("garletor.tmserver.tmdb",
                                                                              QueryOptions.ReturnDefinitions |
                                                                              QueryOptions.ReturnDynamicFields));
                    break;
                case "garletor.tmserver.tmximp":
                    // The import type asks for the "garletor.tmserver.tm" and
                    // "garletor.tmserver.tmct" types, each with values as well as definitions and
                    // dynamic fields.
                    ceafQuery.AddObjectType(QueryManager.CreateCeafObjectType("garletor.tmserver.tm",
                                                                              QueryOptions.ReturnDefinitions |
                                                                              QueryOptions.ReturnValues |
                                                                              QueryOptions.ReturnDynamicFields));
                    ceafQuery.AddObjectType(QueryManager.CreateCeafObjectType("garletor.tmserver.tmct",
                                                                              QueryOptions.ReturnDefinitions |
                                                                              QueryOptions.ReturnValues |
                                                                              QueryOptions.ReturnDynamicFields));
                    break;
            }

            // The organization id is passed both as the organization and as the parent. Definition
            // queries here are always scoped to the organization itself.
            return GetObjectXml(organizationId, organizationId, ceafQuery);
        }

        /// <summary>
        /// Should return an XPathNavigable document that represents the dynamic XML object definition and value
        /// for the object type specified. 
        /// </summary>
        /// <param name="organizationId">The parent organization or workspace id.</param>
        /// <param name="objectType">The object type name.</param>
        /// <param name="objectId">The object id.</param>
        /// <exception cref="InfoException">InfoException</exception>
        /// <returns>defined and valued XML as an IXPathNavigable.</returns>
        public override IXPathNavigable GetDefinitionAndObjectXml(Guid organizationId, string objectType, Guid objectId)
        {
            // SearchScope.Self with a single-element id array limits the query to exactly the
            // object given by objectId. The empty string array adds no further names to the query.
            ICeafQuery query = QueryManager.CreateQuery(SearchScope.Self, QueryOptions.ReturnDefinitions | QueryOptions.ReturnValues | QueryOptions.ReturnDynamicFields, objectType, new string[0], new Guid[] { objectId });
            // The "org" definitions and dynamic fields are added to the reply along with the
            // object. They come without values.
            query.AddObjectType(QueryManager.CreateCeafObjectType("org", QueryOptions.ReturnDefinitions | QueryOptions.ReturnDynamicFields));
            // As with definitions, the organization id also serves as the parent of the query.
            return GetObjectXml(organizationId, organizationId, query);
        }

        /// <summary>
        /// Should return an XPathNavigable document definition for all properties of a TM.
        /// </summary>
        /// <param name="organizationId">The parent organization or workspace id.</param>
        /// <param name="tmId">The tm id.</param>
        /// <exception cref="InfoException">InfoException</exception>
        /// <returns>defined XML as an IXPathNavigable.</returns>
        public IXPathNavigable GetTranslationMemoryPropertiesDialogXml(Guid organizationId, Guid tmId)
        {
            var filter = new ObjectQueryFilter
            {
                ByOrganizationId = organizationId,
                ByObjectId = tmId,
            };

            var message = Query("garletor.tm.gettmproperties", null, null, filter);
            // The reply body is read straight into an XPathDocument. That document is read-only,
            // so callers can navigate the dialog XML but cannot edit it in place.
            return new XPathDocument(message.GetReaderAtBodyContents());
        }

        /// <summary>
        /// Should return an XPathNavigable document definition for dialog General properties (both tm or tm container).
        /// </summary>
        /// <param name="objType">The requested object type name.</param>
        /// <param name="organizationId">The queried organization id.</param>
        /// <param name="parentId">The queried parent id.</param>
        /// <param name="objectId">The queried object id.</param>
        /// <exception cref="InfoException">InfoException.</exception>
        /// <returns>The dialog definition and initial data.</returns>
        public IXPathNavigable GetTMGeneralPropertiesDialogXml(string objType, Guid organizationId, Guid parentId, Guid objectId)
        {
            var filter = new ObjectQueryFilter
            {
                ByOrganizationId = organizationId,
                ByObjectId = objectId,
                ObjectType = objType,
            };

            // The filter also carries objType, because this one message serves both memories and
            // containers. The parentId argument is not placed into the filter.
            var message = Query("garletor.tm.getgeneralproperties", null, null, filter);
            return new XPathDocument(message.GetReaderAtBodyContents());
        }


        /// <summary>
        /// Should return an XPathNavigable document definition for all properties of a TM Container.
        /// </summary>
        /// <param name="organizationId">The parent organization or workspace id.</param>
        /// <param name="containerId">The tm container id.</param>
        /// <exception cref="InfoException">InfoException</exception>
        /// <returns>defined XML as an IXPathNavigable.</returns>
        public IXPathNavigable GetTMContainerPropertiesDialogXml(Guid organizationId, Guid containerId)
        {
            var filter = new ObjectQueryFilter
            {
                ByOrganizationId = organizationId,
                ByObjectId = containerId,
            };

            var message = Query("garletor.tm.getcontainerproperties", null, null, filter);
            // The body reader of a WCF message can be consumed only once, so the message must not
            // be read again after this point.
            XPathDocument navig = new XPathDocument(message.GetReaderAtBodyContents());
            return navig;
        }

        /// <summary>
        /// Should return an XPathNavigable document that represents a modal dialog for Editing a translation memory properties.
        /// </summary>
        /// <param name="organizationId">The parent organization or workspace id.</param>
        /// <param name="tmId">The TM id.</param>
        /// <exception cref="InfoException">InfoException</exception>
        /// <returns>defined dialog XML as an IXPathNavigable.</returns>
        public IXPathNavigable GetTranslationMemoryEditDialogXml(Guid organizationId, Guid tmId)
        {
            var filter = new ObjectQueryFilter
            {
                ByOrganizationId = organizationId,
                ByObjectId = tmId,
            };

            var message = Query("garletor.tm.gettmedit", null, null, filter);
            XPathDocument navig = new XPathDocument(message.GetReaderAtBodyContents());
            return navig;
        }

        /// <summary>
        /// Should return an XPathNavigable document that represents a modal dialog for importing to a translation memory.
        /// </summary>
        /// <param name="organizationId">The parent organization or workspace id.</param>
        /// <param name="tmId">The TM id.</param>
        /// <exception cref="InfoException">InfoException</exception>
        /// <returns>defined dialog XML as an IXPathNavigable.</returns>
        public IXPathNavigable GetTranslationMemoryImportDialogXml(Guid organizationId, Guid tmId)
        {
            var filter = new ObjectQueryFilter
            {
                ByOrganizationId = organizationId,
                ByObjectId = tmId,
            };

            var message = Query("garletor.tm.gettmimport", null, null, filter);
            return new XPathDocument(message.GetReaderAtBodyContents());
        }

        /// <summary>
        /// Show a dialog to start creation of a new FieldGroupTemplate from a set of TM ids.
        /// </summary>
        /// <param name="organizationId">The CEAF organization id.</param>
        /// <param name="tmIds">The collection of TM ids.</param>
        /// <exception cref="InfoException">InfoException.</exception>
        /// <returns>The dialog xml.</returns>
        public IXPathNavigable GetCreateFieldGroupTemplateFromTranslationMemoryDialogXml(Guid organizationId, Guid[] tmIds)
        {
        // This template query sends a parameter object with OrgId and TmIds in place of an
        // ObjectQueryFilter. The tmIds array is passed on as given.
        var parameter = new FieldGroupTemplateCreateFromTmParameters
                {
                    OrgId = organizationId,
                    TmIds = tmIds
                };

            var message = Query("garletor.tm.createfgt", null, null, parameter);
            return new XPathDocument(message.GetReaderAtBodyContents());
        }

        /// <summary>
        /// Show a dialog to start creation of a new LanguageResourceGroupTemplate from a set of TM ids.
        /// </summary>
        /// <param name="organizationId">The CEAF organization id.</param>
        /// <param name="tmIds">The collection of TM ids.</param>
        /// <exception cref="InfoException">InfoException.</exception>
        /// <returns>The dialog xml.</returns>
        public IXPathNavigable GetCreateLanguageResourceTemplateFromTMDialogXml(Guid organizationId, Guid[] tmIds)
        {
        // The language resource template query sends a TMIdCollection carrying the same
        // organization and memory ids.
        var ids = new TMIdCollection
            {
                TmIds = tmIds,
                OrganizationId = organizationId
            };

            var message = Query("garletor.tm.createlrgt", null, null, ids);
            XPathDocument navig = new XPathDocument(message.GetReaderAtBodyContents());
            return navig;
        }

        /// <summary>
        /// Show a dialog to start creation of a tm from another tm.
        /// </summary>
        /// <param name="organizationId">The CEAF organization id.</param>
        /// <param name="tmId">The id of the TM to be cloned.</param>
        /// <exception cref="InfoException">InfoException.</exception>
        /// <returns>The dialog xml.</returns>
        public IXPathNavigable GetCreateTmFromTmDialogXml(Guid organizationId, Guid tmId)
        {
            var filter = new ObjectQueryFilter
            {
                ByOrganizationId = organizationId,
                ByObjectId = tmId,
            };

            // The filter names the memory to be cloned, and the server builds the clone dialog
            // from it.
            var message = Query("garletor.tm.clonetm", null, null, filter);
            XPathDocument navig = new XPathDocument(message.GetReaderAtBodyContents());
            return navig;
        }

        /// <summary>
        /// Should return an XPathNavigable document that represents a modal dialog for creating an empty fieldgroup template.
        /// </summary>
        /// <param name="org">The parent organization id.</param>
        /// <param name="parent">The parent workspace id.</param>
        /// <exception cref="InfoException">InfoException</exception>
        /// <returns>defined dialog XML as an IXPathNavigable.</returns>
        public IXPathNavigable GetCreateEmptyFieldGroupTemplateDialogXml(Guid org, Guid parent)
        {
            // The empty template dialog is built locally from a new object collection. No message
            // is sent to the server for it.
            var collection = ObjectModelManager.CreateCeafObjectCollection();
            var template = collection.CreateObject<ITMFieldGroupTemplate>("garletor.tmserver.tmfgt");
            template.OrganizationGuid = org;
            template.ParentGuid = parent;
            // The template name is the fixed value "__TMFIELDS".
            template.Name = "__TMFIELDS";

            XmlDocument doc = new XmlDocument();
            // The collection is serialized and parsed into an XmlDocument. Unlike the
            // XPathDocument replies above, this result can be edited.
            doc.LoadXml(collection.ToXml());
            return doc;
        }
    }
}
