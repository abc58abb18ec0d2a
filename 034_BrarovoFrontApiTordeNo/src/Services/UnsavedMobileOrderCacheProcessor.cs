/*
 * Keeps a repository of open mobile orders that have not been saved yet. Process first filters to
 * mobile orders: those whose origin name equals the configured mobile origin and whose order type
 * name equals the configured auto order type. For those it adds or refreshes open unsaved orders.
 * It removes orders that are open and saved, or closed and unsaved, and leaves a closed saved
 * order as it is. Both names must be non-blank at construction, so the filter cannot match on a
 * blank value.
 */
using System;
using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <summary>
    /// Обработчик кэша не сохранённых мобильных заказов.
    /// </summary>
    public class UnsavedMobileOrderCacheProcessor : IOrderCacheProcessor
    {
        private readonly ILogger log;
        private readonly IOrderCacheRepository unsavedMobileOrders;
        private readonly OrderMapService orderMapService;
        private readonly string autoOrderTypeName;
        private readonly string mobileOrderOriginName;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="UnsavedMobileOrderCacheProcessor"/>
        /// </summary>
        /// <param name="log">Логер.</param>
        /// <param name="unsavedMobileOrders">Репозиторий не сохранённых мобильных заказов.</param>
        /// <param name="orderMapService">Сервис сериализации заказов.</param>
        /// <param name="autoOrderTypeName">Название для типа заказа, со службы доставки.</param>
        /// <param name="mobileOrderOriginName">Название источника заказа, с которого происходит поступление автомобильных заказов.</param>
        public UnsavedMobileOrderCacheProcessor(ILogger log,
                                                IOrderCacheRepository unsavedMobileOrders,
                                                OrderMapService orderMapService,
                                                string autoOrderTypeName,
                                                string mobileOrderOriginName)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.unsavedMobileOrders = unsavedMobileOrders ?? throw new ArgumentNullException(nameof(unsavedMobileOrders));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));

            // The names are validated one after the other, so a blank type name is reported before
            // the origin name is checked.
            if (string.IsNullOrWhiteSpace(autoOrderTypeName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(autoOrderTypeName));
            }

            this.autoOrderTypeName = autoOrderTypeName;

            if (string.IsNullOrWhiteSpace(mobileOrderOriginName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(mobileOrderOriginName));
            }

            this.mobileOrderOriginName = mobileOrderOriginName;
        }

        /// <inheritdoc />
        public void Process(IOrder order, bool isSavedOrder)
        {
            var isOrderOpen = IsOrderOpen(order);
            // Non-mobile orders leave the cache untouched, so a stored order whose origin or type
            // later changes stays until ForceRemove.
            if (!IsMobileOrder(order))
            {
                return;
            }

            log.Debug("{0}.{1} isOrderOpen: {2} isSavedOrder: {3} ", nameof(UnsavedMobileOrderCacheProcessor), nameof(Process), isOrderOpen.ToString(), isSavedOrder.ToString());
            // Open and unsaved adds the order. Open and saved, or closed and unsaved, removes it.
            // Closed and saved falls through to the skip branch. For example, an unsaved order
            // that is paid and closed is removed, and so is one saved while still open.
            if (isOrderOpen && !isSavedOrder)
            {
                unsavedMobileOrders.AddOrUpdate(new OrderId(order.Id), orderMapService.Create(order));
            }
            else if ((isOrderOpen && isSavedOrder) || (!isOrderOpen && !isSavedOrder))
            {
                unsavedMobileOrders.RemoveOrder(new OrderId(order.Id));
            }
            else
            {
                log.Debug("{0}.{1} order process was skipped.", nameof(UnsavedMobileOrderCacheProcessor), "Process");
            }
        }

        /// <summary>
        /// Open means status New or Bill, the same rule the saved-order processor uses.
        /// </summary>
        private static bool IsOrderOpen(IOrder order)
        {
            var orderStatus = order.Status;
            return orderStatus == OrderStatus.Bill || orderStatus == OrderStatus.New;
        }

        /// <inheritdoc />
        public void ForceRemove(IOrder order)
        {
            unsavedMobileOrders.RemoveOrder(new OrderId(order.Id));
        }
        
        private bool IsMobileOrder(IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // A blank origin name is rejected before the comparison, which is ordinal and
            // case-sensitive.
            if (string.IsNullOrWhiteSpace(order.OriginName))
            {
                return false;
            }

            if (order.OriginName != mobileOrderOriginName)
            {
                return false;
            }

            // A missing order type yields null, which never equals the non-blank configured name.
            return order.OrderType?.Name == autoOrderTypeName;
        }
    }
}
