using System;
using System.Diagnostics;
using NLog;

namespace Brarovo.Front.Api.TordeNo.Common.Services
{
    /// <summary>
    /// Запускает внешнюю программу и, если задано, перезапускает её после выхода, пока сервис не
    /// освобождён. Освобождение не завершает программу.
    /// </summary>
    public sealed class ApplicationMonitorService : IDisposable
    {
        private readonly ILogger logger;
        private readonly ProcessStartInfo startInfo;
        private readonly bool restartOnExit;
        private Process process;
        private bool disposed;

        public ApplicationMonitorService(ILogger logger, string fileName, string arguments, bool restartOnExit,
            ProcessWindowStyle windowStyle, string workingDirectory)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.restartOnExit = restartOnExit;
            startInfo = new ProcessStartInfo(fileName, arguments ?? string.Empty)
            {
                WindowStyle = windowStyle,
                UseShellExecute = false,
                WorkingDirectory = workingDirectory ?? string.Empty
            };
        }

        /// <summary>
        /// null — программу не удалось запустить (причина в журнале).
        /// </summary>
        public Process StartApplication()
        {
            try
            {
                process = Process.Start(startInfo);
                if (process != null && restartOnExit)
                {
                    // Without this the Exited event is never raised, so no restart would happen.
                    process.EnableRaisingEvents = true;
                    process.Exited += (_, _) =>
                    {
                        // Each restart attaches a new handler to the new process, so the chain of
                        // restarts goes on until Dispose sets this flag.
                        if (!disposed)
                        {
                            logger.Warn("{0} exited, restarting", startInfo.FileName);
                            StartApplication();
                        }
                    };
                }

                return process;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Could not start {0}", startInfo.FileName);
                // A failed restart from the Exited handler also ends here. It is logged, and the
                // restarts stop because no running process carries a handler any more.
                return null;
            }
        }

        public void Dispose()
        {
            disposed = true;
            process?.Dispose();
        }
    }
}
