namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// A credential for logging on to a server connection.
    /// </summary>
    public class Credential
    {
        /// <summary>
        /// Whether the credential may be saved to the credentials file.
        /// </summary>
        public bool AllowPersisting { get; set; }

        public AuthenticationMode AuthenticationMode { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
