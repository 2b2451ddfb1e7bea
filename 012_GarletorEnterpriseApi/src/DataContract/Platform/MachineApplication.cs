using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// An application hosted on a machine.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class MachineApplication
    {
    }

    /// <summary>
    /// The configuration of an application hosted on a machine.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class MachineApplicationConfiguration
    {
    }

    /// <summary>
    /// An archived configuration of an application.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class ArchivedConfig
    {
    }
}
