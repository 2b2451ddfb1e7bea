using System;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// An application hosted on a machine (its UniqueId is the hosted instance's id).
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class MachineApplication : SystemEntity
    {
        [DataMember]
        public Guid MachineGuid { get; set; }

        [DataMember]
        public Guid ApplicationGuid { get; set; }

        [DataMember]
        public bool IsAvailable { get; set; }

        [DataMember]
        public ServiceControl ServiceControl { get; set; }
    }

    /// <summary>
    /// A start, stop or restart of a hosted service under the given account, or its reported status.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class ServiceControl
    {
        [DataMember]
        public string User { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public ServiceControlAction Action { get; set; }

        [DataMember]
        public ServiceControlStatus Status { get; set; }
    }

    /// <summary>
    /// The configuration of an application hosted on a machine.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class MachineApplicationConfiguration
    {
        [DataMember]
        public Guid? MachineApplicationGuid { get; set; }

        [DataMember]
        public ApplicationConfiguration ApplicationConfiguration { get; set; }
    }

    /// <summary>
    /// An application's configuration file as XML text.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class ApplicationConfiguration
    {
        [DataMember]
        public string ConfigurationXml { get; set; }
    }

    /// <summary>
    /// An archived configuration of an application.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class ArchivedConfig
    {
    }
}
