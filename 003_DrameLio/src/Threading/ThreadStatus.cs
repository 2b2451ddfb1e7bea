namespace DrameLio.Threading
{
    ///
    /// <summary>
    /// ThreadStatus represents the status of the current thread
    /// </summary>
    ///
    public enum ThreadStatus
    {
        ///
        /// <summary>
        /// The PThread is initialized
        /// </summary>
        ///
        Init,

        ///
        /// <summary>
        /// The PThread is aborted
        /// </summary>
        ///
        Aborted,

        ///
        /// <summary>
        /// The PThread is aborting
        /// </summary>
        ///
        Aborting,

        ///
        /// <summary>
        /// The PThread is completed
        /// </summary>
        ///
        Complete,

        ///
        /// <summary>
        /// The PThread is not completed
        /// </summary>
        ///
        Overdue,

        ///
        /// <summary>
        /// The PThread is running
        /// </summary>
        ///
        Running,

        ///
        /// <summary>
        /// The PThread is waiting
        /// </summary>
        ///
        Waiting
    }
}
