/*
 * Holds the queued state of one activity: handlers, owning instance and scheduling service, times,
 * callback delivery state and the activity XML. The Is... properties sort Status into phases by
 * comparing it with the Begin... boundary values, so they rely on those boundaries rising in the
 * enum's order. ParseStatus converts a stored integer into a status.
 */
using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class QueueActivity : SystemEntity
    {
        public QueueActivity()
        {
            
        }

        public QueueActivity(Guid activityGuid):
            base (activityGuid)
        {

        }

        //
        // Public
        //

        [DataMember]
        public string DefaultHandler { get; set; }

        [DataMember]
        public string CallbackHandler { get; set; }

        [DataMember]
        public string FaultHandler { get; set; }

        [DataMember]
        public Guid InstanceGuid { get; set; }

        [DataMember]
        public DateTime? TimeDue { get; set; }

        [DataMember]
        public SchedulingStatus Status { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public Guid SchedulingServiceGuid { get; set; }

        [DataMember]
        public bool BindToExecutionService { get; set; }

        [DataMember]
        public DateTime? TimeAdded { get; set; }

        [DataMember]
        public DateTime? TimeCompleted { get; set; }

        /// <summary>
        /// Set independently of CallbackUri; nothing in this type derives one from the other.
        /// </summary>
        [DataMember]
        public bool HasCallbackUri { get; set; }

        [DataMember]
        public GARLETORServiceType GarletorMessageType { get; set; }

        [DataMember]
        public Uri CallbackUri { get; set; }

        /// <summary>
        /// Nullable here, unlike the matching CallbackDispatchItem fields, so null stands apart
        /// from false.
        /// </summary>
        [DataMember]
        public bool? CallbackSent { get; set; }

        [DataMember]
        public bool? CallbackSuccess { get; set; }

        [DataMember]
        public DateTime? CallbackLastAttempt { get; set; }

        [DataMember]
        public string ActivityXml { get;  set; }


        public static SchedulingStatus ParseStatus(int value)
        {
            // Enum.IsDefined accepts only declared values, so an integer that names no member
            // returns Unknown instead of becoming an undeclared status.
            if (Enum.IsDefined(typeof(SchedulingStatus), value))
            {
                return (SchedulingStatus)value;
            }
            return SchedulingStatus.Unknown;
        }

        public bool IsUnprocessed
        {
            get
            {
                // Each phase is a half-open range from its Begin value up to, but not including,
                // the next phase's Begin value, so a status matches at most one phase; a status
                // below BeginUnprocessed matches none.
                return ((this.Status >= SchedulingStatus.BeginUnprocessed) && (this.Status < SchedulingStatus.BeginScheduling));
            }
        }

        public bool IsScheduled
        {
            get
            {
                return ((this.Status >= SchedulingStatus.BeginScheduling) && (this.Status < SchedulingStatus.BeginExecuting));
            }
        }

        public bool IsExecuting
        {
            get
            {
                return ((this.Status >= SchedulingStatus.BeginExecuting) && (this.Status < SchedulingStatus.BeginCompleted));
            }
        }

        public bool IsExecuted
        {
            get
            {
                return ((this.Status >= SchedulingStatus.BeginCompleted) && (this.Status < SchedulingStatus.BeginClosed));
            }
        }

        public bool IsClosed
        {
            get
            {
                return ((this.Status >= SchedulingStatus.BeginClosed) && (this.Status < SchedulingStatus.BeginError));
            }
        }

        public bool IsError
        {
            get
            {
                // There is no upper bound: every status from BeginError upward counts as an error.
                return (this.Status >= SchedulingStatus.BeginError);
            }
        }
    }
}
