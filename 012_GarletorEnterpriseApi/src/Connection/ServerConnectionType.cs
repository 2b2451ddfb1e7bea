namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Represents the different server types.
    /// </summary>
    public enum ServerConnectionType
    {
        /// <summary>
        /// Local windows inter process communication
        /// </summary>
        Ipc = 0,
        /// <summary>
        /// Named pipes on the local machine (same as <see cref="Ipc"/>).
        /// </summary>
        Pipe = Ipc,
        /// <summary>
        /// Microsoft WCF with network tcp binding.
        /// </summary>
        Tcp = 1,
        /// <summary>
        /// Microsoft WCF with network http binding.
        /// </summary>
        Http = 2,
        /// <summary>
        /// A connection on a port given by the caller (same as <see cref="Tcp"/>).
        /// </summary>
        Standard = Tcp,
        /// <summary>
        /// A connection on the server's default port (same as <see cref="Http"/>, whose profiles
        /// carry port 0).
        /// </summary>
        Default = Http
    }
}
