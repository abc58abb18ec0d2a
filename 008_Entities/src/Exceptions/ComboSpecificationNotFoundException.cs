/*
 * Two constructors build the message, one from a combo code and one from a source action Guid. A
 * null code prints as empty. The Guid is formatted with D, which gives 32 hex digits with hyphens.
 */
using System;

namespace Entities.Exceptions
{
    public class ComboSpecificationNotFoundException : Exception
    {
        public ComboSpecificationNotFoundException(string comboCode)
            : base($"Could not found combo specification by code: {comboCode ?? string.Empty}")
        {
        }

        public ComboSpecificationNotFoundException(Guid orderComboSourceActionId)
            : base($"Could not found combo specification by id: {orderComboSourceActionId:D}")
        {
        }
    }
}
