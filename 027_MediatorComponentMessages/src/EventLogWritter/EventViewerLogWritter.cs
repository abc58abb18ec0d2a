using System;
using System.Diagnostics;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace EventLogWritter
{
    /// <summary>
    /// Writes to the Windows event log under the journal and source named in the EventLogging
    /// settings. A failure to write (no such source, no rights, not Windows) is only logged, so the
    /// caller's work goes on.
    /// </summary>
    public class EventViewerLogWritter : IEventViewerLogWritter
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly EventLogging options;

        public EventViewerLogWritter(EventLogging options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public void WriteError(string message)
        {
            try
            {
                if (!OperatingSystem.IsWindows())
                    throw new PlatformNotSupportedException("The event log is only supported on Windows.");
                if (!EventLog.SourceExists(options.SourceName))
                    EventLog.CreateEventSource(options.SourceName, options.JournalName);
                EventLog.WriteEntry(options.SourceName, message, EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Could not write to the event log {0}: {1}", options.JournalName, message);
            }
        }
    }
}
