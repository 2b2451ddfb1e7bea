/*
 * Public string constants for parameter keys, mostly the member name in lower case. Because they
 * are public const, assemblies that reference them copy the values at compile time, so a changed
 * value reaches those assemblies only after they are rebuilt. Several members map to values that
 * differ from their names, and a few share a value. The list runs in two mostly alphabetical
 * blocks, and the second starts at Address.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
    public static class ParameterName
    {
		// Status 
		public const string Account = "account";
		/// <summary>
		/// Account and Action hold the same values as MessageXsd attributes, but the two classes
		/// declare them separately, so editing one leaves the other unchanged.
		/// </summary>
		public const string Action = "action";
		public const string ActivatorGuid = "activatorguid";
		public const string ActivityGuid = "activityguid";
		public const string ActivityXml = "activityxml";
		public const string ApplicationGuid = "applicationguid";
		/// <summary>
		/// Both ApplicationConfigurationName and ConfigurationName hold "configurationname", so the
		/// two are interchangeable as keys.
		/// </summary>
		public const string ApplicationConfigurationGuid = "appconfigurationguid";
		public const string ApplicationConfigurationName = "configurationname";
		public const string ApplicationBase = "applicationbase";
		public const string ApplicationConfigDir = "applicationconfigdir";
		public const string ApplicationConfig = "applicationconfig";
		public const string ApplicationName = "applicationname";
		public const string AssemblyName = "assemblyname";
		public const string Available = "available";
		public const string CallbackUri = "callbackuri";
		public const string CallbackXml = "callbackxml";
		public const string CapacityGuid = "capacityguid";
		/// <summary>
		/// EndpointName, ClientEndpointName and ResponsetEndpointName are three distinct keys:
		/// endpointname, clientendpointname and responseendpointname.
		/// </summary>
		public const string ClientEndpointName = "clientendpointname";
		public const string ClientGuid = "clientguid";
		public const string ClosedDown = "closeddown";
		/// <summary>
		/// This duplicates the value of ApplicationConfigurationName; see that member.
		/// </summary>
		public const string ConfigurationName = "configurationname";
		public const string ConfigurationXml = "configurationxml";
		public const string ConnectionString = "connectionstring";
		public const string Concurrent = "concurrent";
		public const string Culture = "culture";
		/// <summary>
		/// Days, Hours and Minutes are separate keys, one for each time unit.
		/// </summary>
		public const string Days = "days";
		public const string DBProvider = "dbprovider";
		/// <summary>
		/// Description and Display match the description and display attribute values in
		/// MessageXsd.
		/// </summary>
		public const string Description = "description";
		public const string Display = "display";
		public const string Domain = "domain";
		public const string EnsureSecurity = "ensuresecurity";
		public const string ExecutionServiceGuid = "executionserviceguid";
		public const string ExecutionUri = "executionuri";
		public const string EventGuid = "eventguid";
		/// <summary>
		/// Some event members drop the event prefix in their values: EventHandlerName is
		/// "eventhandler", EventDescription is "eventdesc", EventEnabled is "enabled" and
		/// EventQueued is "queued".
		/// </summary>
		public const string EventHandlerName = "eventhandler";
		public const string EventName = "eventname";
		public const string EventDescription = "eventdesc";
		public const string EventEnabled = "enabled";
		public const string EventInstanceGuid = "eventinstanceguid";
		public const string EventQueued = "queued";
		public const string Formatter = "formatter";
		public const string HardStop = "hardstop";
		public const string HostName = "hostname";
		public const string Hours = "hours";
		public const string InstallServiceGuid = "installserviceguid";
		public const string InstanceGuid = "instanceguid";
		public const string InstanceClientGuid = "instanceclientguid";
		public const string InstanceName = "instancename";
		public const string InstanceXml = "instancexml";
		public const string Interval = "interval";
		/// <summary>
		/// IP4Address and IP6Address are separate keys, ip4address and ip6address.
		/// </summary>
		public const string IP4Address = "ip4address";
		public const string IP6Address = "ip6address";
		public const string IsAvailable = "isavailable";
		public const string IsServerChannel = "isserverchannel";
		public const string IsVirtual = "isvirtual";
		public const string LastAttempt = "lastattempt";
		public const string LastUpdated = "lastupdated";
		public const string MachineApplicationGuid = "machineapplicationguid";
		public const string MachineAppConfigGuid = "machineappconfigguid";
		public const string MachineGuid = "machineguid";
		public const string MachineName = "machinename";
		public const string MemPaged = "mempaged";
		public const string MemVirtual = "memvirtual";
		public const string MemWorkingSet = "memworkingset";
		public const string MessageGuid = "messageguid";
		public const string MessageXml = "messagexml";
		public const string Minutes = "minutes";
		public const string Name = "name";
		public const string NetAssemblyGuid = "netassemblyguid";
		public const string NetTypeGuid = "nettypeguid";
		/// <summary>
		/// NetTypeName maps to "typename", not "nettypename", and Type is a separate key, "type".
		/// </summary>
		public const string NetTypeName = "typename";
		public const string NetworkDomain = "networkdomain";
		public const string NetworkAddress = "networkaddress";
		public const string NetworkInterfaceType = "networkinterfacetype";
		public const string ObjectMode = "objectmode";
		public const string ObjectUri = "objecturi";
		public const string Offset = "offset";
		public const string Password = "password";
		public const string Periodicity = "periodicity";
		public const string Port = "port";
		public const string Protocol = "protocol";
		public const string PublicKeyToken = "publickeytoken";
		public const string Query = "query";
		public const string ReportXml = "reportxml";
		/// <summary>
		/// The value is "responseendpointname", which is spelled differently from the member name.
		/// </summary>
		public const string ResponsetEndpointName = "responseendpointname";
		public const string Running = "running";
		public const string RunNext = "runnext";
		public const string SchedulingServiceGuid = "schedulingserviceguid";
		public const string SchedulingStatusId = "schedulingstatusid";
		public const string SchedulingUri = "schedulinguri";
		/// <summary>
		/// The value does not follow the member name, so search for the value itself when tracing
		/// this key.
		/// </summary>
		public const string GarletorServiceType = "sdlservicetype";
		public const string Sent = "sent";
		public const string ServiceGuid = "serviceguid";
		public const string ServicePoolEntryGuid = "servicepoolentryguid";
		public const string ServiceTypeId = "servicetypeid";
		public const string SetIdentity = "setidentity";
		public const string SettingName = "settingname";
		public const string SettingValue = "settingvalue";
		public const string StartTime = "starttime";
		public const string Status = "status";
		public const string Success = "success";
		public const string Time = "time";
		public const string TimeCompleted = "timecompleted";
		public const string TimeDispatched = "timedispatched";
		public const string Threads = "threads";
		/// <summary>
		/// Type shares "type" with MessageXsd.AttributeType, and Uri and Version likewise match
		/// that class's attribute values.
		/// </summary>
		public const string Type = "type";
		public const string UpSince = "upsince";
		public const string Uri = "uri";
		public const string Version = "version";
		public const string WellKnownServiceGuid = "wellknownserviceguid";
        /// <summary>
        /// A second, separately ordered block of keys starts here.
        /// </summary>
        public const string Address = "address";
        public const string AppenderName = "appendername";
        public const string Assembly = "assembly";
        public const string AssemblyType = "assemblytype";
        public const string BehaviorConfiguration = "behaviorconfiguration";
        public const string Binding = "binding";
        public const string BindingConfiguration = "bindingconfiguration";
        public const string ConnectionName = "connectionname";
        public const string Contract = "contract";
        public const string Compilation = "compilation";
        public const string Delete = "delete";
        public const string EndpointName = "endpointname";
        public const string FactoryName = "factoryname";
        public const string FileName = "filename";
        public const string FullName = "fullname";
        /// <summary>
        /// ObjectId maps to the short key "id".
        /// </summary>
        public const string ObjectId = "id";
        /// <summary>
        /// Key shares "key" with MessageXsd.AttributeKey, but the two are declared separately.
        /// </summary>
        public const string Key = "key";
        public const string Level = "level";
        public const string LogFile = "logfile";
        public const string PartialName = "partialname";
        public const string ProviderName = "providername";
        public const string ResourceType = "resourcetype";
        public const string Section = "section";
        public const string ServiceName = "servicename";
        public const string Singleton = "singleton";
        /// <summary>
        /// SubSection is the only value with an upper-case letter, "subSection", so an ordinal
        /// comparison against "subsection" fails.
        /// </summary>
        public const string SubSection = "subSection";
        public const string Url = "url";
        public const string UrlType = "urltype";
        /// <summary>
        /// Value is the lower-case "value", while MessageXsd.ElementValue is "Value", so the two
        /// strings differ under a case-sensitive comparison.
        /// </summary>
        public const string Value = "value";
    }
}
