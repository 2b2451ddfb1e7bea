/*
 * Serves the user interface's data needs: navigation trees, sidebar, table and page-set layouts,
 * languages, localized text, organization activity and settings. Most methods send a named query
 * through the inherited Query call and wrap the reply body in an XPathDocument. The navigation,
 * activity and table methods instead build an object query, add object types to it, and pass it to
 * GetObjectXml. When no object type ends up in such a query, an empty data document is returned
 * instead, so callers always receive the same root shape. Business activities such as local text
 * and settings go through one shared helper that addresses the message to ToAddress.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;
using Garletor.Enterprise.Api.Platform;
using System.ServiceModel.Channels;
using Garletor.Enterprise.Messaging;

namespace Garletor.Enterprise.Providers
{
	public class UIProvider : ObjectProvider, IUIProvider
	{
		public IXPathNavigable GetBrowserStates(string instance)
		{
			// IsNullOrEmpty means an empty string is also rejected with ArgumentNullException, not
			// only null.
			if (string.IsNullOrEmpty(instance))
			{
				throw new ArgumentNullException("instance");
			}

			Message message = Query("getbrowserstates", null, null, instance);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public IXPathNavigable GetNavOrganizations()
		{
			// Scope Organization with the single object type "org", asking only for the name
			// property, read from under the current identity's parent.
			ICeafQuery query = CeafQueryManager.CreateQuery(SearchScope.Organization, QueryOptions.None, "org", new[] { CeafPropertyDefinitionNames.Name });

			return GetObjectXml(CurrentIdentity.ParentGuid, CurrentIdentity.ParentGuid, query);
		}

		public XmlDocument GetLanguages()
		{
			ICeafQuery query =
				CeafQueryManager.CreateQuery(SearchScope.Instance, QueryOptions.None, "lang",
											 new[] { CeafPropertyDefinitionNames.LanguageID });

			// The lang objects are fetched as an XmlDocument rather than an XPathDocument so that
			// extra elements can be appended to each one below.
			XmlDocument doc = GetObjectXmlDoc(CurrentIdentity.ParentGuid, CurrentIdentity.ParentGuid, query);
			doc.PreserveWhitespace = false;

			// Tags the whole result with the caller's locale, the same locale the runtime can use
			// to render DisplayName.
			doc.DocumentElement.SetAttribute("xml:lang", CurrentIdentity.Locale);

			XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
			// The reply's elements are in the data schema namespace, so every XPath step below
			// needs the "cd" prefix to match.
			nsManager.AddNamespace("cd", CeafSchemas.CeafDataSchemaNamespace);

			foreach (XmlNode node in
				doc.SelectNodes(string.Format(CultureInfo.InvariantCulture, 
				"/cd:Data/cd:Object[@objType = '{0}']", "lang"), nsManager))
			{
				// Parsed with the invariant culture because the attribute holds a plain integer
				// that must not depend on the server's number format.
				int lcid =
					int.Parse(node.SelectSingleNode("cd:Integer[@defName='langLCID']/@value", nsManager).Value,
							  CultureInfo.InvariantCulture);

				// Only the CultureInfo constructor can throw here, so a node gets either all five
				// added strings or none. For example, LCID 1033 adds Name "en-US" and language
				// code "en".
				try
				{
					CultureInfo culture = new CultureInfo(lcid);

					XmlElement element = doc.CreateElement("String", CeafSchemas.CeafDataSchemaNamespace);
					element.SetAttribute("defName", "langDisplayName");
					element.SetAttribute("value", culture.DisplayName);
					node.AppendChild(element);

					element = doc.CreateElement("String", CeafSchemas.CeafDataSchemaNamespace);
					element.SetAttribute("defName", "langName");
					element.SetAttribute("value", culture.Name);
					node.AppendChild(element);

					element = doc.CreateElement("String", CeafSchemas.CeafDataSchemaNamespace);
					element.SetAttribute("defName", "langLangCode");
					element.SetAttribute("value", culture.TwoLetterISOLanguageName);
					node.AppendChild(element);

					element = doc.CreateElement("String", CeafSchemas.CeafDataSchemaNamespace);
					element.SetAttribute("defName", "langShortDatePattern");
					element.SetAttribute("value", culture.DateTimeFormat.ShortDatePattern);
					node.AppendChild(element);

					element = doc.CreateElement("String", CeafSchemas.CeafDataSchemaNamespace);
					element.SetAttribute("defName", "langLongTimePattern");
					element.SetAttribute("value", culture.DateTimeFormat.LongTimePattern);
					node.AppendChild(element);
				}
				catch (ArgumentException ae)
				{
					Log.Warn(ae);
				}
			}


			return doc;
		}

		public IXPathNavigable GetLocalText(string instance, string locale)
		{
			if (string.IsNullOrEmpty(instance))
			{
				throw new ArgumentNullException("instance");
			}

			if (string.IsNullOrEmpty(locale))
			{
				throw new ArgumentNullException("locale");
			}

			// Unlike the named queries, local text is requested as a business activity that
			// carries both the instance and the locale as properties.
			Activity businessActivity = new Activity(Activities.Platform.GetLocalText);
			businessActivity.SetValue(ActivityPropertyName.Instance, instance);
			businessActivity.SetValue(ActivityPropertyName.Locale, locale);

			Message message = _queryBusinessActivity(businessActivity);
			return new XPathDocument(message.GetReaderAtBodyContents()); ;
		}

		public IXPathNavigable GetNavObjects(bool drawParentNode, XPathNavigator structureNavigator, string nodeName, Guid organizationId, Guid parentId)
		{
			if (string.IsNullOrEmpty(nodeName))
			{
				throw new ArgumentNullException("nodeName");
			}

			// The query starts with no object types; the three selections below fill it from the
			// navigation structure's Node elements.
			ICeafQuery query = CeafQueryManager.CreateQuery(
				SearchScope.Folder);

			// The top-level nodes are limited to the single object parentId. They are added first,
			// and because AddCeafObjectTypeToQuery skips an object type it already holds, this
			// limited version wins over any later unrestricted one.
			if (drawParentNode)
			{
				XPathNodeIterator iterator = structureNavigator.Select("/Data/Node");
				AddCeafObjectTypeToQuery(iterator, query, parentId);
			}

			// Children of the node whose name attribute equals nodeName, added without an
			// object-id restriction.
			XPathNodeIterator nodeIt = structureNavigator.Select(
				string.Format(CultureInfo.InvariantCulture,
				"//Node[@name = '{0}']/Node", nodeName));
			AddCeafObjectTypeToQuery(nodeIt, query, null);

			// Nodes whose id equals the subid attribute of the named node, which lets one node
			// point to another node's definition elsewhere in the tree.
			XPathNodeIterator nameIt = structureNavigator.Select(
				string.Format(CultureInfo.InvariantCulture,
				"//Node[@id = //Node[@name = '{0}']/@subid]", nodeName));
			AddCeafObjectTypeToQuery(nameIt, query, null);

			// No node supplied an objType, so the empty document is returned rather than running
			// an empty query.
			if (query.ObjectTypes.Count > 0)
			{
				return GetObjectXml(organizationId, parentId, query);
			}
			else
			{
				return _createEmptyCeafDoc();
			}
		}

		public IXPathNavigable GetNavTreeStructure(string treeName)
		{
			if (string.IsNullOrEmpty(treeName))
			{
				throw new ArgumentNullException("treeName");
			}

			Message message = Query("getnavtreestructure", null, null, treeName);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public IXPathNavigable GetObjectTypes()
		{
			Message message = Query("getobjecttypes", null, null);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public IXPathNavigable GetOrganizationActivity(Guid organizationId, string[] objectTypes)
		{
			// Defaults: at most 5 objects per type, every audit action, and the last 30 days.
			return GetOrganizationActivity(organizationId, objectTypes, 5, AuditFilterAction.All, 30);
		}

		public IXPathNavigable GetOrganizationActivity
			(Guid organizationId, string[] objectTypes, int maxObjects, AuditFilterAction auditAction, int auditDays)
		{
			ICeafQuery query =
				CeafQueryManager.CreateQuery(SearchScope.All, QueryOptions.ExcludeAncestors | QueryOptions.IncludeDeleted);

			foreach (string objectType in objectTypes)
			{
				// Object types the caller may not View in this organization are skipped without an
				// error. If none remain, the empty document is returned below.
				if (CurrentPrincipal.IsInRole(organizationId, objectType, CeafPermissionTypes.View))
				{
					ICeafObjectType objType = CeafQueryManager.CreateCeafObjectType(
						objectType,
						QueryOptions.IgnoreParent | QueryOptions.IncludeAuditInfo
					);

					// The window runs from midnight auditDays ago up to the start of tomorrow.
					// With auditDays 30 on the 31st, it covers the 1st 00:00 to the next day
					// 00:00, so today counts in full.
					objType.AddFilter(
						CeafQueryManager.CreateAuditFilter(auditAction, DateTime.Today.AddDays(-auditDays), DateTime.Today.AddDays(1))
						);
					// The limit applies to each object type separately, so three permitted types
					// can return up to 3 × maxObjects objects in all.
					objType.Limit = CeafQueryManager.CreateCeafQueryLimit(auditAction, maxObjects);
					objType.Limit.Direction = Direction.asc;
					query.AddObjectType(objType);
				}
			}

			if (query.ObjectTypes.Count > 0)
			{
				return GetObjectXml(organizationId, organizationId, query);
			}
			else
			{
				return _createEmptyCeafDoc();
			}
		}

		public IXPathNavigable GetOrganizationSummaryStats(Guid organizationId)
		{
			// Asks for the type-summary property of the one organization object whose id is
			// organizationId, searched at folder level without ancestors.
			return GetObjectXml(organizationId, organizationId,
				CeafQueryManager.CreateQuery(SearchScope.Folder, QueryOptions.ExcludeAncestors, "org", new[] { CeafPropertyDefinitionNames.ObjectTypeSummary }, new[] { organizationId }));
		}

		public IXPathNavigable GetPageSetCommands(string pageSetName)
		{
			if (string.IsNullOrEmpty(pageSetName))
			{
				throw new ArgumentNullException("pageSetName");
			}

			Message message = Query("getpagesetcommands", null, null, pageSetName);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public IXPathNavigable GetSidebarStructure()
		{
			Message message = Query("getsidebarstructure", null, null);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public IXPathNavigable GetTableStructure()
		{
			Message message = Query("gettablestructure", null, null);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public IXPathNavigable GetUserTableStructure()
		{
			Message message = Query("getusertablestructure", null, null);
			return new XPathDocument(message.GetReaderAtBodyContents());

		}

		public void SetTableStructure(XmlDocument tableStructure)
		{
			Execute("settablestructure", null, null, tableStructure);
		}

		public IXPathNavigable GetTableData(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator)
		{
			// The three GetTableData overloads differ only in the extra argument (none, a named
			// filter, or explicit filters) passed on to CeafTableQueryUtil. Each reads the built
			// query relative to organizationId and parentId.
			return GetObjectXml(organizationId, parentId,
				CeafTableQueryUtil.GetTableQuery(tableName, organizationId, parentId, tableStructureNavigator, tablePersonalizationNavigator)
				);
		}

		public IXPathNavigable GetTableData(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator, string filterName)
		{
			return GetObjectXml(organizationId, parentId,
				CeafTableQueryUtil.GetTableQuery(tableName, organizationId, parentId, tableStructureNavigator, tablePersonalizationNavigator, filterName)
				);
		}

		public IXPathNavigable GetTableData(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator, ICeafQueryFilterBase[] filters)
		{
			return GetObjectXml(organizationId, parentId,
				CeafTableQueryUtil.GetTableQuery(tableName, organizationId, parentId, tableStructureNavigator, tablePersonalizationNavigator, filters)
				);
		}

		public IXPathNavigable GetSettings(string settingGroup)
		{
			Message message = Query("getsettings", null, null, settingGroup);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public void SaveSettings(string settingsXml)
		{
			if (string.IsNullOrEmpty(settingsXml))
			{
				throw new ArgumentNullException("settingsXml");
			}

			Activity businessActivity = new Activity(Activities.Platform.SaveSettings);
			businessActivity.SetValue("settingsXml", settingsXml);

			// The reply is discarded; only a failure raised by the call reaches the caller.
			_queryBusinessActivity(businessActivity);
		}

		#region Helper Methods
		/// <summary>
		/// Builds a childless root named by CeafObjectTypeName.DataType in the data schema
		/// namespace, the same shape as a query result that found no objects.
		/// </summary>
		private static IXPathNavigable _createEmptyCeafDoc()
		{
			return
				new XPathDocument(
					new System.IO.StringReader(
						string.Format(CultureInfo.InvariantCulture, "<{0} xmlns=\"{1}\" />", CeafObjectTypeName.DataType, CeafSchemas.CeafDataSchemaNamespace)
						)
					);
		}

		/// <summary>
		/// Wraps any business activity in a query message to this provider's ToAddress, so
		/// GetLocalText and SaveSettings share one send path.
		/// </summary>
		private Message _queryBusinessActivity(Activity businessActivity)
		{
			Message message = Query(MessageFactory.CreateQueryMessage(ToAddress, null, null, businessActivity));
			return message;
		}

		/// <summary>
		/// Adds one object type per Node that has an objType attribute, requesting its textDef and
		/// titleDef properties when present. For example, objType="doc" textDef="docName" with no
		/// titleDef adds "doc" with ["docName"]. A type already in the query is not replaced. A
		/// non-null objectId limits the type to that one object.
		/// </summary>
		private static void AddCeafObjectTypeToQuery(XPathNodeIterator iterator, ICeafQuery query, Guid? objectId)
		{
			while (iterator.MoveNext())
			{
				string objType = iterator.Current.GetAttribute("objType", "");
				if (!string.IsNullOrEmpty(objType))
				{
					string textDef = iterator.Current.GetAttribute("textDef", "");
					string titleDef = iterator.Current.GetAttribute("titleDef", "");

					System.Collections.Generic.List<string> props = new System.Collections.Generic.List<string>();
					if (!string.IsNullOrEmpty(textDef))
					{
						props.Add(textDef);
					}

					if (!string.IsNullOrEmpty(titleDef))
					{
						props.Add(titleDef);
					}

					if (!query.ObjectTypes.ContainsKey(objType))
					{
						query.AddObjectType(Api.Factories.CeafManagers.QueryManager.CreateCeafObjectType(objType,
							QueryOptions.None, props.ToArray(), (objectId == null) ? null : new Guid[] { objectId.Value }));
					}
				}
			}
		}
		#endregion
	}
}
