/*
 * Contract for a Ceaf proxy describing a database host for TM containers: name, description,
 * server name, provider and version, all settable strings, serializable as XML.
 */
using System;

using Garletor.Enterprise.Api.ObjectModel;

using BelroTec.Api;
using BelroTec.Api.Data;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// The locating wrapper object for container database host.
    /// </summary>
	public interface ITMContainerHostInfo : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
	{
        string Name { get; set; }

        string Description { get; set; }

        string ServerName { get; set; }

        string Provider { get; set; }

        string Version { get; set; }
	}
}
