/*
 * Base activity contract holding a name and a list of ActivityNetType entries. The list is kept
 * privately and handed out only as array copies, and the class does not derive from SystemEntity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Entities.Platform;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class SystemActivity
    {
        private List<ActivityNetType> _activityNetTypes;

        public SystemActivity()
        {

        }

        public SystemActivity(ActivityNetType[] activityNetTypes)
        {
            // The constructor rejects null, whereas the property setter ignores it.
            if (activityNetTypes == null)
            {
                throw new ArgumentNullException("activityNetTypes");
            }
            ActivityNetTypes = activityNetTypes;
        }

        //
        // Public
        //

        [DataMember]
        public ActivityNetType[] ActivityNetTypes
        {
            get
            {
                if (this._activityNetTypes != null)
                {
                    // ToArray makes a new array on each read, so replacing entries in it leaves
                    // the stored list unchanged; an unset list reads as null.
                    return this._activityNetTypes.ToArray();
                }
                return null;
            }
            set
            {
                // Null leaves any current list in place, so once set the list cannot return to
                // null; an empty array gives an empty list.
                if (value != null)
                {
                    this._activityNetTypes = new List<ActivityNetType>(value);
                }
            }
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }
}
