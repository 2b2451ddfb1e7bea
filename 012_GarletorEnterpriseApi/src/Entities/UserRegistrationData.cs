/*
 * Mutable holder of an instance string, a group id and user XML, with no validation; GroupId is
 * stored in the field _id, and UserXml stays null until set.
 */
using System;

namespace Garletor.Enterprise.Api.Entities
{
    public class UserRegistrationData
    {
        #region Private Members
        private String _instance;
        private Guid _id;
        private String _xml = null;
        #endregion
        #region Public Members
        public String Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }
        public Guid GroupId
        {
            get { return _id; }
            set { _id = value; }
        }
        public String UserXml
        {
            get { return _xml; }
            set { _xml = value; }
        }
        #endregion
    }
}
