/*
 * The message shows the item id's Value formatted with N, which gives 32 hex digits without
 * hyphens.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace Entities.Exceptions
{
    public class OrderItemNotFoundException : Exception
    {
        public OrderItemNotFoundException(OrderItemId orderItemId)
            : base($"Could not found order item by id: {orderItemId.Value:N}")
        {
        }
    }
}
