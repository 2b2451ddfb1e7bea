/*
 * Describes one activity callback for dispatch: due time, priority, handler names, service type
 * and delivery state, plus report and activator collections as XML text. The activity GUID becomes
 * the entity identity through the base constructor.
 */
using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class CallbackDispatchItem : SystemEntity
    {
        public CallbackDispatchItem()
        {

        }

        public CallbackDispatchItem(Guid activityGuid)
            : base(activityGuid)
        {

        }

        //
        // Public
        //
        [DataMember]
        public DateTime TimeDue { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string DefaultHandler { get; set; }

        [DataMember]
        public string FaultHandler { get; set; }

        [DataMember]
        public string CallbackHandler { get; set; }

        [DataMember]
        public bool BindToExecutionService { get; set; }

        [DataMember]
        public GARLETORServiceType GarletorServiceType { get; set; }

        /// <summary>
        /// These delivery fields are non-nullable, so unset values read as false and
        /// DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        public bool CallbackSent { get; set; }

        [DataMember]
        public bool CallbackSuccess { get; set; }

        [DataMember]
        public DateTime CallbackLastAttempt { get; set; }

        //
        // Serialized data
        //
        [DataMember]
        public string ReportCollectionXml { get; set; }

        /// <summary>
        /// Both collections travel as raw strings; nothing here parses or checks the XML.
        /// </summary>
        [DataMember]
        public string ActivatorCollectionXml { get; set; }
    }
}
