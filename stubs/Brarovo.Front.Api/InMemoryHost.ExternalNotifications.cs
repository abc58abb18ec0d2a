// Stand-in for the cash-register host: named notifications that plugins send to each other through the host.
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        void InvokeExternalNotification(string notificationName, string data);

        IObservable<string> GetExternalNotificationSubscription(string notificationName);
    }

    public sealed partial class InMemoryHost
    {
        private readonly Subject<(string Name, string Data)> externalNotifications = new();

        public void InvokeExternalNotification(string notificationName, string data)
        {
            externalNotifications.OnNext((notificationName, data));
        }

        public IObservable<string> GetExternalNotificationSubscription(string notificationName)
        {
            return externalNotifications.Where(n => n.Name == notificationName).Select(n => n.Data);
        }
    }
}
