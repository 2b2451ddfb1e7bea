using System;

namespace BelroTec.Security
{
    /// <summary>
    /// Authentication ticket.
    /// </summary>
    public class AuthenticationTicket
    {
        /// <summary>
        /// Expiration date.
        /// </summary>
        private DateTime _expirationDate;

        /// <summary>
        /// Issue date.
        /// </summary>
        private DateTime _issueDate;

        /// <summary>
        /// Unique ticket id.
        /// </summary>
        private Guid _id;

        /// <summary>
        /// Ticket name.
        /// </summary>
        private string _name;

        /// <summary>
        /// User data.
        /// </summary>
        private string _userData;

        /// <summary>
        /// Ticket version.
        /// </summary>
        private int _version;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="timeout"></param>
        public AuthenticationTicket(Guid id, string name, int timeout)
        {
            // This creates a version 1 ticket with empty user data, expiring timeout minutes from
            // now in local time. Issue and expiry read the clock separately, so they can differ by
            // slightly more than timeout.
            _version = 1;
            _id = id;
            _name = name;
            _issueDate = DateTime.Now;
            _userData = "";
            _expirationDate = DateTime.Now.AddMinutes(timeout);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="issueDate"></param>
        /// <param name="expiration"></param>
        /// <param name="userData"></param>
        public AuthenticationTicket(int version, Guid id, string name, DateTime issueDate, DateTime expiration, string userData)
        {
            // Used when rebuilding a decrypted ticket. The values are stored as given, without
            // checks.
            _version = version;
            _id = id;
            _name = name;
            _expirationDate = expiration;
            _issueDate = issueDate;
            _userData = userData;
        }

        /// <summary>
        /// Unique id of the ticket.
        /// </summary>
        public Guid Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Expiration date.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                return _expirationDate;
            }
        }

        /// <summary>
        /// Expiration check.
        /// </summary>
        public bool Expired
        {
            get
            {
                // Both sides are local time. A ticket whose expiry equals now still counts as
                // valid.
                return ExpirationDate < DateTime.Now;
            }
        }

        /// <summary>
        /// Issue date.
        /// </summary>
        public DateTime IssueDate
        {
            get
            {
                return _issueDate;
            }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }
        /// <summary>
        /// User data.
        /// </summary>
        public string UserData
        {
            get
            {
                return _userData;
            }
        }

        /// <summary>
        /// Version.
        /// </summary>
        public int Version
        {
            get
            {
                return _version;
            }
        }
    };
}
