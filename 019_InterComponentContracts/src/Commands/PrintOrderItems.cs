/*
 * A plugin command naming an order, the item ids to print from it, and a manager flag, on top of
 * the inherited order number and OrderId.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class PrintOrderItems : OrderBasedArguments, Interfaces.IPluginCommand
    {
        public List<OrderItemId> OrderItems { get; }
        public bool AsManager { get; }

        public PrintOrderItems(int orderNumber, OrderId orderId, List<OrderItemId> orderItems, bool asManager) 
            : base(orderNumber, orderId)
        {
            // Only a null list throws; an empty list is accepted.
            OrderItems = orderItems ?? throw new ArgumentNullException(nameof(orderItems));
            AsManager = asManager;
        }
    }
}
