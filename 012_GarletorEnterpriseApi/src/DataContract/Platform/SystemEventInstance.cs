/*
 * Records one occurrence of a system event as an entity with its own GUID plus a second GUID in
 * EventId; nothing here checks that EventId matches an existing event.
 */
using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class SystemEventInstance : SystemEntity
    {
        public SystemEventInstance()
        {

        }

        public SystemEventInstance(Guid uniqueId) :
            base(uniqueId)
        {

        }

        //
        // Public
        //

        [DataMember]
        public Guid EventId { get; set; }
    }
}
