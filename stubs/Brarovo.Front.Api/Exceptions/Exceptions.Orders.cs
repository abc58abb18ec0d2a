// Stand-in for the cash-register host's API: the errors the host raises on orders, permissions and cafe sessions.
using System;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// The entity is being changed or printed by another terminal.
    /// </summary>
    public class EntityAlreadyInUseException : Exception
    {
        public EntityAlreadyInUseException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The entity was changed by someone else since it was read.
    /// </summary>
    public class EntityModifiedException : Exception
    {
        public EntityModifiedException(string message) : base(message)
        {
        }
    }

    public class PermissionDeniedException : Exception
    {
        public PermissionDeniedException(string message) : base(message)
        {
        }
    }

    public class CafeSessionException : Exception
    {
        public CafeSessionException(string message) : base(message)
        {
        }
    }
}
