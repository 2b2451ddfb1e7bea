using BelroTec.Api;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// This object holds information about the Tu count for the TmServer.
    /// </summary>
	public interface ITuStats : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
	{
        /// <summary>
        /// Gets or sets the total Tu's stored in the TmServer
        /// </summary>
        int TotalTuCount { get; set; }

        /// <summary>
        /// Gets the (ceaf) name of this object.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the (ceaf) description of this object.
        /// </summary>
        string Description { get; }
	}
}
