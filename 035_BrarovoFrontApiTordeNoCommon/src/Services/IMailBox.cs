using System.Threading;

namespace Brarovo.Front.Api.TordeNo.Common.Services
{
    using System;
    /// <summary>
    /// This is a single-slot mailbox shared between processes. The NamedObjects members name its
    /// parts: an empty semaphore, a full semaphore and a memory-mapped file. Each side blocks until
    /// the other side hands the slot back, and a cancellation token ends that wait. Disposing the
    /// mailbox releases the shared objects it holds.
    /// </summary>
    public interface IMailBox : IDisposable
    {
        /// <summary>
        /// Ожидает содержимое сообщения до завершения работы с последним отправленным сообщением.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        string WaitContent(CancellationToken cancellationToken);

        /// <summary>
        /// Отправляет содержимое сообщения и ожидает завершения чтения.
        /// </summary>
        /// <param name="value">Отправляемое содержиоме сообщения.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        void SendContent(string value, CancellationToken cancellationToken);
    }
}
