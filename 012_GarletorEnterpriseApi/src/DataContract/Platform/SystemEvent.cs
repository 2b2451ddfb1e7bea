/*
 * Describes a scheduled system event: handler name, start and next-run times, a repeat period
 * given as a unit plus a count, an enabled flag and optional configuration XML. MakeTimeSpan turns
 * the unit and count into the interval between runs.
 */
using System;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class SystemEvent : SystemEntity
    {
        public enum Periodicity
        {
            NotSet,
            Minute,
            Hourly,
            Daily
        }

        public SystemEvent()
        {

        }

        public SystemEvent(Guid uniqueId) :
            base(uniqueId)
        {

        }

        //
        // Public
        //

        [DataMember]
        public string EventName { get; set; }

        [DataMember]
        public string EventHandlerName { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime RunNext { get; set; }

        [DataMember]
        public Periodicity EventPeriodicity { get; set; }

        [DataMember]
        public int PeriodicityInterval { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

         [DataMember]
         public string ConfigurationXml { get; set; }

        public TimeSpan MakeTimeSpan()
        {
            // The count is checked first, so a zero count with NotSet reports the count error, not
            // the unsupported unit.
            if (PeriodicityInterval <= 0)
            {
                throw new InvalidOperationException("PeriodicityInterval cannot be <= 0.");
            }

            // The count fills the field for its unit: Hourly with 3 gives 3 hours, and Minute with
            // 90 gives 1 hour 30 minutes because TimeSpan normalises. NotSet or an undeclared
            // value ends at the final throw.
            switch (EventPeriodicity)
            {
                case Periodicity.Minute:
                    return new TimeSpan(0, 0, PeriodicityInterval, 0);
                case Periodicity.Hourly:
                    return new TimeSpan(0, PeriodicityInterval, 0, 0);
                case Periodicity.Daily:
                    return new TimeSpan(PeriodicityInterval, 0, 0, 0);
            }

            throw new InvalidOperationException("Periodicity not supported.");
        }

        public bool HasConfiguration
        {
            get
            {
                // An empty string counts as no configuration, the same as null.
                return !string.IsNullOrEmpty(ConfigurationXml);
            }
        }
    }
}
