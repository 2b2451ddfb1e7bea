using System;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Represents a platform module type.
    /// </summary>
    [DataContract( Name = "ServiceHostInfo", Namespace = "http://schemas.garletor.com/2008/platform" )]
    public sealed class ServiceHostInfo : SystemEntity
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ServiceHostInfo()
        {
        }

        /// <summary>
        /// Constructor taking the service host id.
        /// </summary>
        /// <param name="serviceHostId">The id of the service host.</param>
        public ServiceHostInfo(Guid serviceHostId)
            : base(serviceHostId)
        {
        }

        /// <summary>
        /// Number of Threads from <see cref="System.Diagnostics.Process"/>
        /// </summary>
        [DataMember]
        public int ThreadCount
        {
            // Not nullable, so an unset count is 0, whereas an unset memory figure stays null.
            get;
            set;
        }

        /// <summary>
        /// Paged memory in bytes from <see cref="System.Diagnostics.Process"/>
        /// </summary>
        [DataMember]
        public Nullable<long> MemoryPaged
        {
            // Byte counts. Each of the three memory figures may be null on its own, independently
            // of the others.
            get;
            set;
        }

        /// <summary>
        /// Virtual memory in bytes from <see cref="System.Diagnostics.Process"/>
        /// </summary>
        [DataMember]
        public Nullable<long> MemoryVirtual
        {
            get;
            set;
        }

        /// <summary>
        /// Working set memory in bytes from <see cref="System.Diagnostics.Process"/>
        /// </summary>
        [DataMember]
        public Nullable<long> MemoryWorkingSet
        {
            get;
            set;
        }
    }
}
