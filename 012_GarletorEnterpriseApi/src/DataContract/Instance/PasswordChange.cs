using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Instance
{
    /// <summary>
    /// A user's password change: the old password, and the salted hash and salt of the new one.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/instance")]
    public class PasswordChange
    {
        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string OldPassword { get; set; }

        [DataMember]
        public string PasswordHash { get; set; }

        [DataMember]
        public int Salt { get; set; }
    }
}
