// Stand-in for the cash-register host's API: users and the credentials the host issues on login.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;

namespace Brarovo.Front.Api.Data.Security
{
    public partial interface IUser : IEntity
    {
        string Name { get; }

        /// <summary>
        /// The user's personal code.
        /// </summary>
        string Code { get; }

        /// <summary>
        /// Whether the user's personal (work) session is open.
        /// </summary>
        bool IsSessionOpen { get; }

        IReadOnlyDictionary<string, string> PublicExternalData { get; }
    }

    /// <summary>
    /// Proof of a login, handed to the host with each change made on the user's behalf.
    /// </summary>
    public partial interface ICredentials
    {
    }
}
