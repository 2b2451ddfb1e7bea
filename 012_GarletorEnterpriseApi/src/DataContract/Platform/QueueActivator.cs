/*
 * Tracks one activator's run in the queue: dispatch and completion times, success and report XML.
 * Each outcome field is nullable, so an unset value stays null rather than reading as false or
 * DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class QueueActivator : SystemEntity
    {
        public QueueActivator()
        {

        }

        public QueueActivator(Guid activatorGuid):
            base(activatorGuid)
        {

        }

        //
        // Public
        //

        [DataMember]
        public DateTime? TimeDispatched { get; set; }

        [DataMember]
        public DateTime? TimeCompleted { get; set; }

        [DataMember]
        public bool? Success { get; set; }

        [DataMember]
        public string ReportXml { get; set; }
    }
}
