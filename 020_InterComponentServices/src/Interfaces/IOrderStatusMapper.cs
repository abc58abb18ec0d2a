/*
 * Declares translation of an order status value into the shared order status enum.
 */
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentServices.Interfaces
{
    public interface IOrderStatusMapper
    {
        OrderStatusTypes MapToDto(OrderStatus orderStatus);
    }
}
