using System;
using System.IO.MemoryMappedFiles;
using System.Threading;
using Brarovo.Front.Api.TordeNo.Common;
using InterProcessCommunication;
using NLog;

namespace Integration.Communication
{
    /// <summary>
    /// Plugin side of a mailbox: creates the named semaphores and the memory-mapped file that
    /// MailBoxFactory opens in the other process. The slot starts empty.
    /// </summary>
    public static class PluginMailBoxFactory
    {
        /// <summary>
        /// Size is the number of bytes mapped: the 4-byte header plus twice the longest message.
        /// With openExisting the objects are opened when the other process created them first,
        /// and created otherwise; without it the objects are always created anew.
        /// </summary>
        public static MailBox CreateInstance(ILogger logger, string name, int size, bool isAgentModeEnabled, bool openExisting)
        {
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));
            if (size <= 0)
                throw new ArgumentOutOfRangeException(nameof(size));
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException("This method is only supported on Windows.");
            Semaphore emptySemaphore = null;
            Semaphore fullSemaphore = null;
            MemoryMappedFile file = null;
            MemoryMappedViewAccessor view = null;
            try
            {
                emptySemaphore = new Semaphore(1, 1, NamedObjectsConstants.CreateName(name, isAgentModeEnabled, NamedObjects.EmptySemaphore));
                fullSemaphore = new Semaphore(0, 1, NamedObjectsConstants.CreateName(name, isAgentModeEnabled, NamedObjects.FullSemaphore));
                var memoryMappedFileName = NamedObjectsConstants.CreateName(name, isAgentModeEnabled, NamedObjects.MemoryMappedFile);
                file = openExisting
                    ? MemoryMappedFile.CreateOrOpen(memoryMappedFileName, size, MemoryMappedFileAccess.ReadWrite)
                    : MemoryMappedFile.CreateNew(memoryMappedFileName, size, MemoryMappedFileAccess.ReadWrite);
                view = file.CreateViewAccessor(0, size, MemoryMappedFileAccess.ReadWrite);
                logger.Info("Mailbox {@MailBoxName} created, size {@Size}", name, size);
                return new MailBox(emptySemaphore, fullSemaphore, file, view);
            }
            catch
            {
                view?.Dispose();
                file?.Dispose();
                emptySemaphore?.Dispose();
                fullSemaphore?.Dispose();
                throw;
            }
        }
    }
}
