/*
 * A process-wide static event through which any code can ask for an application restart.
 * RequestRestart raises RestartRequired with a null sender and does nothing when no handler is
 * subscribed.
 */
using System;

namespace Entities.Events
{
    public static class ApplicationEventPublisher
    {
        public static event EventHandler<ApplicationRestartRequiredEvent> RestartRequired;
        public static void RequestRestart(ApplicationRestartRequiredEvent e)
        {
            RestartRequired?.Invoke(null, e);   
        }
    }
}
