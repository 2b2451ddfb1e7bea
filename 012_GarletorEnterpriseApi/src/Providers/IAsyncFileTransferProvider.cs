/*
 * A stream provider that copies from one open stream to another and reports progress through four
 * events, each carrying AsyncFileTransferEventArgs.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Services;
    using System;
    using System.IO;

    public interface IAsyncFileTransferProvider : IStreamProvider, IProviderBase<IStreamService>, IDisposable
    {
        event EventHandler<AsyncFileTransferEventArgs> BytesTransferred;

        event EventHandler<AsyncFileTransferEventArgs> TransferComplete;

        event EventHandler<AsyncFileTransferEventArgs> TransferError;

        event EventHandler<AsyncFileTransferEventArgs> TransferStarted;

        void Transfer(Stream sourceStream, Stream destinationStream);

        /// <summary>
        /// Attach handlers before calling Transfer, because events raised before a handler is added
        /// never reach it. bufferSize is nullable, so null can be passed instead of a size.
        /// </summary>
        void Transfer(Stream sourceStream, Stream destinationStream, int? bufferSize, object userState);
    }
}
