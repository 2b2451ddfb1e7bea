using Garletor.Enterprise.Api.Entities;

using BelroTec.Api;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// The locating wrapper object for container database host.
    /// </summary>
	public interface ITMContainerInfo : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
	{
        /// <summary>
        /// Name for TM Container.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Description for TM Container.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Name of Database within TM Host Container, e.g. tmserver_ttt_testtmsqlserver.
        /// </summary>
        string DatabaseName { get; set; }
        /// <summary>
        /// Container status of being available or busy, e.g. Backup or Dump operation running
        /// </summary>
		string Status { get; set; }
        /// <summary>
        /// More detailed information on the underlying operation that is causing the container to be busy
        /// </summary>
		string StatusMessage { get; set; }
        /// <summary>
        /// Work Area for the Container.
        /// </summary>
        ICeafWorkArea ImportWorkArea { get; }
	}
}
