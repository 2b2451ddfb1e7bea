/*
 * Plain mutable holder for a group's name, id and organization id, with no validation; Guid fields
 * stay Guid.Empty and the name stays null until set.
 */
using System;

namespace Garletor.Enterprise.Api.Entities
{
    public class GroupToken
    {
        #region Private Members
        private String _name;
        private Guid _id;
        private Guid _orgId;
        #endregion
        #region Public Members
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public Guid OrganizationId
        {
            get { return _orgId; }
            set { _orgId = value; }
        }
        #endregion
    }
}
