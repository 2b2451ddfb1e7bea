/*
 * Data contract describing one service endpoint by its name, address, contract and transfer mode.
 * All four values are set by the constructor and are serialized as data members.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// A service endpoint that the discovery service lists.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class ServiceEndpointInfo
    {
        /// <summary>
        /// This is the only constructor. The data contract serializer does not run constructors
        /// when it deserializes, so on that side the members are filled from the message.
        /// </summary>
        public ServiceEndpointInfo(string name, Uri serviceUri, TransferMode transferMode, string serviceContract)
        {
            Name = name;
            ServiceUri = serviceUri;
            TransferMode = transferMode;
            ServiceContract = serviceContract;
        }

        /// <summary>
        /// The endpoint's configuration name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Uri ServiceUri { get; set; }

        [DataMember]
        public string ServiceContract { get; set; }

        /// <summary>
        /// The WCF transfer mode, which tells whether the endpoint buffers or streams messages.
        /// </summary>
        [DataMember]
        public TransferMode TransferMode { get; set; }
    }
}
