/*
 * The message shows the combo id's Value formatted with D, the hyphenated Guid form, unlike the N
 * used for order items.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace Entities.Exceptions
{
    public class OrderComboNotFoundException : Exception
    {
        public OrderComboNotFoundException(OrderComboId orderComboId) 
            : base($"Could not found order combo by id : {orderComboId.Value:D}")
        {
        }
    }
}
