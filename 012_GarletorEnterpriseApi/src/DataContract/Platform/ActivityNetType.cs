using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Platform;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// A net type assigned to an activity, with its sequence number.
    /// </summary>
    [DataContract( Name = "ActivityNetType", Namespace = "http://schemas.garletor.com/2008/platform" )]
    public class ActivityNetType 
    {
        /// <summary>
        /// Plain integer with no range check; an instance made by the default constructor starts at
        /// 0.
        /// </summary>
        [DataMember]
        public int SequenceNumber
        {
            get;
            set;
        }
        [DataMember]
        public NetType NetType
        {
            get;
            set;
        }

        /// <summary>
        /// Guid.Empty until assigned, because nothing here generates an id.
        /// </summary>
        [DataMember]
        public Guid ActivityNetTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ActivityNetType()
        {
        }
    }
}
