/*
 * Defines string constants that identify request handlers, held in one static class with no logic
 * or state. The string values are the identifiers; the C# names only point at them, and the two
 * can differ in wording, as ActivityDeleteGenericInstanceData and
 * PlatformManageGarletorSettingsHandler show. The values follow several patterns: plain lowercase
 * words, a "ceaf:" prefix, a "ceaf." prefix and a "garletor.platform." prefix. Each member is a
 * const, so the compiler copies its value into every assembly that uses it. Changing a value
 * therefore means rebuilding those callers as well.
 */
namespace Garletor.Enterprise.Api.Handlers
{
    public static class BusinessHandlers
    {
        public const string ArchiveInstance = "archiveinstance";
        /// <summary>
        /// Uses a colon after "ceaf", unlike GetObjectIds below, which uses a dot. The two
        /// separators give different strings and cannot stand in for each other.
        /// </summary>
        public const string GarbageCollection = "ceaf:gc";
        public const string LogOnInstance = "logoninstance";
        public const string LogOnAnonymous = "logonanon";
        public const string LogOffInstance = "logoffinstance";
        public const string IsUsernameInUse = "isusernameinuse";           
        /// <summary>
        /// The value is shortened to "getselfreggroups", so search for the string rather than the
        /// constant name when tracing its use.
        /// </summary>
        public const string GetSelfRegistrationGroups = "ceaf:getselfreggroups";       
        public const string RegisterUser = "ceaf:reguser";        
        public const string ChangePassword = "ceaf:changepwd";
        public const string GetInstanceUserPermissions = "getinstanceuserpermissions";        
        public const string GetGenericInstanceData = "getgenericinstancedata";        
        /// <summary>
        /// The only handler in this class whose value uses "ceaf." with a dot instead of a colon.
        /// </summary>
        public const string GetObjectIds = "ceaf.getobjectids";
        public const string SetGenericInstanceData = "setgenericinstancedata";        
        /// <summary>
        /// The Activity prefix exists only in the C# name; the value is plain
        /// "deletegenericinstancedata". ActivityGetLocalText and ActivitySaveSettings follow the
        /// same pattern.
        /// </summary>
        public const string ActivityDeleteGenericInstanceData = "deletegenericinstancedata";        
        /// <summary>
        /// Names in the "garletor.platform." family act on machine and host configuration.
        /// </summary>
        public const string GetMachineAppConfigurationHandler = "garletor.platform.getmachineappcfg";
        public const string GetObjectTypes = "getobjecttypes";        
        public const string GetBrowserStates = "getbrowserstates";
        public const string ActivityGetLocalText = "getlocaltext";
        public const string GetNavTreeStructure = "getnavtreestructure";
        public const string GetPageSetCommands = "getpagesetcommands";
        public const string GetSidebarStructure = "getsidebarstructure";
        public const string GetTableStructure = "gettablestructure";
        public const string GetUserTableStructure = "getusertablestructure";
        public const string SetTableStructure = "settablestructure";        
        public const string GetLdapData = "getldapdata";        
        public const string ImportLdapUsers = "importldapusers";        
        public const string GetLdapGroupMembers = "getldapgroupmembers";        
        public const string ImportLdapGroup = "importldapgroup";        
        public const string GetSettings = "getsettings";        
        public const string ActivitySaveSettings = "savesettings";
        public const string KeepAlive = "keepalive";        
        public const string GetSystemTableData = "getsystemtabledata";        
        /// <summary>
        /// This value has no "garletor.platform." prefix, so it falls outside that family, even
        /// though GetMachineAppConfigurationHandler above belongs to it.
        /// </summary>
        public const string UpdateMachineApplicationConfiguration = "updatemachineappconfig";        
        public const string ServiceManagement = "servicemanagement";
        public const string GetService = "getservice";
        public const string GetArchivedConfigs = "getarchivedconfigs";
        public const string GetArchivedConfig = "getarchivedconfig";        
        public const string GetArchivedConfigApp = "getarchivedconfigapp";
        public const string GetServicesOfType = "getservicesoftype";
        /// <summary>
        /// The value carries the "garletor.platform." prefix, although the C# name lacks the
        /// Platform prefix used by the members after it.
        /// </summary>
        public const string SetPlatformHostAvailability = "garletor.platform.setavailability";
        public const string PlatformAddClientEndpointHandler = "garletor.platform.addclientendpoint";
        public const string PlatformAddCoreDataAreaHandler = "garletor.platform.addcoredataarea";
        public const string PlatformAddMessageHandlerHandler = "garletor.platform.addmessagehandler";
        public const string PlatformAddRuntimeAssemblyBindingHandler = "garletor.platform.addruntimeassemblybinding";
        public const string PlatformAddServiceEndpointHandler = "garletor.platform.addserviceendpoint";
        public const string PlatformAddServiceHandler = "garletor.platform.addservice";
        public const string PlatformAddSpringObjectHandler = "garletor.platform.addspringobject";
        public const string PlatformAddWebAssemblyHandler = "garletor.platform.addwebassembly";
        public const string PlatformAddWebFormUrlHandler = "garletor.platform.addwebformurl";
        public const string PlatformDeleteClientEndpointHandler = "garletor.platform.deleteclientendpoint";
        public const string PlatformDeleteServiceEndpointHandler = "garletor.platform.deleteserviceendpoint";
        public const string PlatformManageAppSettingsHandler = "garletor.platform.manageappsettings";
        public const string PlatformManageConnectionsHandler = "garletor.platform.manageconnections";
        /// <summary>
        /// The value ends in "managesdlsettings" and does not share wording with the constant name.
        /// Only the value is compared, so renaming the constant changes nothing at run time.
        /// </summary>
        public const string PlatformManageGarletorSettingsHandler = "garletor.platform.managesdlsettings";
        /// <summary>
        /// The value reads "setdefaultlogginglevel" while the name says WebLoggingLevel; only the
        /// value identifies the handler.
        /// </summary>
        public const string PlatformSetWebLoggingLevelHandler = "garletor.platform.setdefaultlogginglevel";
        public const string PlatformSetLogFileHandler = "garletor.platform.setlogfile";
        public const string PlatformSetWebCompilationHandler = "garletor.platform.setwebcompilation";
    }
}
