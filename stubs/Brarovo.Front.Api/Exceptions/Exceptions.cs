// Stand-in for the cash-register host's API: the exceptions the host's operations throw.
using System;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// An operation of the host (or of a plugin it calls) failed.
    /// </summary>
    public class ExternalOperationFailedException : Exception
    {
        public ExternalOperationFailedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A payment operation failed; Details tell why.
    /// </summary>
    public class PaymentActionFailedException : Exception
    {
        public PaymentActionFailedException(string details) : base(details)
        {
            Details = details;
        }

        public string Details { get; }
    }
}
