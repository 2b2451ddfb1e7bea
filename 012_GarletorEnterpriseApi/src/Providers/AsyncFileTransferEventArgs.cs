using System;

namespace Garletor.Enterprise.Api.Providers
{
    /// <summary>
    /// Provides contextual information to the <see cref="ISpsFileProvider.BeginStreamingOperation"/>
    /// method.
    /// </summary>
    public class AsyncFileTransferEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a user state value.
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// Gets or sets the total number of bytes transferred during the operation.
        /// </summary>
        public long TotalTransferred { get; set; }

        /// <summary>
        /// Gets or sets the byte count for the most recent read operation.
        /// </summary>
        public Int32 BytesRead { get; set; }

        /// <summary>
        /// Gets or sets the exception that occurred during the operation. If no
        /// exception occurred this value will be null.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets a value indicating whether an error occurred during the operation. If this
        /// value is true being accessing <see cref="Exception"/> may yield useful information.
        /// </summary>
        public bool IsError { get { return Exception != null; } }
    }
}
