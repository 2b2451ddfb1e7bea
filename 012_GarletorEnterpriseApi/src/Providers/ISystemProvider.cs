/*
 * An instance provider for platform administration. It reads system table data and archived
 * configurations, loads and updates machine application configurations, and stops, starts or
 * restarts hosted services. It also edits named configurations, where each method takes a
 * configurationName plus the entry to add, set or remove: assembly bindings, web form URLs and
 * assemblies, compilation and logging settings, WCF endpoints and services, SQL connections, app
 * settings, log file paths, platform settings, message handlers, data areas and object entries.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.DataContract.Platform;
    using Garletor.Enterprise.Api.Services;
    using System;
    using System.Xml;
    using System.Xml.XPath;

    public interface ISystemProvider : IInstanceProvider, IMessageProvider, IProviderBase<IMessageService>, IDisposable
    {
        /// <summary>
        /// Both table methods use the same parameter list as IUIProvider.GetTableData: a table
        /// name, organization and parent ids, and structure and personalization navigators.
        /// </summary>
        IXPathNavigable GetSystemTableData(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator);

        IXPathNavigable GetArchivedConfigs(string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator);

        MachineApplicationConfiguration GetMachineApplicationConfiguration(PlatformHostEvidence evidence);

        /// <summary>
        /// Configuration for a host is requested with PlatformHostEvidence, either as a typed
        /// MachineApplicationConfiguration or as an XmlDocument.
        /// </summary>
        XmlDocument GetMachineApplicationConfigurationXml(PlatformHostEvidence evidence);

        void UpdateMachineApplicationConfiguration(MachineApplicationConfiguration mAppConfig);

        /// <summary>
        /// This form adds a restart flag and a user id and password. RevertConfig takes the same
        /// extras plus the Guid of an archived configuration, and GetArchivedConfig fetches such a
        /// configuration by id.
        /// </summary>
        void UpdateMachineApplicationConfiguration(MachineApplicationConfiguration mAppConfig, Boolean restart, string userId, string pass);

        void RevertConfig(MachineApplicationConfiguration mAppConfig, Guid archivedGuid, Boolean restart, string userId, string pass);

        /// <summary>
        /// Stop, start and restart each take the application Guid and credentials.
        /// </summary>
        void StopService(Guid applicationId, string user, string password);

        void StartService(Guid applicationId, string user, string password);

        void RestartService(Guid applicationId, string user, string password);

        /// <summary>
        /// GetService is overloaded to take a service id alone or a service id with a machine id.
        /// </summary>
        MachineApplication GetService(Guid serviceId, Guid machineId);

        ArchivedConfig GetArchivedConfig(Guid configID);

        bool IsLastOfType(MachineApplication mApp);

        MachineApplication GetService(Guid serviceId);

        void SetPlatformServiceHostAvailability(Guid machineApplicationId, bool available, ServiceControlStatus status);

        void AddRuntimeAssemblyBinding(String configurationName, String fullName, String partialName);

        void AddWebFormUrl(String configurationName, String url, String urlType);

        void AddWebAssembly(String assembly, String configurationName);

        void SetWebCompilation(String configurationName, String compilationSetting);

        void SetWebDefaultLoggingLevel(String configurationName, String level);

        void AddWcfClientEndpoint(String address, String behaviorConfiguration, String binding, String bindingConfiguration, String configurationName, String contract, String endpointName);

        void AddWcfServiceEndpoint(String address, String behaviorConfiguration, String binding, String bindingConfiguration, String configurationName, String contract, String endpointName, String serviceName);

        void AddWcfService(String behaviorConfiguration, String configurationName, String serviceName);

        void DeleteWcfClientEndpoint(String configurationName, String endpointName);

        void DeleteWcfServiceEndpoint(String configurationName, String endpointName, String serviceName);

        void DeleteSqlConnection(String configurationName, String connectionName);

        /// <summary>
        /// The delete argument is Nullable&lt;Boolean&gt;, so null is accepted as well as true and
        /// false. DeleteSqlConnection and DeleteAppSetting remove an entry by name with no value
        /// arguments.
        /// </summary>
        void ManageSqlConnection(String configurationName, String connectionName, String connectionString, Nullable<Boolean> delete, String providerName);

        void DeleteAppSetting(String configurationName, String key);

        void ManageAppSetting(String configurationName, Nullable<Boolean> delete, String key, String value);

        void SetLog4NetLogFile(String appenderName, String configurationName, String logFile);

        /// <summary>
        /// Settings are addressed by section, subsection and key, and DeleteGarletorSetting takes
        /// the same address without a value.
        /// </summary>
        void ManageGarletorSetting(String configurationName, Nullable<Boolean> delete, String section, String subsection, String key, String value);

        void DeleteGarletorSetting(String configurationName, String section, String subsection, String key);

        void AddGarletorMessageHandler(String assemblyName, String assemblyType, String configurationName, String factoryName);

        void AddBelroTecDataArea(String configurationName, String fileName, String resourceType);

        void AddSpringObject(String configurationName, String springObjectId, Boolean isSingleton, String type);
    }
}
