/*
 * Passes one string at a time between processes through a shared memory-mapped view guarded by two
 * named semaphores. A writer waits on the empty semaphore, stores the message and releases the
 * full one. A reader waits on the full semaphore, copies the message out and releases the empty
 * one, so the slot alternates between writer and reader.
 */
using System;
using System.IO;
using System.Threading;
using System.IO.MemoryMappedFiles;
using Brarovo.Front.Api.TordeNo.Common.Services;

namespace InterProcessCommunication
{
    public class MailBox : IMailBox
    {

        /// <summary>
        /// MailBoxFactory passes in handles it opened; ownership moves here, and Dispose frees
        /// them.
        /// </summary>
        internal MailBox(Semaphore emptySemaphore, Semaphore fullSemaphore, MemoryMappedFile file, MemoryMappedViewAccessor view)
        {
            this.file = file ?? throw new ArgumentNullException(nameof(file));
            this.view = view ?? throw new ArgumentNullException(nameof(view));
            this.emptySemaphore = emptySemaphore ?? throw new ArgumentNullException(nameof(emptySemaphore));
            this.fullSemaphore = fullSemaphore ?? throw new ArgumentNullException(nameof(fullSemaphore));
        }

        public string Content
        {
            get
            {
                fullSemaphore.WaitOne();
                return ReadAfterWait();
            }
            set
            {
                emptySemaphore.WaitOne();
                WriteAfterWait(value);
            }
        }

        /// <summary>
        /// A cancelled wait answers null: no message.
        /// </summary>
        public string WaitContent(CancellationToken cancellationToken)
        {
            // WaitAny returns the index of the signalled handle, so 0 means a full count was
            // taken; 1 means the token fired and no count was consumed, so nothing needs
            // releasing.
            if (WaitHandle.WaitAny(new[] { fullSemaphore, cancellationToken.WaitHandle }) != 0)
                return null;
            return ReadAfterWait();
        }

        public void SendContent(string value, CancellationToken cancellationToken)
        {
            // Unlike WaitContent, a cancelled send throws instead of returning.
            WaitOrCancel(emptySemaphore, cancellationToken);
            WriteAfterWait(value);
        }

        /// <summary>
        /// Waits for the semaphore; a cancelled token ends the wait with OperationCanceledException.
        /// </summary>
        private static void WaitOrCancel(Semaphore semaphore, CancellationToken cancellationToken)
        {
            if (WaitHandle.WaitAny(new[] { semaphore, cancellationToken.WaitHandle }) != 0)
                throw new OperationCanceledException(cancellationToken);
        }

        /// <summary>
        /// The slot layout is an Int32 char count at offset 0, then that many UTF-16 chars from
        /// offset 4; callers must already hold a full count.
        /// </summary>
        private string ReadAfterWait()
        {
                char[] array;
                try
                {
                    int length = view.ReadInt32(0);
                    // For example, a 1028-byte view fits at most (1028 - 4) / 2 = 512 chars; a
                    // negative or larger count is rejected.
                    if (length < 0 || length > (view.Capacity - 4) / sizeof(char))
                        throw new InvalidDataException("Message length exceeds mailbox capacity.");
                    array = new char[length];
                    view.ReadArray(4, array, 0, length);
                }
                catch
                {
                    // Handing the count back to the full semaphore leaves the message available,
                    // as before the wait.
                    fullSemaphore.Release();
                    throw;
                }

                try
                {
                    // Frees the slot for the next writer; an error here is swallowed so the copied
                    // message is still returned.
                    emptySemaphore.Release();
                }
                catch (Exception)
                {
                }
                return new string(array);
        }

        private void WriteAfterWait(string value)
        {
                try
                {
                    // A null value throws here, inside the try, so the empty count is handed back.
                    var charArray = value.ToCharArray();
                    view.Write(0, charArray.Length);
                    view.WriteArray(4, charArray, 0, charArray.Length);
                }
                catch
                {
                    emptySemaphore.Release();

                    throw;
                }
                try
                {
                    fullSemaphore.Release();
                }
                catch (Exception)
                {
                }
        }


        public void Dispose()
        {
            // The view is closed before the mapping it was created from.
            view.Dispose();
            file.Dispose();
            emptySemaphore.Dispose();
            fullSemaphore.Dispose();
        }

        private readonly Semaphore emptySemaphore;
        private readonly MemoryMappedFile file;
        private readonly Semaphore fullSemaphore;
        private readonly MemoryMappedViewAccessor view;
    }
}
