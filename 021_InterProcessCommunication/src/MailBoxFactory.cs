/*
 * Opens a MailBox onto two named semaphores and a named memory-mapped file that must already
 * exist, with names built by NamedObjectsConstants.CreateName from the mailbox name, the
 * agent-mode flag and the object kind. Each object is polled on its own, retrying every
 * retryInterval until defaultTimeout passes, so one call can wait about three timeouts in all. If
 * a later step fails, whatever was opened is disposed; on success all four handles pass to the
 * MailBox.
 */
using System;
using System.Threading;
using System.IO.MemoryMappedFiles;
using NLog;
using System.IO;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterProcessCommunication
{
    public class MailBoxFactory
    { 
        /// <summary>
        /// Comparing a null TimeSpan? with Zero is false, so nulls pass the check and take the
        /// defaults below.
        /// </summary>
        public MailBoxFactory(TimeSpan? defaultTimeout, TimeSpan? retryInterval)
        {
            if (defaultTimeout < TimeSpan.Zero || retryInterval < TimeSpan.Zero)
                throw new ArgumentException("Time intervals cannot be negative");
            // InfiniteTimeSpan given to CancellationTokenSource never cancels, so the open loops
            // then poll until the object appears.
            this.defaultTimeout = defaultTimeout ?? Timeout.InfiniteTimeSpan;
            this.retryInterval = retryInterval ?? TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// size is the view length in bytes, starting at offset 0, and bounds the message MailBox
        /// can read back.
        /// </summary>
        public MailBox CreateInstance(string name, int size, bool isAgentModeEnabled)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));
            if (size < 0)
                throw new ArgumentOutOfRangeException(nameof(size));
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException("This method is only supported on Windows.");
            // Declared outside the try so the catch can dispose whichever handles were opened
            // before a failure.
            Semaphore emptySemaphore = null;
            Semaphore fullSemaphore = null;
            MemoryMappedFile file = null;
            MemoryMappedViewAccessor view = null;
            try
            {
                var emptySemaphoreName = NamedObjectsConstants.CreateName(name, isAgentModeEnabled, NamedObjects.EmptySemaphore);
                emptySemaphore = WaitForOpenSemaphore(emptySemaphoreName);

                var fullSemaphoreName = NamedObjectsConstants.CreateName(name, isAgentModeEnabled, NamedObjects.FullSemaphore);
                fullSemaphore = WaitForOpenSemaphore(fullSemaphoreName);

                var memoryMappedFileName = NamedObjectsConstants.CreateName(name, isAgentModeEnabled, NamedObjects.MemoryMappedFile);
                file = WaitForOpenMemoryMappedFile(memoryMappedFileName);
                view = file.CreateViewAccessor(0, size, MemoryMappedFileAccess.ReadWrite);
                return new MailBox(emptySemaphore, fullSemaphore, file, view);
            }
            catch
            {
                // Null-conditional calls skip the handles not reached yet.
                emptySemaphore?.Dispose();
                fullSemaphore?.Dispose();
                file?.Dispose();
                view?.Dispose();
                throw;
        }
        }
        private Semaphore WaitForOpenSemaphore(string semaphoreName)
        {
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException("This method is only supported on Windows.");
            // The token only marks the deadline; it is checked after each failed attempt, so at
            // least one attempt is always made.
            using var cts = new CancellationTokenSource(defaultTimeout);
            Logger.Debug("Try to open semaphore mapped file {@SemaphoreName}...", semaphoreName);
            while (true)
            {
                if (Semaphore.TryOpenExisting(semaphoreName, out Semaphore semaphore))
                {
                    Logger.Debug("Semaphore {@SemaphoreName} open succes", semaphoreName);
                    return semaphore;
                }
                else
                {
                    Logger.Info("Could not open semaphore {@SemaphoreName}", semaphoreName);
                    // For example, with a 3 s timeout and a 1 s interval, attempts run at about 0,
                    // 1, 2 and 3 s before the TimeoutException.
                    if (cts.Token.IsCancellationRequested)
                        break;
                    Logger.Debug("After timeout: {@RetryInterval}, try again",retryInterval);
                    // Sleep blocks the calling thread, so the deadline can be overshot by up to
                    // one interval.
                    Thread.Sleep(retryInterval);
                }
            }
            throw new TimeoutException("Timeout occurred while waiting for the semaphore to be available.");
        }

        private MemoryMappedFile WaitForOpenMemoryMappedFile(string memoryMappedFileName)
        {
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException("This method is only supported on Windows.");
            using var cts = new CancellationTokenSource(defaultTimeout);
            Logger.Debug("Try to open memory mapped file {@MemoryMappedFileName}...", memoryMappedFileName);
            while (true)
            {
                try
                {
                    // Only FileNotFoundException, which OpenExisting raises while no mapping of
                    // that name exists, is retried; any other exception leaves the loop at once
                    // and reaches CreateInstance's cleanup.
                    var memoryMappedFile = MemoryMappedFile.OpenExisting(memoryMappedFileName, MemoryMappedFileRights.ReadWrite);
                    Logger.Debug("Memory mapped file {@MemoryMappedFileName} was oppen successfully.", memoryMappedFileName);
                    return memoryMappedFile;
                }
                catch (FileNotFoundException fileNotFoundException)
                {
                    Logger.Info(fileNotFoundException, "Could not open memory mapped file by name: {@MemoryMappedFileName}", memoryMappedFileName);
                    if (!cts.Token.IsCancellationRequested)
                    {
                        Logger.Debug("After timeout: {@RetryInterval}, try again", retryInterval);
                        Thread.Sleep(retryInterval);
                    }
                    else
                        throw new TimeoutException("Timeout occurred while waiting for the memory-mapped file to be available.");
                }
            }
        }
        /// <summary>
        /// Applies separately to each of the three named objects.
        /// </summary>
        private readonly TimeSpan defaultTimeout;
        private readonly TimeSpan retryInterval;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    }
}
