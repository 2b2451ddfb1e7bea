using System;
using System.IO;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;

namespace Garletor.Enterprise.Providers
{
	/// <summary>
	/// Copies streams asynchronously, raising events as the transfer progresses
	/// </summary>
	public class AsyncFileTransferProvider : StreamProvider, IAsyncFileTransferProvider
	{
		/// <summary>
		/// Used when Transfer is given no buffer size; each read moves at most this many bytes.
		/// </summary>
		private const int DEFAULT_BUFFER_SIZE_BYTES = 1048576; // 1MB

		#region Private Fields

		/// <summary>
		/// Held per instance, so starting a second transfer on the same provider changes the buffer
		/// size and user state of one already running.
		/// </summary>
		private int _bufferSize;
		private object _userState;
		/// <summary>
		/// When set, both streams are closed once the transfer completes or fails.
		/// </summary>
		private readonly bool _ownsStreams;

		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncFileTransferProvider"/> class.
		/// </summary>
		public AsyncFileTransferProvider() : this(false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncFileTransferProvider"/> class.
		/// </summary>
		/// <param name="ownsStreams">Whether this provider owns the file streams.</param>
		public AsyncFileTransferProvider(bool ownsStreams)
		{
			_ownsStreams = ownsStreams;
		}
		#endregion Constructors

		#region Implementation of IAsyncFileTransferProvider

		/// <summary>
		/// Occurs when the transfer process is started.
		/// </summary>
		public event EventHandler<AsyncFileTransferEventArgs> TransferStarted;

		/// <summary>
		/// Occurs each time bytes are transferred from the input stream to the
		/// output stream.
		/// </summary>
		public event EventHandler<AsyncFileTransferEventArgs> BytesTransferred;

		/// <summary>
		/// Occurs when an error occurs during the transfer process.
		/// </summary>
		public event EventHandler<AsyncFileTransferEventArgs> TransferError;

		/// <summary>
		/// Occurs when the transfer process has completed.
		/// </summary>
		public event EventHandler<AsyncFileTransferEventArgs> TransferComplete;

		/// <summary>
		/// Reads the input stream from beginning to end and writes the results to the output stream.
		/// The transfer is asynchronous.  Attach the events above to be notified when the transfer
		/// starts, each time bytes are transferred, and when the transfer ends.
		/// </summary>
		/// <param name="sourceStream">The input stream to read.</param>
		/// <param name="destinationStream">The output to write.</param>
		public void Transfer(Stream sourceStream, Stream destinationStream)
		{
			Transfer(sourceStream, destinationStream, null, null);
		}

		/// <summary>
		/// Reads the input stream from beginning to end and writes the results to the output stream.
		/// The transfer is asynchronous.  Attach the events above to be notified when the transfer
		/// starts, each time bytes are transferred, and when the transfer ends.
		/// </summary>
		/// <param name="sourceStream">The input stream to read.</param>
		/// <param name="destinationStream">The output to write.</param>
		/// <param name="bufferSize">Size of the buffer to use in the transfer. This affects how many
		/// events are raised.</param>
		/// <param name="userState">A generic object that is passed to each event handler.</param>
		public void Transfer(Stream sourceStream, Stream destinationStream, int? bufferSize, object userState)
		{
			if (sourceStream == null) throw new ArgumentNullException("sourceStream");
			if (destinationStream == null) throw new ArgumentNullException("destinationStream");
				
			// A null size means the default; zero or negative is rejected before any stream is
			// touched.
			if (bufferSize != null)
			{
				if (bufferSize <= 0) throw new ArgumentOutOfRangeException("bufferSize", bufferSize, "Buffer size cannot be <= 0.");
				_bufferSize = (int)bufferSize;
			}
			else
			{
				_bufferSize = DEFAULT_BUFFER_SIZE_BYTES;
			}
   
   		_userState = userState;

			var state = new TransferState(sourceStream, destinationStream) {Buffer = new byte[_bufferSize]};

			try
			{
				// The first read is queued before TransferStarted fires, so callbacks may run
				// before or during that event.
				sourceStream.BeginRead(state.Buffer, 0, _bufferSize, _readCallback, state);

				if (TransferStarted != null)
					_sendEvent(TransferStarted, new AsyncFileTransferEventArgs{State = _userState});
			}
			catch (IOException ex){ _processException(ex, state);}
			catch (ArgumentException ex){ _processException(ex, state);}
			catch (ObjectDisposedException ex){ _processException(ex, state);}
			catch (NotSupportedException ex){ _processException(ex, state);}
		}

		#endregion Implementation of IAsyncFileTransferProvider

		#region Private Methods

		private void _readCallback(IAsyncResult ar)
		{
			var state = ar.AsyncState as TransferState;

			try
			{
				// A result of 0 marks end of input; the zero-length write that follows still runs
				// so the write callback can raise TransferComplete. The next read is queued by the
				// write callback, so writes never overlap and complete in order.
				state.BytesRead = state.InputStream.EndRead(ar);
				state.TotalTransferred += state.BytesRead;

				state.OutputStream.BeginWrite(state.Buffer, 0, state.BytesRead, _writeCallback, state);
			}
			catch (ArgumentNullException ex){ _processException(ex, state);}
			catch (ArgumentException ex){ _processException(ex, state);}
			catch (IOException ex){ _processException(ex, state);}
			catch (ObjectDisposedException ex){ _processException(ex, state);}
			catch (NotSupportedException ex){ _processException(ex, state);}
		}

		private void _writeCallback(IAsyncResult ar)
		{
			var state = ar.AsyncState as TransferState;

			try
			{
				state.OutputStream.EndWrite(ar);

				// Each write ends before the next read is queued, so the zero-byte write is the
				// last and completion follows every earlier write.
				if (state.BytesRead == 0 && TransferComplete != null)
					_sendEvent(TransferComplete,
					           new AsyncFileTransferEventArgs
					           {
					           	BytesRead = state.BytesRead,
					           	TotalTransferred = state.TotalTransferred,
					           	State = _userState
					           });
				else if (BytesTransferred != null)
					_sendEvent(BytesTransferred,
					           new AsyncFileTransferEventArgs
					           {
					           	BytesRead = state.BytesRead,
					           	TotalTransferred = state.TotalTransferred,
					           	State = _userState
					           });

				// Each chunk gets a fresh buffer and state.
				if (state.BytesRead != 0)
				{
					// TotalTransferred carries forward, so each state holds the running total
					// including its own chunk.
					var newState = new TransferState(state.InputStream, state.OutputStream)
					{
						Buffer = new byte[_bufferSize],
						TotalTransferred = state.TotalTransferred
					};

					newState.InputStream.BeginRead(newState.Buffer, 0, _bufferSize, _readCallback, newState);
				}
				else
					_closeStreams(state);
			}
			catch (ArgumentNullException ex){ _processException(ex, state); }
			catch (ArgumentException ex){ _processException(ex, state); }
			catch (IOException ex){ _processException(ex, state); }
			catch (ObjectDisposedException ex){ _processException(ex, state); }
			catch (NotSupportedException ex){ _processException(ex, state); }
		}

		/// <summary>
		/// With no TransferError subscriber the exception is rethrown on the callback thread, where
		/// no caller of Transfer can catch it.
		/// </summary>
		private void _processException(Exception e, TransferState state)
		{
			var errorHandler = TransferError;
			_closeStreams(state);

			if (errorHandler != null)
				errorHandler(this, new AsyncFileTransferEventArgs { Exception = e, State = _userState});
			else
				throw e;
		}

		private void _closeStreams(TransferState state)
		{
			if (!_ownsStreams)
				return;

			state.InputStream.Close();
			state.OutputStream.Close();
		}

		private void _sendEvent(EventHandler<AsyncFileTransferEventArgs> handler, AsyncFileTransferEventArgs args)
		{
			// Copying the delegate keeps a handler removed between the check and the call from
			// causing a null invocation.
			var cachedHandler = handler;

			if (cachedHandler != null)
				cachedHandler(this, args);
		}

		#endregion

		/// <summary>
		/// One instance per chunk, pairing a buffer with the byte count read into it and the
		/// running total.
		/// </summary>
		private class TransferState
		{
			public TransferState(Stream inputStream, Stream outputStream)
			{
				InputStream = inputStream;
				OutputStream = outputStream;
			}

			public readonly Stream OutputStream;
			public readonly Stream InputStream;

			public byte[] Buffer{ get; set; }
			public int BytesRead{ get; set; }
			public long TotalTransferred{ get; set; }
		}
	}
}
