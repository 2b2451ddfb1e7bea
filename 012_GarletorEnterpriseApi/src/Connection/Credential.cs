namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// A credential for logging on to a server connection.
    /// </summary>
    public class Credential
    {
    }
}
