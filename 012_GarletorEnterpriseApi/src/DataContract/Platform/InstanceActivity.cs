/*
 * Extends the serialized activity description with an instance name and an instance GUID, both
 * plain properties without validation.
 */
using System;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class InstanceActivity : SystemActivity
    {
        public InstanceActivity()
        {

        }

        [DataMember]
        public string Instance
        {
            get;
            set;
        }

        [DataMember]
        public Guid InstanceId
        {
            get;
            set;
        }
    }
}
