/*
 * An object provider that returns the XML a user interface is built from. This covers browser
 * states and localized text per instance, navigation trees, objects and organizations, object
 * types, sidebar structure and page-set commands, organization activity and summary stats, table
 * data and structure, languages and settings.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.ObjectModel;
    using System;
    using System.Xml;
    using System.Xml.XPath;

    public interface IUIProvider : IObjectProvider, IInstanceProvider, IMessageProvider, IProviderBase<Garletor.Enterprise.Api.Services.IMessageService>, IDisposable
    {
        IXPathNavigable GetBrowserStates(string instance);

        IXPathNavigable GetLocalText(string instance, string locale);

        IXPathNavigable GetNavTreeStructure(string treeName);

        /// <summary>
        /// Takes an XPathNavigator over a navigation structure, a node name, organization and
        /// parent ids, and a drawParentNode flag.
        /// </summary>
        IXPathNavigable GetNavObjects(bool drawParentNode, XPathNavigator structureNavigator, string nodeName, Guid organizationId, Guid parentId);

        IXPathNavigable GetNavOrganizations();

        IXPathNavigable GetObjectTypes();
        
        IXPathNavigable GetSidebarStructure();

        IXPathNavigable GetOrganizationActivity(Guid organizationId, string[] objectTypes);

        IXPathNavigable GetPageSetCommands(string pageSetName);

        /// <summary>
        /// The longer overload adds a cap on the number of objects, an AuditFilterAction and a day
        /// count.
        /// </summary>
        IXPathNavigable GetOrganizationActivity(Guid organizationId, string[] objectTypes, int maxObjects, AuditFilterAction auditAction, int auditDays);

        IXPathNavigable GetOrganizationSummaryStats(Guid organizationId);

        IXPathNavigable GetTableData(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator);

        IXPathNavigable GetTableData(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator, string filterName);

        /// <summary>
        /// Table data can be filtered by a named filter or by an array of ICeafQueryFilterBase; the
        /// shortest form takes neither.
        /// </summary>
        IXPathNavigable GetTableData(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator, ICeafQueryFilterBase[] filters);

        IXPathNavigable GetTableStructure();

        IXPathNavigable GetUserTableStructure();

        /// <summary>
        /// Table structure is read as IXPathNavigable but written as an XmlDocument, and settings
        /// are read by group but saved as an XML string.
        /// </summary>
        void SetTableStructure(XmlDocument tableStructure);

        XmlDocument GetLanguages();

        IXPathNavigable GetSettings(string settingGroup);

        void SaveSettings(string settingsXml);
    }
}
