/*
 * Exception with a read-only IsNeedToShowInUi flag. The flag is set once in the constructor and is
 * false unless it is passed in.
 */
using System;

namespace Entities.Exceptions
{
    public class BusinessValidationException : Exception
    {
        public readonly bool IsNeedToShowInUi;

        public BusinessValidationException(string message, bool needShowInUi = false) : base(message)
        {
            IsNeedToShowInUi = needShowInUi;
        }
    }
}
