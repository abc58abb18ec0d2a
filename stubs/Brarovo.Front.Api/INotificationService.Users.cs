// Stand-in for the cash-register host's API: notifications about users.
using System;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api
{
    public partial interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
    }
}
