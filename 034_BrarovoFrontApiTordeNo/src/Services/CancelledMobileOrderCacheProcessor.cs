/*
 * Keeps a repository of cancelled mobile orders in step with order events. Process asks the order
 * service whether an order is a cancelled mobile order. If it is, Process maps the order and adds
 * or replaces its entry, keyed by the order id. ForceRemove deletes the entry by the same key.
 */
using System;
using CommandProcessorComponent;
using InterComponentServices;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <summary>
    /// Обработчик кэша отменённых мобильных заказов.
    /// </summary>
    public class CancelledMobileOrderCacheProcessor : IOrderCacheProcessor
    {
        private readonly IOrderCacheRepository cancelledMobileOrders;
        private readonly OrderMapService orderMapService;
        private readonly OrderServiceReadonlyMethods orderService;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CancelledMobileOrderCacheProcessor"/>
        /// </summary>
        /// <param name="cancelledMobileOrders">Репозиторий для хранения и обработки кэша отменённых мобильных заказов.</param>
        /// <param name="orderMapService">Сервис для сериализации заказов.</param>
        /// <param name="orderService">Сервис для проверки типа заказа.</param>
        public CancelledMobileOrderCacheProcessor(IOrderCacheRepository cancelledMobileOrders,
                                                  OrderMapService orderMapService,
                                                  OrderServiceReadonlyMethods orderService)
        {
            this.cancelledMobileOrders = cancelledMobileOrders ?? throw new ArgumentNullException(nameof(cancelledMobileOrders));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
            this.orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
        }

        /// <inheritdoc />
        public void Process(IOrder order, bool isSavedOrder)
        {
            // Orders that do not qualify are left untouched, including ones already stored, so an
            // entry leaves only through ForceRemove or through the repository itself. The
            // isSavedOrder flag plays no part here.
            if (orderService.IsCancelledMobileOrder(order))
            {
                // A repeat event for the same order replaces the stored copy rather than adding a
                // second one.
                cancelledMobileOrders.AddOrUpdate(new OrderId(order.Id), orderMapService.Create(order));
            }
        }

        /// <inheritdoc />
        public void ForceRemove(IOrder order)
        {
            cancelledMobileOrders.RemoveOrder(new OrderId(order.Id));
        }
    }
}
