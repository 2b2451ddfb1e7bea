namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Indicates what security mode the current client API server connection instance will run under.
    /// </summary>
	public enum ConnectionRuntimeSecurityMode
	{
        /// <summary>
		/// Run under the current service principal.
		/// </summary>
		Service = 0,
        /// <summary>
		/// Run under the current thread principal.
		/// </summary>
        Thread = 1,
        /// <summary>
		/// Run under the current configured principal.
		/// </summary>
        Configured = 2,
        /// <summary>
		/// Run under the principal bound to the service address of the connection.
		/// </summary>
        Substitution = 3,
        /// <summary>
		/// The configured identity mode decides (same as <see cref="Configured"/>).
		/// </summary>
        Auto = Configured
    }
}
