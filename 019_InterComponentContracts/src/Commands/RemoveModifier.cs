/*
 * A plugin command that takes a modifier off one order item, built on OrderItemBasedCommand with
 * the order number, order id and item id. The constructor checks its own arguments after the base
 * constructor has already run.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class RemoveModifier : OrderItemBasedCommand, Interfaces.IPluginCommand
    {
        public RemoveModifier(int orderNumber, OrderId orderId, OrderItemId orderItemId, string modifierNumber, int amount)
            : base(orderNumber, orderId, orderItemId)
        {
            // These checks fire only if the base constructor has not already thrown on the same
            // null.
            if (orderId == null)
                throw new ArgumentNullException(nameof(orderId));
            if (orderItemId == null)
                throw new ArgumentNullException(nameof(orderItemId));
            // Zero is allowed; only negative amounts, such as -1, throw.
            if (amount < 0)
                throw new ArgumentOutOfRangeException(nameof(amount));
            // Null, empty or whitespace-only numbers throw ArgumentException with the shared
            // CriticalMessages text.
            if(string.IsNullOrWhiteSpace(modifierNumber))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(modifierNumber));
            ModifierNumber = modifierNumber;
            Amount = amount;
        }

        public string ModifierNumber { get; }
        public int Amount { get; }
        
    }
}
