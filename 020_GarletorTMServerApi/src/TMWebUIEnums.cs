namespace Garletor.TMServer.Api
{
    /// <summary>
    /// An enumeration that represents a Tm Server database container type.
    /// <list type="bullet">
    /// <item><term>NotSpecified</term><description>Unknown type.</description></item>
    /// <item><term>SqlServer</term><description>An MS SQL Server database type.</description></item>
    /// <item><term>Oracle</term><description>An Oracle database type.</description></item>    
    /// </list>
    /// </summary>
    public enum ServerType
    {
        /// <summary>
        /// Database server is not specified.
        /// </summary>
        NotSpecified,
        /// <summary>
        /// MS SQL Server.
        /// </summary>
        SqlServer,
        /// <summary>
        /// Oracle server.
        /// </summary>
        Oracle
    }

    /// <summary>
    /// An enumeration that represents a Tm Server Tm availability status.
    /// <list type="bullet">
    /// <item><term>Available</term><description>The Tm can be used by the Server.</description></item>
    /// <item><term>UserLocked</term><description>The Tm has been locked by the user.</description></item>
    /// <item><term>SystemLocked</term><description>The Tm has been locked by the system.</description></item>    
    /// </list>
    /// </summary>
    public enum TMObjectStatus
    {
        /// <summary>
        /// TM is available for searching and cloning.
        /// </summary>
        Available,
        /// <summary>
        /// Tm is locked by a user.
        /// </summary>
        UserLocked,
        /// <summary>
        /// Tm is locked by a system.
        /// </summary>
        SystemLocked
    }
    /// <summary>
    /// An enumeration that represents a Tm Server Tm import or export status.
    /// <list type="bullet">
    /// <item><term>Idle</term><description>The import or export operation is in an idle status.</description></item>
    /// <item><term>Working</term><description>The import or export operation is currently executing.</description></item>
    /// <item><term>Succeeded</term><description>The previous import or export operation was successful.</description></item>
    /// <item><term>Failed</term><description>The previous import or export operation failed.</description></item>    
    /// <item><term>Pending</term><description>The import or export operation is queued.</description></item>
    /// </list>
    /// </summary>
    public enum ImportExportStatus
    {
        /// <summary>
        /// Tm import or export status is idle.
        /// </summary>
        Idle,
        /// <summary>
        /// The Tm is importing or exporting.
        /// </summary>
        Working,
        /// <summary>
        /// The Tm import or export operation was successful.
        /// </summary>
        Succeeded,
        /// <summary>
        /// The Tm import or export failed.
        /// </summary>
        Failed,
        /// <summary>
        /// The Tm import or export is queued and has not started.
        /// </summary>
        Pending
    }
}
