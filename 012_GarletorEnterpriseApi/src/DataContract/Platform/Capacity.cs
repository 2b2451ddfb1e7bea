/*
 * Records how many runs of one .NET type an execution service may hold at once. The type is
 * created lazily and the count must be positive.
 */
using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public sealed class Capacity : SystemEntity
    {
        private NetType _netType;

        private int _concurrent;

        public Capacity()
        {

        }

        public Capacity(Guid capacityGuid) :
            base(capacityGuid)
        {

        }

        [DataMember]
        public Guid ExecutionServiceGuid { get; set; }

        /// <summary>
        /// The associated <see cref="NetType"/>
        /// </summary>
        [DataMember]
        public NetType NetType
        {
            get
            {
                // The getter never returns null: an unset or null-assigned field is replaced by an
                // empty NetType on the next read.
                if (this._netType == null)
                {
                    this._netType = new NetType();
                }
                return this._netType;
            }
            set
            {
                this._netType = value;
            }
        }

        [DataMember]
        public int Concurrent
        {
            get
            {
                return this._concurrent;
            }
            set
            {
                // Zero and negatives are rejected, also when the serializer sets the property, yet
                // an instance that was never assigned still reads 0.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Concurrent");
                }
                this._concurrent = value;
            }
        }
    }
}
