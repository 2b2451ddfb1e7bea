using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// A change to the configuration file named AppConfigName of a hosted application; each
    /// garletor.platform.* handler takes the class below that holds its settings.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public abstract class CfgSetting
    {
        [DataMember]
        public string AppConfigName { get; set; }
    }

    /// <summary>
    /// A setting that is added or changed, or removed when Delete is true.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public abstract class CfgDeletableSetting : CfgSetting
    {
        [DataMember]
        public bool? Delete { get; set; }
    }

    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgRuntimeAssemblyBinding : CfgSetting
    {
        [DataMember] public string FullName { get; set; }
        [DataMember] public string PartialName { get; set; }
    }

    /// <summary>
    /// The web settings; a request sets only the one it changes.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgWebSettings : CfgSetting
    {
        [DataMember] public string FormUrl { get; set; }
        [DataMember] public string UrlType { get; set; }
        [DataMember] public string Assembly { get; set; }
        [DataMember] public string Compilation { get; set; }
        [DataMember] public string LoggingLevel { get; set; }
    }

    /// <summary>
    /// A client endpoint, or a service endpoint when ServiceName is set.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgWcfEndpoint : CfgDeletableSetting
    {
        [DataMember] public string Address { get; set; }
        [DataMember] public string BehaviorConfiguration { get; set; }
        [DataMember] public string Binding { get; set; }
        [DataMember] public string BindingConfiguration { get; set; }
        [DataMember] public string Contract { get; set; }
        [DataMember] public string EndpointName { get; set; }
        [DataMember] public string ServiceName { get; set; }
    }

    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgWcfService : CfgSetting
    {
        [DataMember] public string BehaviorConfiguration { get; set; }
        [DataMember] public string ServiceName { get; set; }
    }

    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgSqlConnection : CfgDeletableSetting
    {
        [DataMember] public string ConnectionName { get; set; }
        [DataMember] public string ConnectionString { get; set; }
        [DataMember] public string ProviderName { get; set; }
    }

    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgAppSetting : CfgDeletableSetting
    {
        [DataMember] public string Key { get; set; }
        [DataMember] public string Value { get; set; }
    }

    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgLog4Net : CfgSetting
    {
        [DataMember] public string AppenderName { get; set; }
        [DataMember] public string LogFile { get; set; }
    }

    /// <summary>
    /// A setting located by section, subsection and key.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgGarletorSetting : CfgAppSetting
    {
        [DataMember] public string Section { get; set; }
        [DataMember] public string Subsection { get; set; }
    }

    /// <summary>
    /// A message handler factory, from an assembly (AssemblyName) or a type (AssemblyType).
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgGarletorMessageHandler : CfgSetting
    {
        [DataMember] public string AssemblyName { get; set; }
        [DataMember] public string AssemblyType { get; set; }
        [DataMember] public string FactoryName { get; set; }
    }

    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgGarletorDataArea : CfgSetting
    {
        [DataMember] public string FileName { get; set; }
        [DataMember] public string ResourceType { get; set; }
    }

    /// <summary>
    /// An object of the application's object registry.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CfgSpringObject : CfgSetting
    {
        [DataMember] public string ObjectId { get; set; }
        [DataMember] public bool IsSingleton { get; set; }
        [DataMember] public string Type { get; set; }
    }
}
