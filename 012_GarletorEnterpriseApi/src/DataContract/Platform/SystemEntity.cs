using System;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Base of the platform's system entities: an entity identified by its unique id.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public abstract class SystemEntity
    {
        protected SystemEntity()
        {
        }

        protected SystemEntity(Guid uniqueId)
        {
            UniqueId = uniqueId;
        }

        [DataMember]
        public Guid? UniqueId { get; set; }
    }
}
