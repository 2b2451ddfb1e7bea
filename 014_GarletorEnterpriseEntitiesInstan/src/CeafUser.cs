using System;
using System.Globalization;
using System.Xml;
using BelroTec.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    ///<summary>
    /// Represents a ceaf:usr object.
    ///</summary>
    public class CeafUser : CeafEntityBase, ICeafUser
    {
        /// <summary>
        /// These fields are set only by SetPassword on this instance. Until it is called, the salt
        /// is null and the hash is null.
        /// </summary>
        private int? _pwdSalt;
        private string _pwdHash;

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafUser"/> class.
        /// </summary>
        public CeafUser()
            : base("usr")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafUser"/> class.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        public CeafUser(Guid uniqueId)
            : base("usr", uniqueId)
        {
        }

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <remarks>Applies a salted hashing algorithm to <paramref name="password"/>.</remarks>
        /// <param name="password">The password.</param>
        public void SetPassword(string password)
        {
            // A fresh salt is drawn on every call, so setting the same password twice stores
            // different hashes.
            _pwdSalt = BelroTec.Security.Password.CreateRandomSalt();
            BelroTec.Security.Password newPwd = new BelroTec.Security.Password(password, _pwdSalt.Value);
            // The hash is computed from password and salt together. The hash cannot be recomputed
            // without the salt, so both are stored.
            this._pwdHash = newPwd.ComputeSaltedHash();

            // The stored value is a single User element holding salt and hash. This method keeps
            // neither the plain password nor any other attribute.
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement(CeafCustomData.CeafXmlNsPrefix, "User", CeafEntityIdentifiers.Namespace));
            // Invariant culture keeps a salt such as -12345 written the same way under every
            // locale.
            doc.DocumentElement.SetAttribute("salt", _pwdSalt.Value.ToString(CultureInfo.InvariantCulture));
            doc.DocumentElement.SetAttribute("passwordHash", _pwdHash); 
            // Replaces any earlier usrPassword value with the new salt and hash pair.
            SetProperty("usrPassword", doc);
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username
        {
            get
            {
                return GetString("usrUsername");
            }
            set
            {
                SetProperty("usrUsername", value);
            }
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        public string Email
        {
            get
            {
                return GetString("usrEmail");
            }

            set
            {
                SetProperty("usrEmail", value);
            }
        }

        /// <summary>
        /// Gets or sets the LDAP DN.
        /// </summary>
        /// <value>The LDAP DN.</value>
        public string LdapDN
        {
            get
            {
                return GetString("usrLdapDN");
            }

            set
            {
                SetProperty("usrLdapDN", value);
            }
        }

        /// <summary>
        /// Gets or sets the locale.
        /// </summary>
        /// <value>The locale.</value>
        public ICeafLanguage Locale
        {
            get
            {
                // The value must also be an ICeafObjectProxy when set, or the setter's cast
                // throws.
                return GetRelatedObject<ICeafLanguage>("usrLocale");
            }
            set
            {
                AddRelatedObject("usrLocale", (ICeafObjectProxy)value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is accountEnabled.
        /// </summary>
        /// <value><c>true</c> if this instance is accountEnabled; otherwise, <c>false</c>.</value>
        public bool AccountEnabled
        {
            get
            {
                return GetBit("usrEnabled");
            }
            set
            {
                SetProperty("usrEnabled", value);
            }
        }

        /// <summary>
        /// Gets or sets the password expiry date.
        /// </summary>
        /// <value>The password expiry date.</value>
        public DateTime PasswordExpiryDate
        {
            get
            {
                return GetDateTime("usrPasswordExpires");
            }
            set
            {
                SetProperty("usrPasswordExpires", value);
            }
        }
    }
}
