/*
 * Keeps orders in a thread-safe dictionary keyed by order id, with no expiry. It publishes the
 * count through a BehaviorSubject after each add or remove that changes it. Because it is a
 * BehaviorSubject, a new subscriber first receives the current count, starting from the size of
 * the initial data.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <inheritdoc />
    public class OrderCacheRepositoryImpl : IOrderCacheRepository
    {
        private readonly ConcurrentDictionary<Guid, OrderDto> orders;
        private readonly BehaviorSubject<int> orderCountChangedSubject;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="OrderCacheRepositoryImpl"/>
        /// </summary>
        /// <param name="initialData">Начальное состояние.</param>
        /// <exception cref="ArgumentNullException" />
        public OrderCacheRepositoryImpl(IReadOnlyList<OrderDto> initialData)
        {
            if (initialData == null)
            {
                throw new ArgumentNullException(nameof(initialData));
            }

            // ToDictionary throws on duplicate ids in the initial data, so each order id may
            // appear only once.
            orders = new ConcurrentDictionary<Guid, OrderDto>(initialData.ToDictionary(ax => ax.Id, ax => ax));
            orderCountChangedSubject = new BehaviorSubject<int>(orders.Count);
        }

        /// <inheritdoc />
        public void AddOrUpdate(OrderId orderId, OrderDto order)
        {
            if (orders.TryGetValue(orderId.Value, out var oldOrder))
            {
                // Replacing an existing order leaves the count unchanged and publishes nothing. If
                // another thread changed the entry in the meantime, this update is dropped.
                orders.TryUpdate(orderId.Value, order, oldOrder);
            }
            else if (orders.TryAdd(orderId.Value, order))
            {
                NotifyOrderCountChanged();
            }
        }

        /// <inheritdoc />
        public void RemoveOrder(OrderId orderId)
        {
            if (orders.TryRemove(orderId.Value, out _))
            {
                NotifyOrderCountChanged();
            }
        }

        /// <inheritdoc />
        public List<OrderDto> GetAllOrders()
        {
            return orders.Values.ToList();
        }

        /// <inheritdoc />
        public int GetOrderCount()
        {
            return orders.Count;
        }

        /// <inheritdoc />
        public IObservable<int> OnOrderCountChanged => orderCountChangedSubject.ObserveOn(System.Reactive.Concurrency.Scheduler.Default).AsObservable();

        private void NotifyOrderCountChanged()
        {
            orderCountChangedSubject.OnNext(GetOrderCount());
        }
    }
}
