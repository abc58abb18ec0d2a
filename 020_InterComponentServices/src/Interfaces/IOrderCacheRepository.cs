/*
 * Declares a cache of order DTOs keyed by order id, with add-or-update, removal, listing and
 * counting, plus an observable of order count changes.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Dto.Order;

namespace InterComponentServices.Interfaces
{
    public interface IOrderCacheRepository
    {
        IObservable<int> OnOrderCountChanged { get; }
        void AddOrUpdate(OrderId orderId, OrderDto order);
        void RemoveOrder(OrderId orderId);
        List<OrderDto> GetAllOrders();
        int GetOrderCount();
    }
}
