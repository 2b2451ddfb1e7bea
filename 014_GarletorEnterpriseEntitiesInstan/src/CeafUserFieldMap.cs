using System;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    ///<summary>
    /// Represents a ceaf:ufm object.
    ///</summary>
    public class CeafUserFieldMap : CeafEntityBase, ICeafUserFieldMap
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CeafUserFieldMap"/> class.
        /// </summary>
        public CeafUserFieldMap()
            : base("ufm")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafUserFieldMap"/> class.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        public CeafUserFieldMap(Guid uniqueId)
            : base("ufm", uniqueId)
        {
        }

        /// <summary>
        /// Gets or sets the guid field.
        /// </summary>
        /// <value>The LDAP GUID field.</value>
        public string LdapGuidField
        {
            get
            {
                // Each key is ufm_ followed by the key of a mapped property. This one has guid as
                // its suffix.
                return GetString("ufm_guid");
            }
            set
            {
                SetProperty("ufm_guid", value);
            }
        }

        /// <summary>
        /// Gets or sets the name field.
        /// </summary>
        /// <value>The LDAP name field.</value>
        public string LdapNameField
        {
            get
            {
                // The suffix matches the shared objName key used for entity names.
                return GetString("ufm_objName");
            }
            set
            {
                SetProperty("ufm_objName", value);
            }
        }

        /// <summary>
        /// Gets or sets the description field.
        /// </summary>
        /// <value>The LDAP description field.</value>
        public string LdapDescriptionField
        {
            get
            {
                // The suffix matches the shared objDesc key used for descriptions.
                return GetString("ufm_objDesc");
            }
            set
            {
                SetProperty("ufm_objDesc", value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the username field.
        /// </summary>
        /// <value>The name of the LDAP username field.</value>
        public string LdapUserNameField
        {
            get
            {
                // The suffix matches the usrUsername key CeafUser stores Username under.
                return GetString("ufm_usrUsername");
            }
            set
            {
                SetProperty("ufm_usrUsername", value);
            }
        }

        /// <summary>
        /// Gets or sets the email field.
        /// </summary>
        /// <value>The LDAP email field.</value>
        public string LdapEmailField
        {
            get
            {
                // The suffix matches the usrEmail key CeafUser stores Email under.
                return GetString("ufm_usrEmail");
            }
            set
            {
                SetProperty("ufm_usrEmail", value);
            }
        }
    }
}
