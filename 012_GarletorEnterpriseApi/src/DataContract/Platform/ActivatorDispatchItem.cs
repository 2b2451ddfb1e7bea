/*
 * Carries one activator as a platform data contract. The GUID becomes its entity identity through
 * the base class, alongside execution and scheduling URIs and the activator XML.
 */
using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{

    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class ActivatorDispatchItem : SystemEntity
    {
        public ActivatorDispatchItem()
        {

        }

        public ActivatorDispatchItem(Guid activatorGuid) :
            base(activatorGuid)
        {

        }

        public ActivatorDispatchItem(Guid activatorGuid, Uri executionUri, Uri schedulingUri, string activiatorXml) :
            base(activatorGuid)
        {
            ExecutonUri = executionUri;
            SchedulingUri = schedulingUri;
            ActivatorXml = activiatorXml;
        }

        //
        // Public
        //

        [DataMember]
        public Uri SchedulingUri { get; set; }

        /// <summary>
        /// With no Name on DataMember, the serialized member name is the property name, so renaming
        /// ExecutonUri changes the wire contract.
        /// </summary>
        [DataMember]
        public Uri ExecutonUri { get; set; }

        [DataMember]
        public string ActivatorXml { get; set; }
    }
}
