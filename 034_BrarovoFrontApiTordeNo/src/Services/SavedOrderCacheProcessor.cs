/*
 * Keeps a repository of saved orders in step with order events. Process takes the saved flag
 * computed by the caller. It adds or refreshes an order only when the order is saved, open (status
 * New or Bill) and from an allowed origin. A saved order that fails either other test is removed,
 * and an order not marked saved is left alone. ForceRemove deletes by order id unconditionally.
 */
using System;
using CommandProcessorComponent;
using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <summary>
    /// Обработчик кэша сохранённых заказов.
    /// </summary>
    public class SavedOrderCacheProcessor : IOrderCacheProcessor
    {
        private readonly ILogger log;
        private readonly IOrderCacheRepository savedOrders;
        private readonly OrderMapService orderMapService;
        private readonly OrderServiceReadonlyMethods orderService;

        /// <summary>
        /// Инициализирует экземпляр нового класса <see cref="SavedOrderCacheProcessor" />.
        /// </summary>
        /// <param name="log">Логер.</param>
        /// <param name="savedOrders">Репозиторий для хранения и обработки кэша сохранённых заказов.</param>
        /// <param name="orderMapService">Сервис для сериализации заказов.</param>
        /// <param name="orderService">Сервис для проверки типа заказа.</param>
        public SavedOrderCacheProcessor(ILogger log, IOrderCacheRepository savedOrders, OrderMapService orderMapService, OrderServiceReadonlyMethods orderService)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.savedOrders = savedOrders ?? throw new ArgumentNullException(nameof(savedOrders));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
            this.orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
        }

        /// <inheritdoc />
        public void Process(IOrder order, bool isSavedOrder)
        {
            var isOrderOpen = IsOrderOpen(order);
            var isOrderFromAllowedOrigin = orderService.IsFromAllowedOrigin(order);
            // The isCurrentSales label in this message carries the allowed-origin result.
            log.Debug("{0} isOrderOpen: {1} isSavedOrder: {2} isCurrentSales: {3}",
                      nameof(SavedOrderCacheProcessor),
                      isOrderOpen.ToString(),
                      isSavedOrder.ToString(),
                      isOrderFromAllowedOrigin.ToString());
            // For example, a saved order that moves from Bill to any status other than New or Bill
            // is removed by the next branch. An unsaved order already in the cache stays until
            // ForceRemove.
            if (isSavedOrder && isOrderOpen && isOrderFromAllowedOrigin)
            {
                savedOrders.AddOrUpdate(new OrderId(order.Id), orderMapService.Create(order));
            }
            else if (isSavedOrder)
            {
                savedOrders.RemoveOrder(new OrderId(order.Id));
            }
            else
            {
                log.Debug("{0}.{1} order process was skipped.", nameof(SavedOrderCacheProcessor), nameof(Process));
            }
        }

        /// <summary>
        /// Only New and Bill count as open; any other status is treated as closed.
        /// </summary>
        private static bool IsOrderOpen(IOrder order)
        {
            var orderStatus = order.Status;
            return orderStatus == OrderStatus.Bill || orderStatus == OrderStatus.New;
        }

        /// <inheritdoc />
        public void ForceRemove(IOrder order)
        {
            // Removing an id that is not stored changes nothing in the repositories shown, which
            // act only when TryRemove succeeds.
            savedOrders.RemoveOrder(new OrderId(order.Id));
        }
    }
}
