// Stand-in for the cash-register host's API: users, logins, permissions, personal sessions.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// Logs the user with this PIN in; throws when no user has it.
        /// </summary>
        ICredentials AuthenticateByPin(string pin);

        IUser GetUser(ICredentials credentials);

        IUser GetUserById(Guid id);

        IReadOnlyList<IUser> GetUsers(bool includeDeleted);

        /// <summary>
        /// Whether the user holds every one of the permission codes.
        /// </summary>
        bool CheckPermissions(IUser user, string[] permissionCodes);

        void OpenPersonalSession(ICredentials credentials);
    }
}
