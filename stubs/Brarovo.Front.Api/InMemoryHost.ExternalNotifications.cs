// Stand-in for the cash-register host: a plugin sends a named notification to the other plugins through the host.
namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        void InvokeExternalNotification(string notificationName, string data);
    }

    public sealed partial class InMemoryHost
    {
        /// <summary>
        /// Reaches every GetExternalNotificationSubscription of that name, this plugin's own included.
        /// </summary>
        public void InvokeExternalNotification(string notificationName, string data) => RaiseExternalNotification(notificationName, data);
    }
}
