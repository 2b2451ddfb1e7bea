/*
 * Builds request objects for platform operations and sends each one under a fixed handler name
 * through the base InstanceProvider's Query and Execute calls. Query is used for reads, and its
 * reply body is either loaded into an XPathDocument or deserialized with GetBody. Execute is used
 * for writes that return nothing. Every public method that checks its arguments does so before any
 * request is sent, so a failed check sends nothing. RevertConfig looks up the owning application
 * and then calls the update overload, which may in turn call RestartService. Each method in the
 * garletor.platform region fills one configuration object with an application configuration name
 * plus the item to add, set or delete.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.XPath;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;

namespace Garletor.Enterprise.Providers
{
    /// <summary>
    /// Declares no fields, so each call builds a fresh request object and the class keeps nothing
    /// between calls.
    /// </summary>
    public class SystemProvider : InstanceProvider, ISystemProvider
    {
        /// <summary>
        /// Returns the table data for one organization and parent as XML. Both Guids must be
        /// non-empty, and an empty one is reported as ArgumentNullException naming that parameter.
        /// organizationId is checked before parentId. The two navigators go only to
        /// CeafTableQueryUtil, which uses them to shape the query.
        /// </summary>
        public IXPathNavigable GetSystemTableData(string tableName, Guid organizationId, Guid parentId,
            XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator)
        {
            if (Equals(organizationId, Guid.Empty))
            {
                throw new ArgumentNullException("organizationId");
            }

            if (Equals(parentId, Guid.Empty))
            {
                throw new ArgumentNullException("parentId");
            }

            ICeafQuery ceafQuery = CeafTableQueryUtil.GetTableQuery(tableName, organizationId, parentId,
                tableStructureNavigator, tablePersonalizationNavigator);

            // The Ids are assigned again after GetTableQuery, so the request carries exactly the
            // Guids passed to this method whatever the helper set.
            ceafQuery.ParentId = parentId;
            ceafQuery.OrganizationId = organizationId;

            // The XPathDocument constructor reads the body reader to its end, so the caller
            // receives an in-memory, read-only document.
            return new XPathDocument(Query("getsystemtabledata", null, null, ceafQuery).GetReaderAtBodyContents());
        }

        /// <summary>
        /// Looks up one service on a given machine. Only serviceId is checked; machineId is sent as
        /// given, Guid.Empty included.
        /// </summary>
        public MachineApplication GetService(Guid serviceId, Guid machineId)
        {
            if (Equals(serviceId, Guid.Empty))
            {
                throw new ArgumentNullException("serviceId");
            }

            MachineApplication mApp = new MachineApplication();
            mApp.MachineGuid = machineId;
            mApp.UniqueId = serviceId;

            // The local object is replaced by the deserialized reply, so the caller gets the
            // MachineApplication from the response, not the one built above.
            mApp = Query("getservice", null, null, mApp).GetBody<MachineApplication>();

            return mApp;
        }

        /// <summary>
        /// Same lookup as the two-argument overload, but MachineGuid keeps its default, so the
        /// request names the service alone.
        /// </summary>
        public MachineApplication GetService(Guid serviceId)
        {
            if (Equals(serviceId, Guid.Empty))
            {
                throw new ArgumentNullException("serviceId");
            }

            MachineApplication mApp = new MachineApplication();
            mApp.UniqueId = serviceId;

            mApp = Query("getservice", null, null, mApp).GetBody<MachineApplication>();

            return mApp;
        }

        /// <summary>
        /// Same request shape as GetSystemTableData under the getarchivedconfigs handler. parentId
        /// is checked first here, so with both Guids empty the exception names parentId, the
        /// reverse of GetSystemTableData.
        /// </summary>
        public IXPathNavigable GetArchivedConfigs(string tableName, Guid organizationId, Guid parentId,
            XPathNavigator tableStructureNavigator, XPathNavigator tablePersonalizationNavigator)
        {
            if (Equals(parentId, Guid.Empty))
            {
                throw new ArgumentNullException("parentId");
            }

            if (Equals(organizationId, Guid.Empty))
            {
                throw new ArgumentNullException("organizationId");
            }

            ICeafQuery ceafQuery = CeafTableQueryUtil.GetTableQuery(tableName, organizationId, parentId,
                tableStructureNavigator, tablePersonalizationNavigator);
            ceafQuery.ParentId = parentId;
            ceafQuery.OrganizationId = organizationId;

            return new XPathDocument(Query("getarchivedconfigs", null, null, ceafQuery).GetReaderAtBodyContents());
        }

        /// <summary>
        /// Sends the configuration unchanged under updatemachineappconfig and never restarts
        /// anything.
        /// </summary>
        public void UpdateMachineApplicationConfiguration(MachineApplicationConfiguration mAppConfig)
        {
            if (mAppConfig == null)
            {
                throw new ArgumentNullException("mAppConfig");
            }

            Execute("updatemachineappconfig", null, null, mAppConfig);
        }

        /// <summary>
        /// Sends the update, then optionally restarts the application it belongs to. The update is
        /// executed first and RestartService validates userId and pass only afterwards. With
        /// restart true and an empty pass, the update has already been sent when
        /// ArgumentNullException is thrown.
        /// </summary>
        public void UpdateMachineApplicationConfiguration(MachineApplicationConfiguration mAppConfig,
            bool restart, string userId, string pass)
        {
            if (mAppConfig == null)
            {
                throw new ArgumentNullException("mAppConfig");
            }

            Execute("updatemachineappconfig", null, null, mAppConfig);

            if (restart)
            {
                // MachineApplicationGuid is cast to Guid here and used as the applicationId that
                // RestartService puts into ApplicationGuid.
                RestartService((Guid)mAppConfig.MachineApplicationGuid, userId, pass);
            }
        }

        /// <summary>
        /// StopService, StartService and RestartService share one shape. Each checks the id and
        /// both credentials, rejecting null or empty. Each wraps the credentials and an action in a
        /// ServiceControl, attaches it to a MachineApplication keyed by ApplicationGuid, and
        /// executes servicemanagement. Only the Action value differs.
        /// </summary>
        public void StopService(Guid applicationId, string user, string password)
        {
            if (Equals(applicationId, Guid.Empty))
            {
                throw new ArgumentNullException("applicationId");
            }

            if (string.IsNullOrEmpty(user))
            {
                throw new ArgumentNullException("user");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }

            ServiceControl sc = new ServiceControl();
            sc.User = user;
            sc.Password = password;
            sc.Action = ServiceControlAction.Stop;

            MachineApplication mApp = new MachineApplication();
            // The target is identified by ApplicationGuid, not by UniqueId as in GetService.
            mApp.ApplicationGuid = applicationId;
            mApp.ServiceControl = sc;

            Execute("servicemanagement", null, null, mApp);
        }

        /// <summary>
        /// Identical to StopService except that Action is Start.
        /// </summary>
        public void StartService(Guid applicationId, string user, string password)
        {
            if (Equals(applicationId, Guid.Empty))
            {
                throw new ArgumentNullException("applicationId");
            }

            if (string.IsNullOrEmpty(user))
            {
                throw new ArgumentNullException("user");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }

            ServiceControl sc = new ServiceControl();
            sc.User = user;
            sc.Password = password;
            sc.Action = ServiceControlAction.Start;

            MachineApplication mApp = new MachineApplication();
            mApp.ApplicationGuid = applicationId;
            mApp.ServiceControl = sc;

            Execute("servicemanagement", null, null, mApp);
        }

        /// <summary>
        /// Identical to StopService except that Action is Restart. This is also the step the update
        /// overload reaches when restart is true.
        /// </summary>
        public void RestartService(Guid applicationId, string user, string password)
        {
            if (Equals(applicationId, Guid.Empty))
            {
                throw new ArgumentNullException("applicationId");
            }

            if (string.IsNullOrEmpty(user))
            {
                throw new ArgumentNullException("user");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }

            ServiceControl sc = new ServiceControl();
            sc.User = user;
            sc.Password = password;
            sc.Action = ServiceControlAction.Restart;

            MachineApplication mApp = new MachineApplication();
            mApp.ApplicationGuid = applicationId;
            mApp.ServiceControl = sc;

            Execute("servicemanagement", null, null, mApp);
        }

        /// <summary>
        /// Fetches one archived configuration by id. The bare Guid is the request body, not a
        /// wrapper object.
        /// </summary>
        public ArchivedConfig GetArchivedConfig(Guid configId)
        {
            if (Equals(configId, Guid.Empty))
            {
                throw new ArgumentNullException("configId");
            }

            return Query("getarchivedconfig", null, null, configId).GetBody<ArchivedConfig>();
        }

        /// <summary>
        /// archivedGuid is used only to find the application that owns the archive. The
        /// configuration content sent is whatever the caller put in mAppConfig. The caller's object
        /// is changed, because its MachineApplicationGuid is overwritten before the update.
        /// </summary>
        public void RevertConfig(MachineApplicationConfiguration mAppConfig, Guid archivedGuid, bool restart,
            string userId, string pass)
        {
            if (mAppConfig == null)
            {
                throw new ArgumentNullException("mAppConfig");
            }

            if (Equals(archivedGuid, Guid.Empty))
            {
                throw new ArgumentNullException("archivedGuid");
            }

            MachineApplication mApp = Query("getarchivedconfigapp", null, null, archivedGuid).GetBody<MachineApplication>();

            // Points the update at the owning application's ApplicationGuid, which is also the
            // Guid the optional restart uses.
            mAppConfig.MachineApplicationGuid = mApp.ApplicationGuid;
            UpdateMachineApplicationConfiguration(mAppConfig, restart, userId, pass);
        }

        /// <summary>
        /// Asks for the services of mApp's type and returns true when the reply list has zero or
        /// one entry. For example, a count of 1 gives true and a count of 3 gives false.
        /// </summary>
        public bool IsLastOfType(MachineApplication mApp)
        {
            if (mApp == null)
            {
                throw new ArgumentNullException("mApp");
            }

            List<MachineApplication> mApps = Query("getservicesoftype", null, null, mApp).GetBody<List<MachineApplication>>();

            if (mApps.Count > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no configuration is found. Otherwise it parses ConfigurationXml into a
        /// new XmlDocument, and malformed XML makes LoadXml throw XmlException.
        /// </summary>
        public XmlDocument GetMachineApplicationConfigurationXml(PlatformHostEvidence evidence)
        {
            MachineApplicationConfiguration mAppConfig = GetMachineApplicationConfiguration(evidence);

            if (mAppConfig != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(mAppConfig.ApplicationConfiguration.ConfigurationXml);
                return doc;
            }

            return null;
        }

        /// <summary>
        /// evidence must not be null. This uses the generic Query overload, which yields the typed
        /// result directly instead of going through GetBody.
        /// </summary>
        public MachineApplicationConfiguration GetMachineApplicationConfiguration(PlatformHostEvidence evidence)
        {
            if (evidence == null)
            {
                throw new ArgumentNullException("evidence");
            }

            return Query<MachineApplicationConfiguration>("garletor.platform.getmachineappcfg", null, null, evidence);
        }

        /// <summary>
        /// No arguments are checked, so any Guid, Guid.Empty included, is sent. Only Status is set
        /// on the ServiceControl; User, Password and Action keep their defaults.
        /// </summary>
        public void SetPlatformServiceHostAvailability(Guid machineApplicationId, bool available, ServiceControlStatus status)
        {
            const string handler = "garletor.platform.setavailability";
            MachineApplication mAppHost = new MachineApplication();
            mAppHost.UniqueId = machineApplicationId;
            mAppHost.IsAvailable = available;
            mAppHost.ServiceControl = new ServiceControl() { Status = status };
            Execute(handler, null, null, mAppHost);
        }

        #region garletor.platform.*

        /// <summary>
        /// Rejects only null, so empty strings are sent as given. All three values go into one
        /// CfgRuntimeAssemblyBinding.
        /// </summary>
        public void AddRuntimeAssemblyBinding(string configurationName, string fullName, string partialName)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (fullName == null)
            {
                throw new ArgumentNullException("fullName");
            }

            if (partialName == null)
            {
                throw new ArgumentNullException("partialName");
            }

            const string handler = "garletor.platform.addruntimeassemblybinding";
            CfgRuntimeAssemblyBinding cfg = new CfgRuntimeAssemblyBinding();
            cfg.AppConfigName = configurationName;
            cfg.FullName = fullName;
            cfg.PartialName = partialName;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// The four web-settings methods each fill a CfgWebSettings with the configuration name
        /// plus one setting and route it through UpdateWebSettings under their own handler. They
        /// reject null but accept empty strings.
        /// </summary>
        public void AddWebFormUrl(string configurationName, string url, string urlType)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (url == null)
            {
                throw new ArgumentNullException("url");
            }

            if (urlType == null)
            {
                throw new ArgumentNullException("urlType");
            }

            const string handler = "garletor.platform.addwebformurl";
            CfgWebSettings cfg = new CfgWebSettings();
            cfg.AppConfigName = configurationName;
            cfg.FormUrl = url;
            cfg.UrlType = urlType;
            UpdateWebSettings(handler, cfg);
        }

        /// <summary>
        /// Takes assembly before configurationName, the reverse of the other web-settings methods,
        /// yet still checks configurationName first.
        /// </summary>
        public void AddWebAssembly(string assembly, string configurationName)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            const string handler = "garletor.platform.addwebassembly";

            CfgWebSettings cfg = new CfgWebSettings();
            cfg.AppConfigName = configurationName;
            cfg.Assembly = assembly;
            UpdateWebSettings(handler, cfg);
        }

        /// <summary>
        /// Sets only Compilation on the settings object; the other CfgWebSettings members keep
        /// their defaults.
        /// </summary>
        public void SetWebCompilation(string configurationName, string compilationSetting)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (compilationSetting == null)
            {
                throw new ArgumentNullException("compilationSetting");
            }

            const string handler = "garletor.platform.setwebcompilation";
            CfgWebSettings cfg = new CfgWebSettings();
            cfg.AppConfigName = configurationName;
            cfg.Compilation = compilationSetting;
            UpdateWebSettings(handler, cfg);
        }

        /// <summary>
        /// Sets only LoggingLevel, under setdefaultlogginglevel.
        /// </summary>
        public void SetWebDefaultLoggingLevel(string configurationName, string level)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (level == null)
            {
                throw new ArgumentNullException("level");
            }

            const string handler = "garletor.platform.setdefaultlogginglevel";
            CfgWebSettings cfg = new CfgWebSettings();
            cfg.AppConfigName = configurationName;
            cfg.LoggingLevel = level;
            UpdateWebSettings(handler, cfg);
        }

        /// <summary>
        /// Shared sender for CfgWebSettings. Its callers pass a constant handler and a newly built
        /// object, so these checks fire only for a caller that passes otherwise.
        /// </summary>
        private void UpdateWebSettings(string handler, CfgWebSettings settings)
        {
            if (string.IsNullOrEmpty(handler))
            {
                throw new ArgumentNullException("handler");
            }

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            Execute(handler, null, null, settings);
        }

        /// <summary>
        /// All seven strings must be non-null, though empty strings pass. configurationName is
        /// checked first regardless of parameter order, then the rest follow in declaration order.
        /// </summary>
        public void AddWcfClientEndpoint(string address,
            string behaviorConfiguration, string binding,
            string bindingConfiguration, string configurationName,
            string contract, string endpointName)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (behaviorConfiguration == null)
            {
                throw new ArgumentNullException("behaviorConfiguration");
            }

            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }

            if (bindingConfiguration == null)
            {
                throw new ArgumentNullException("bindingConfiguration");
            }

            if (contract == null)
            {
                throw new ArgumentNullException("contract");
            }

            if (endpointName == null)
            {
                throw new ArgumentNullException("endpointName");
            }

            const string handler = "garletor.platform.addclientendpoint";
            CfgWcfEndpoint cfg = new CfgWcfEndpoint();
            cfg.AppConfigName = configurationName;
            cfg.Address = address;
            cfg.BehaviorConfiguration = behaviorConfiguration;
            cfg.Binding = binding;
            cfg.BindingConfiguration = bindingConfiguration;
            cfg.Contract = contract;
            cfg.EndpointName = endpointName;
            UpdateWcfEndpoint(handler, cfg);
        }

        /// <summary>
        /// Same as AddWcfClientEndpoint plus a required serviceName, sent under addserviceendpoint.
        /// </summary>
        public void AddWcfServiceEndpoint(string address,
            string behaviorConfiguration, string binding,
            string bindingConfiguration, string configurationName,
            string contract, string endpointName, string serviceName)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (behaviorConfiguration == null)
            {
                throw new ArgumentNullException("behaviorConfiguration");
            }

            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }

            if (bindingConfiguration == null)
            {
                throw new ArgumentNullException("bindingConfiguration");
            }

            if (contract == null)
            {
                throw new ArgumentNullException("contract");
            }

            if (endpointName == null)
            {
                throw new ArgumentNullException("endpointName");
            }

            if (serviceName == null)
            {
                throw new ArgumentNullException("serviceName");
            }

            const string handler = "garletor.platform.addserviceendpoint";
            CfgWcfEndpoint cfg = new CfgWcfEndpoint();
            cfg.AppConfigName = configurationName;
            cfg.Address = address;
            cfg.BehaviorConfiguration = behaviorConfiguration;
            cfg.Binding = binding;
            cfg.BindingConfiguration = bindingConfiguration;
            cfg.Contract = contract;
            cfg.EndpointName = endpointName;
            cfg.ServiceName = serviceName;
            UpdateWcfEndpoint(handler, cfg);
        }

        /// <summary>
        /// Only AppConfigName and EndpointName are filled and Delete is set to true. Address,
        /// binding, contract and the other endpoint fields keep their defaults.
        /// </summary>
        public void DeleteWcfClientEndpoint(string configurationName, string endpointName)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (endpointName == null)
            {
                throw new ArgumentNullException("endpointName");
            }

            const string handler = "garletor.platform.deleteclientendpoint";
            CfgWcfEndpoint cfg = new CfgWcfEndpoint();
            cfg.AppConfigName = configurationName;
            cfg.EndpointName = endpointName;
            cfg.Delete = true;
            UpdateWcfEndpoint(handler, cfg);
        }

        /// <summary>
        /// Like DeleteWcfClientEndpoint but also requires and sends serviceName.
        /// </summary>
        public void DeleteWcfServiceEndpoint(string configurationName, string endpointName, string serviceName)
        {
            if (configurationName == null)
            {
                throw new ArgumentNullException("configurationName");
            }

            if (endpointName == null)
            {
                throw new ArgumentNullException("endpointName");
            }

            if (serviceName == null)
            {
                throw new ArgumentNullException("serviceName");
            }

            const string handler = "garletor.platform.deleteserviceendpoint";
            CfgWcfEndpoint cfg = new CfgWcfEndpoint();
            cfg.AppConfigName = configurationName;
            cfg.EndpointName = endpointName;
            cfg.ServiceName = serviceName;
            cfg.Delete = true;
            UpdateWcfEndpoint(handler, cfg);
        }

        /// <summary>
        /// Unlike the endpoint methods, this rejects empty strings as well as null. It sends its
        /// CfgWcfService straight to Execute rather than through UpdateWcfEndpoint.
        /// </summary>
        public void AddWcfService(string behaviorConfiguration, string configurationName, string serviceName)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(behaviorConfiguration))
            {
                throw new ArgumentNullException("behaviorConfiguration");
            }

            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException("serviceName");
            }

            const string handler = "garletor.platform.addservice";

            CfgWcfService cfg = new CfgWcfService();
            cfg.AppConfigName = configurationName;
            cfg.BehaviorConfiguration = behaviorConfiguration;
            cfg.ServiceName = serviceName;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// Shared sender for every CfgWcfEndpoint request. It is reached for adds and deletes
        /// alike, with the handler naming the operation.
        /// </summary>
        private void UpdateWcfEndpoint(string handler, CfgWcfEndpoint endpointSettings)
        {
            if (string.IsNullOrEmpty(handler))
            {
                throw new ArgumentNullException("handler");
            }

            if (endpointSettings == null)
            {
                throw new ArgumentNullException("endpointSettings");
            }

            Execute(handler, null, null, endpointSettings);
        }

        /// <summary>
        /// Delegates with delete true and null connectionString and providerName, which the delete
        /// branch of ManageSqlConnection lets through.
        /// </summary>
        public void DeleteSqlConnection(string configurationName, string connectionName)
        {
            ManageSqlConnection(configurationName, connectionName, null, true, null);
        }

        /// <summary>
        /// A delete value of null or false means add or update, which requires a connection string
        /// and a provider name; only true skips those two checks. For example, delete null with
        /// providerName "" throws ArgumentNullException for providerName once connectionString has
        /// passed.
        /// </summary>
        public void ManageSqlConnection(string configurationName, string connectionName,
            string connectionString, bool? delete, string providerName)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(connectionName))
            {
                throw new ArgumentNullException("connectionName");
            }

            // The condition reduces to delete != true.
            if (!delete.HasValue || (delete.HasValue && !delete.Value))
            {
                if (string.IsNullOrEmpty(connectionString))
                {
                    throw new ArgumentNullException("connectionString");
                }

                if (string.IsNullOrEmpty(providerName))
                {
                    throw new ArgumentNullException("providerName");
                }
            }

            const string handler = "garletor.platform.manageconnections";
            CfgSqlConnection cfg = new CfgSqlConnection();
            cfg.AppConfigName = configurationName;
            cfg.ConnectionName = connectionName;
            cfg.ConnectionString = connectionString;
            cfg.ProviderName = providerName;
            // Delete is passed on as a nullable value, so null reaches the request unchanged
            // rather than becoming false.
            cfg.Delete = delete;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// Delegates with delete true and a null value, which ManageAppSetting accepts only because
        /// delete is true.
        /// </summary>
        public void DeleteAppSetting(string configurationName, string key)
        {
            ManageAppSetting(configurationName, true, key, null);
        }

        /// <summary>
        /// The same rule as ManageSqlConnection applies to app settings: value is required unless
        /// delete is true, while configurationName and key are always required.
        /// </summary>
        public void ManageAppSetting(string configurationName, bool? delete, string key, string value)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            if (!delete.HasValue || (delete.HasValue && !delete.Value))
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }
            }

            const string handler = "garletor.platform.manageappsettings";
            CfgAppSetting cfg = new CfgAppSetting();
            cfg.AppConfigName = configurationName;
            cfg.Delete = delete;
            cfg.Key = key;
            cfg.Value = value;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// All three strings must be non-empty, and configurationName is checked before
        /// appenderName despite parameter order.
        /// </summary>
        public void SetLog4NetLogFile(string appenderName, string configurationName, string logFile)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(appenderName))
            {
                throw new ArgumentNullException("appenderName");
            }

            if (string.IsNullOrEmpty(logFile))
            {
                throw new ArgumentNullException("logFile");
            }

            const string handler = "garletor.platform.setlogfile";
            CfgLog4Net cfg = new CfgLog4Net();
            cfg.AppConfigName = configurationName;
            cfg.AppenderName = appenderName;
            cfg.LogFile = logFile;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// Delegates with delete true and a null value. section and subsection are still required
        /// by ManageGarletorSetting.
        /// </summary>
        public void DeleteGarletorSetting(string configurationName, string section, string subsection, string key)
        {
            ManageGarletorSetting(configurationName, true, section, subsection, key, null);
        }

        /// <summary>
        /// Checks run in this order: configurationName, key, value (only when delete is not true),
        /// then section and subsection. So a delete with an empty section passes the value check
        /// and fails only at section.
        /// </summary>
        public void ManageGarletorSetting(string configurationName, bool? delete, string section, string subsection, string key, string value)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            if (!delete.HasValue || (delete.HasValue && !delete.Value))
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }
            }

            if (string.IsNullOrEmpty(section))
            {
                throw new ArgumentNullException("section");
            }

            if (string.IsNullOrEmpty(subsection))
            {
                throw new ArgumentNullException("subsection");
            }

            const string handler = "garletor.platform.managesdlsettings";
            CfgGarletorSetting cfg = new CfgGarletorSetting();
            cfg.AppConfigName = configurationName;
            cfg.Delete = delete;
            cfg.Key = key;
            cfg.Value = value;
            cfg.Section = section;
            cfg.Subsection = subsection;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// Exactly one of assemblyName or assemblyType must be non-empty. Both empty or both set
        /// throws InvalidOperationException. assemblyName "X" with assemblyType null is accepted,
        /// and null is sent for the other field.
        /// </summary>
        public void AddGarletorMessageHandler(string assemblyName, string assemblyType, string configurationName,
            string factoryName)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(factoryName))
            {
                throw new ArgumentNullException("factoryName");
            }

            // && binds tighter than ||, so this reads as (both empty) || (both present).
            if (string.IsNullOrEmpty(assemblyName) && string.IsNullOrEmpty(assemblyType) ||
                (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(assemblyType)))
            {
                throw new InvalidOperationException("Supply either assemblyName or assemblyType");
            }

            const string handler = "garletor.platform.addmessagehandler";
            CfgGarletorMessageHandler cfg = new CfgGarletorMessageHandler();
            cfg.AppConfigName = configurationName;
            cfg.FactoryName = factoryName;
            cfg.AssemblyName = assemblyName;
            cfg.AssemblyType = assemblyType;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// All three strings must be non-empty. The request is sent under the addcoredataarea
        /// handler.
        /// </summary>
        public void AddBelroTecDataArea(string configurationName, string fileName, string resourceType)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (string.IsNullOrEmpty(resourceType))
            {
                throw new ArgumentNullException("resourceType");
            }

            const string handler = "garletor.platform.addcoredataarea";
            CfgGarletorDataArea cfg = new CfgGarletorDataArea();
            cfg.AppConfigName = configurationName;
            cfg.FileName = fileName;
            cfg.ResourceType = resourceType;
            Execute(handler, null, null, cfg);
        }

        /// <summary>
        /// springObjectId and type must be non-empty, while isSingleton is sent as given.
        /// </summary>
        public void AddSpringObject(string configurationName, string springObjectId, bool isSingleton, string type)
        {
            if (string.IsNullOrEmpty(configurationName))
            {
                throw new ArgumentNullException("configurationName");
            }

            if (string.IsNullOrEmpty(springObjectId))
            {
                throw new ArgumentNullException("springObjectId");
            }

            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentNullException("type");
            }

            const string handler = "garletor.platform.addspringobject";
            CfgSpringObject cfg = new CfgSpringObject();
            cfg.AppConfigName = configurationName;
            cfg.ObjectId = springObjectId;
            cfg.IsSingleton = isSingleton;
            cfg.Type = type;
            Execute(handler, null, null, cfg);
        }

        #endregion
    }
}
