// Stand-in for the cash-register host's API: the context the host hands to a plugin.
using System;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// What the host hands to the plugin: its operations, notifications and log. The host sets it
    /// before it creates the plugin.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static INotificationService Notifications { get; private set; }

        public static ILog Log { get; private set; }

        /// <summary>
        /// Called by the host (here: examples/FrontHost or a test) before the plugin is created.
        /// </summary>
        public static void Initialize(IOperationService operations, INotificationService notifications, ILog log)
        {
            Operations = operations ?? throw new ArgumentNullException(nameof(operations));
            Notifications = notifications ?? throw new ArgumentNullException(nameof(notifications));
            Log = log ?? throw new ArgumentNullException(nameof(log));
        }
    }
}
