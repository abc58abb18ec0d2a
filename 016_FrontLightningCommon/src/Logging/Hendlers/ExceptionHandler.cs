/*
 * Observer that logs the message and stack trace of each exception it receives, through either
 * OnNext or OnError, to the shared logger; completion does nothing.
 */
using System;
using FrontLightning.Common.Logging;

namespace FrontLightning.Common.Logging.Hendlers
{
    public class ExceptionHandler : IObserver<Exception>
    {
        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
            CalvaraLog.Logger?.Error($"{error.Message} {error.StackTrace}");
        }

        public void OnNext(Exception ex)
        {
            CalvaraLog.Logger?.Error($"{ex.Message} {ex.StackTrace}");
        }
    }
}
