using System;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Instance
{
    /// <summary>
    /// Asks for a user's permissions document; RefreshCache makes the server read it anew.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/instance")]
    public class PermissionRequest
    {
        public PermissionRequest(Guid userId)
        {
            UserId = userId;
        }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public bool RefreshCache { get; set; }
    }
}
