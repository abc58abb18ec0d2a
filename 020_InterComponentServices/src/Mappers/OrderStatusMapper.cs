/*
 * Converts an order status into the status enum carried by outgoing DTOs. It holds no state, so
 * one instance can serve every caller.
 */
using System;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentServices.Mappers
{
    public class OrderStatusMapper : IOrderStatusMapper
    {
        public OrderStatusTypes MapToDto(OrderStatus orderStatus)
        {
            // Each status maps to the one of the same name. Any status not listed throws.
            switch (orderStatus)
            {
                case OrderStatus.New:
                    return OrderStatusTypes.New;
                case OrderStatus.Bill:
                    return OrderStatusTypes.Bill;
                case OrderStatus.Closed:
                    return OrderStatusTypes.Closed;
                case OrderStatus.Deleted:
                    return OrderStatusTypes.Deleted;
                default:
                    // The exception carries the parameter name and the unmapped value, so the log
                    // shows which status arrived.
                    throw new ArgumentOutOfRangeException(nameof(orderStatus), orderStatus, null);
            }
        }
    }
}
