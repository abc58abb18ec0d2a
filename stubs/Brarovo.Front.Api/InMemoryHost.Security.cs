// Stand-in for the cash-register host itself: its users, logins and personal sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        private readonly Subject<EntityChangedEventArgs<IUser>> userChanged = new Subject<EntityChangedEventArgs<IUser>>();

        public IObservable<EntityChangedEventArgs<IUser>> UserChanged => userChanged;

        public ICredentials AuthenticateByPin(string pin)
        {
            var user = Data.Users.FirstOrDefault(u => !u.Deleted && !string.IsNullOrEmpty(pin) && u.Pin == pin)
                       ?? throw new InvalidOperationException("Wrong PIN.");
            return new Credentials(user);
        }

        public IUser GetUser(ICredentials credentials) => UserOf(credentials);

        public IUser GetUserById(Guid id) =>
            Data.Users.FirstOrDefault(u => u.Id == id) ?? throw new ExternalOperationFailedException($"No user {id}.");

        public IReadOnlyList<IUser> GetUsers(bool includeDeleted) =>
            Data.Users.Where(u => includeDeleted || !u.Deleted).ToList();

        public bool CheckPermissions(IUser user, string[] permissionCodes)
        {
            var stored = Data.Users.FirstOrDefault(u => u.Id == user?.Id);
            return stored != null && !stored.Deleted && permissionCodes.All(stored.Permissions.Contains);
        }

        public void OpenPersonalSession(ICredentials credentials)
        {
            var user = UserOf(credentials);
            lock (sync)
            {
                if (user.IsSessionOpen)
                    throw new ExternalOperationFailedException($"The personal session of {user.Name} is already open.");
                user.IsSessionOpen = true;
            }

            userChanged.OnNext(new EntityChangedEventArgs<IUser>(user, EntityEventType.Updated));
        }

        private User UserOf(ICredentials credentials) =>
            (credentials as Credentials)?.User ?? throw new ExternalOperationFailedException("Not logged in.");
    }
}
