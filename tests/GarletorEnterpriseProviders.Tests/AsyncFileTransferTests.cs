/*
 * Tests of AsyncFileTransferProvider copying a source stream into a destination. They check that
 * TransferComplete comes only after every byte has reached the destination. They also check that a
 * provider built with true closes both streams at the end. Finally they check that disposing the
 * destination during a write raises TransferError instead of letting the exception escape the
 * write callback. SlowWriteStream holds each non-empty write on the thread pool, which gives a
 * test time to act while a write is pending.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Garletor.Enterprise.Providers;
using Xunit;

namespace GarletorEnterpriseProviders.Tests
{
    public class AsyncFileTransferTests
    {
        /// <summary>
        /// Completes each write on the thread pool, holding writes of one byte or more for a tenth
        /// of a second, and stores the bytes when EndWrite is called. An exception the callback
        /// lets out is kept in Escaped instead of ending the test run.
        /// </summary>
        private class SlowWriteStream : MemoryStream
        {
            public Exception Escaped;

            public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
            {
                // The task's state is the caller's state object, so the returned Task serves as an
                // IAsyncResult whose AsyncState is the one the caller passed.
                var result = new TaskCompletionSource<ArraySegment<byte>>(state);
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    if (count > 0)
                        Thread.Sleep(100);
                    // The result is set before the callback runs, so an EndWrite made inside the
                    // callback reads it without blocking.
                    result.SetResult(new ArraySegment<byte>(buffer, offset, count));
                    try
                    {
                        callback(result.Task);
                    }
                    catch (Exception ex)
                    {
                        Escaped = ex;
                    }
                });
                return result.Task;
            }

            public override void EndWrite(IAsyncResult asyncResult)
            {
                // If the stream was disposed while the write was held, the MemoryStream Write
                // below throws ObjectDisposedException, which the third test relies on; the lock
                // keeps writes from different pool threads apart.
                var written = ((Task<ArraySegment<byte>>)asyncResult).Result;
                lock (this)
                    Write(written.Array, written.Offset, written.Count);
            }
        }

        [Fact]
        public void TransferCompleteFollowsEveryWrite()
        {
            // Twenty source bytes with 10 as the third argument; the destination must end with all
            // 20 by the time the event fires.
            var source = new MemoryStream(new byte[20]);
            var destination = new SlowWriteStream();
            var provider = new AsyncFileTransferProvider();
            var done = new ManualResetEvent(false);
            // Minus one marks that the handler never ran.
            long lengthAtComplete = -1;
            // Length is read inside the handler, so seeing 20 there proves every write was stored
            // before the event was raised.
            provider.TransferComplete += (s, e) => { lengthAtComplete = destination.Length; done.Set(); };

            provider.Transfer(source, destination, 10, null);

            Assert.True(done.WaitOne(5000));
            Assert.Equal(20, lengthAtComplete);
        }

        [Fact]
        public void OwnedStreamsAreClosedWhenTheTransferEnds()
        {
            var source = new MemoryStream(new byte[10]);
            var destination = new MemoryStream();

            new AsyncFileTransferProvider(true).Transfer(source, destination, 10, null);

            // The transfer ends on another thread, so the test polls; a closed MemoryStream
            // reports CanRead and CanWrite as false.
            Assert.True(SpinWait.SpinUntil(() => !source.CanRead && !destination.CanWrite, 5000));
        }

        [Fact]
        public void DestinationClosedDuringAWriteRaisesTransferError()
        {
            var destination = new SlowWriteStream();
            var provider = new AsyncFileTransferProvider();
            var failed = new ManualResetEvent(false);
            Exception error = null;
            provider.TransferError += (s, e) => { error = e.Exception; failed.Set(); };

            provider.Transfer(new MemoryStream(new byte[10]), destination, 10, null);
            // Disposing right after Transfer starts lands inside the first write's 100 ms hold, so
            // that write's EndWrite throws.
            destination.Dispose();

            Assert.True(failed.WaitOne(5000));
            Assert.IsType<ObjectDisposedException>(error);
            // A null Escaped shows the provider handled the exception inside its callback and
            // passed it to TransferError.
            Assert.Null(destination.Escaped);
        }
    }
}
