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
            // The names on the two sides do not line up one to one: Closed maps to Bill and
            // Deleted maps to Closed. Any status not listed throws.
            switch (orderStatus)
            {
                case OrderStatus.New:
                    return OrderStatusTypes.None;
                case OrderStatus.Bill:
                    return OrderStatusTypes.Preliminary;
                case OrderStatus.Closed:
                    return OrderStatusTypes.Bill;
                case OrderStatus.Deleted:
                    return OrderStatusTypes.Closed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(orderStatus), orderStatus, null);
            }
        }
    }
}
