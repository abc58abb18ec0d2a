/*
 * Holds orders in a thread-safe dictionary keyed by order id and drops those whose open time is
 * older than a configured age. Expiry is lazy: it runs in the constructor and before each read of
 * the orders or their count, not on a timer. Stale entries can therefore stay in memory until the
 * next read. Each count change caused by an add, a remove or an expiry sweep is pushed to
 * OnOrderCountChanged. Replacing an existing order changes no count and pushes nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System.Reactive.Subjects;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <inheritdoc />
    public sealed class ExpiringOrderCacheRepository : IOrderCacheRepository, IDisposable
    {
        private readonly ConcurrentDictionary<Guid, OrderDto> orders;
        private readonly TimeSpan maxAge;
        private readonly ILogger logger;
        /// <summary>
        /// A plain Subject keeps no value, so subscribers see only counts published after they
        /// subscribe. The count pushed by the constructor reaches nobody.
        /// </summary>
        private readonly Subject<int> countSubject = new();

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ExpiringOrderCacheRepository"/>
        /// </summary>
        /// <param name="initialOrders">Начальное состояние.</param>
        /// <param name="maxAge">Максимальное время жизни заказа в кэше.</param>
        /// <param name="logger">Логгер.</param>
        public ExpiringOrderCacheRepository(IReadOnlyList<OrderDto> initialOrders, TimeSpan maxAge, ILogger logger)
        {
            // A null initial list gives an empty cache. A duplicate order id in the list makes the
            // dictionary constructor throw.
            orders = new ConcurrentDictionary<Guid, OrderDto>(initialOrders?.Select(order => new KeyValuePair<Guid, OrderDto>(order.Id, order))
                                                              ?? Enumerable.Empty<KeyValuePair<Guid, OrderDto>>());
            this.maxAge = maxAge;
            this.logger = logger;
            RemoveExpiredOrders();
            countSubject.OnNext(orders.Count);
        }

        /// <inheritdoc />
        public IObservable<int> OnOrderCountChanged => countSubject;

        /// <inheritdoc />
        public void AddOrUpdate(OrderId orderId, OrderDto order)
        {
            if (orders.TryGetValue(orderId.Value, out var oldOrder))
            {
                // TryUpdate succeeds only if the stored value is still the one just read, so a
                // concurrent change makes this update do nothing without any error.
                var updateSuccess = orders.TryUpdate(orderId.Value, order, oldOrder);

                if (updateSuccess)
                {
                    logger.Trace("Order {@OrderNumber} ext number: {@OrderExternalNumber} was updated on expiring collection.",
                                 order.OrderNumber,
                                 order.ExternalNumber);
                }
            }
            else if (orders.TryAdd(orderId.Value, order))
            {
                countSubject.OnNext(orders.Count);
                logger.Debug("Order {@OrderNumber} ext number: {@OrderExternalNumber} was added to expiring collection.",
                             order.OrderNumber,
                             order.ExternalNumber);
            }
        }

        /// <inheritdoc />
        public void RemoveOrder(OrderId orderId)
        {
            if (orders.TryRemove(orderId.Value, out var order))
            {
                logger.Trace("Order {@OrderNumber} ext number: {@OrderExternalNumber} was force removed from expiring collection.",
                             order.OrderNumber,
                             order.ExternalNumber);
                countSubject.OnNext(orders.Count);
            }
        }

        /// <inheritdoc />
        public List<OrderDto> GetAllOrders()
        {
            RemoveExpiredOrders();
            return orders.Values.ToList();
        }

        /// <inheritdoc />
        public int GetOrderCount()
        {
            RemoveExpiredOrders();
            return orders.Count;
        }

        private void RemoveExpiredOrders()
        {
            // Local time is compared with OpenTime. With a maxAge of 2 hours at 14:00, the
            // threshold is 12:00, so an order opened at 11:59 is removed and one opened at 12:30
            // stays.
            var threshold = DateTime.Now - maxAge;
            var anyForceRemoved = false;
            // Enumerating a ConcurrentDictionary while removing from it is allowed and does not
            // throw.
            foreach (var (orderId, order) in orders)
            {
                if (order.OpenTime < threshold)
                {
                    if (orders.TryRemove(orderId, out var forceRemovedOrder))
                    {
                        logger.Debug("Order {@OrderNumber}, ext {@OrderExternalNumber}, was removed from cancelled mobile collection. Order open time {@OpenTime}",
                                     order.OrderNumber,
                                     order.ExternalNumber,
                                     order.OpenTime);
                        anyForceRemoved = true;
                    }
                }
            }

            // The count is published once per sweep, not once per removed order.
            if (anyForceRemoved)
            {
                countSubject.OnNext(orders.Count);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            countSubject?.Dispose();
        }
    }
}
