using System;
using System.Xml;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// Represents a ceaf:org object.
    /// </summary>
    public class CeafOrganization : CeafEntityBase, ICeafOrganization
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CeafOrganization"/> class.
        /// </summary>
        public CeafOrganization()
            : base("org")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafOrganization"/> class.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        public CeafOrganization(Guid uniqueId)
            : base("org", uniqueId)
        {
        }

        /// <summary>
        /// Gets or sets the time span after which compliant objects will be archived.
        /// </summary>
        /// <value>The archive time span.</value>
        public TimeSpan ArchiveTimeSpan
        {
            get
            {
                // Stored as whole hours. For example, a stored 48 becomes a two-day span.
                return TimeSpan.FromHours(GetInt32("orgArchiveTimeSpan"));
            }
            set
            {
                // Convert.ToInt32 rounds to the nearest even integer. 90 minutes (1.5 h) stores 2,
                // 30 minutes (0.5 h) stores 0, and 150 minutes (2.5 h) stores 2.
                SetProperty("orgArchiveTimeSpan", Convert.ToInt32(value.TotalHours));
            }
        }

        /// <summary>
        /// Gets or sets the array of object types for which compliant objects will be archived.
        /// </summary>
        /// <value>The type of the archive object.</value>
        public string[] ArchiveObjectTypes
        {
            get
            {
                return GetStringArray("orgArchiveObjectTypes");
            }
            set
            {
                SetProperty("orgArchiveObjectTypes", value);
            }
        }

        /// <summary>
        /// Gets or sets the work area for which objects will be archived.
        /// </summary>
        /// <value>The archive work area.</value>
        public ICeafWorkArea ArchiveWorkArea
        {
            get
            {
                return GetRelatedObject<ICeafWorkArea>("orgArchiveWorkArea");
            }
            set
            {
                AddRelatedObject("orgArchiveWorkArea", (ICeafObjectProxy)value);
            }
        }

        /// <summary>
        /// Gets or sets the LDAP server instance.
        /// </summary>
        /// <value>The ceaf:ldap instance.</value>
        public ICeafLdapServer LdapServer
        {
            get { return GetRelatedObject<ICeafLdapServer>("orgLdapConfig"); }
            // The value must also be an ICeafObjectProxy, or the cast throws.
            set { AddRelatedObject("orgLdapConfig", (ICeafObjectProxy) value); }
        }

        /// <summary>
        /// Gets or sets the object type statistics.
        /// </summary>
        /// <value>The object type statistics.</value>
        public ICeafObjectTypeStats ObjectTypeStatistics
        {
            get { return GetCustomProperty<CeafObjectTypeStats>("orgObjTypeStats"); }
            set
            {
                // Assigning null is ignored, so stats already stored cannot be cleared through
                // this setter.
                if (value != null)
                {
                    // The typed null selects the SetProperty overload whose third parameter is
                    // XmlWriterSettings.
                    SetProperty("orgObjTypeStats", value, (XmlWriterSettings)null);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow anonymous access].
        /// </summary>
        /// <value><c>true</c> if [allow anonymous access]; otherwise, <c>false</c>.</value>
        public bool AllowAnonymousAccess
        {
            get { return GetBit("orgAllowAnon"); }
            set { SetProperty("orgAllowAnon", value); }
        }
    }
}
