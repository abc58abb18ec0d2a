/*
 * Carries a discount amount for one order item as an immutable plugin command. The base classes
 * hold the order number, order id and item id.
 */
using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class AddOrUpdateOrderItemDiscount : OrderItemBasedCommand, IPluginCommand
    {
        public int Amount { get; }

        public AddOrUpdateOrderItemDiscount(int orderNumber, OrderId orderId, OrderItemId orderItemId, int amount) : base(orderNumber, orderId, orderItemId)
        {
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }

            // OrderItemBasedCommand stores the item id without a null check, so a missing item id
            // is rejected here.
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }

            // Amount is stored as given, with no range check.
            Amount = amount;
        }
    }
}
