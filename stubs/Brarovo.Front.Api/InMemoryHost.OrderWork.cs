// Stand-in for the cash-register host's API and the host itself: the open orders, deliveries, order types, tables,
// removal types and the order history the command processor reads, and the order operations done at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// The open orders (new, bill), with the closed and deleted ones when includeClosedOrders is set,
        /// with the deleted ones when includeDeletedOrders is set; by number.
        /// </summary>
        IReadOnlyList<IOrder> GetOrders(bool includeClosedOrders = false, bool includeDeletedOrders = false);

        /// <summary>
        /// Throws when there is no such delivery order.
        /// </summary>
        IDeliveryOrder GetDeliveryOrderById(Guid orderId);

        IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses();

        /// <summary>
        /// Cancels a delivery that is not on its way yet; the order is deleted.
        /// </summary>
        void CancelNewDelivery(IDeliveryOrder deliveryOrder, IDeliveryCancelCause cancelCause, string comment = null, ICredentials credentials = null);

        /// <summary>
        /// Deletes an open order without processed payments.
        /// </summary>
        void DeleteOrder(IOrder order, ICredentials credentials);

        /// <summary>
        /// Deletes the order as DeleteOrder does and keeps its items out of the sales reports.
        /// </summary>
        void DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials);

        /// <summary>
        /// Sets the order's price category at once; its items not yet printed get the category's prices.
        /// </summary>
        void ChangePriceCategory(IPriceCategory priceCategory, IOrder order, ICredentials credentials);

        string TryGetOrderExternalDataByKey(IOrder order, string key);

        IReadOnlyList<IOrderType> GetOrderTypes();

        /// <summary>
        /// The tables of the terminal group's sections; inactive ones too when includeInactive is set.
        /// </summary>
        IReadOnlyList<ITable> GetTables(bool includeInactive = false);

        IReadOnlyList<IRemovalType> GetActiveRemovalTypes();

        /// <summary>
        /// Closed orders closed in the time range.
        /// </summary>
        IReadOnlyCollection<PastOrder> GetPastOrders(DateTime? from, DateTime? to);

        /// <summary>
        /// Runs the operation with a service whose reads and changes make one continuous operation.
        /// </summary>
        void ExecuteContinuousOperation(Action<IOperationService> operation);
    }

    public sealed partial class InMemoryHost
    {
        public IReadOnlyList<IOrder> GetOrders(bool includeClosedOrders = false, bool includeDeletedOrders = false)
        {
            lock (sync)
                return orders.Values
                    .Where(o => o.Status == OrderStatus.New || o.Status == OrderStatus.Bill
                                || includeClosedOrders && o.Status == OrderStatus.Closed
                                || (includeClosedOrders || includeDeletedOrders) && o.Status == OrderStatus.Deleted)
                    .OrderBy(o => o.Number)
                    .ToList<IOrder>();
        }

        public IDeliveryOrder GetDeliveryOrderById(Guid orderId) =>
            GetOrderById(orderId) as IDeliveryOrder ?? throw new InvalidOperationException($"Order {orderId} is not a delivery.");

        public IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses() => Data.DeliveryCancelCauses;

        public void CancelNewDelivery(IDeliveryOrder deliveryOrder, IDeliveryCancelCause cancelCause, string comment = null, ICredentials credentials = null)
        {
            UserOf(credentials);
            var delivery = GetDeliveryOrderById(deliveryOrder.Id) as DeliveryOrder;
            if (Data.DeliveryCancelCauses.All(c => c.Id != cancelCause?.Id))
                throw new InvalidOperationException("No such cancel cause.");
            ChangeAtOnce(delivery.Id, order =>
            {
                if (delivery.DeliveryStatus != DeliveryStatus.New && delivery.DeliveryStatus != DeliveryStatus.WaitCooking)
                    throw new InvalidOperationException($"Delivery {delivery.Number} is {delivery.DeliveryStatus} and cannot be cancelled.");
                delivery.DeliveryStatus = DeliveryStatus.Cancelled;
                delivery.DeliveryComment = comment ?? delivery.DeliveryComment;
                delivery.Status = OrderStatus.Deleted;
            });
        }

        public void DeleteOrder(IOrder order, ICredentials credentials)
        {
            UserOf(credentials);
            ChangeAtOnce(order.Id, stored =>
            {
                if (stored.PaymentList.Any(p => p.Status == PaymentStatus.Processed))
                    throw new InvalidOperationException($"Order {stored.Number} has processed payments.");
                stored.Status = OrderStatus.Deleted;
            });
        }

        public void DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
        {
            DeleteOrder(order, credentials);
            lock (sync) orders[order.Id].HiddenFromOlap = true;
        }

        public void ChangePriceCategory(IPriceCategory priceCategory, IOrder order, ICredentials credentials)
        {
            var session = CreateEditSession();
            session.ChangePriceCategory(priceCategory, order);
            SubmitChanges(session, credentials);
        }

        public string TryGetOrderExternalDataByKey(IOrder order, string key) => GetOrderById(order.Id).TryGetOrderExternalDataByKey(key);

        public IReadOnlyList<IOrderType> GetOrderTypes() => Data.OrderTypes;

        public IReadOnlyList<ITable> GetTables(bool includeInactive = false)
        {
            GetHostTerminalRestaurantSections();
            return Data.Tables.Where(t => includeInactive || t.IsActive).ToList();
        }

        public IReadOnlyList<IRemovalType> GetActiveRemovalTypes() => Data.RemovalTypes.Where(r => !r.Deleted).ToList();

        public IReadOnlyCollection<PastOrder> GetPastOrders(DateTime? from, DateTime? to) => GetPastOrders(null, from, to, false);

        public void ExecuteContinuousOperation(Action<IOperationService> operation) => operation(this);

        /// <summary>
        /// An order operation done at once (no edit session): the order changes under the lock, gets a
        /// revision more, and the change is raised.
        /// </summary>
        private void ChangeAtOnce(Guid orderId, Action<Order> change)
        {
            Order order;
            lock (sync)
            {
                order = orders.TryGetValue(orderId, out var stored) ? stored : throw new InvalidOperationException($"No order {orderId}.");
                if (order.Status == OrderStatus.Closed || order.Status == OrderStatus.Deleted)
                    throw new InvalidOperationException($"Order {order.Number} is {order.Status} and cannot be changed.");
                change(order);
                order.Revision++;
            }

            RaiseOrderChanged(new[] { order });
        }

        /// <summary>
        /// The history's view of a closed order, with its refund, the section it was sold in and its write-off reason.
        /// </summary>
        private PastOrder ToFullPastOrder(Order order)
        {
            var pastOrder = ToPastOrder(order);
            pastOrder.Storned = order.Storned;
            pastOrder.Deleted = order.Status == OrderStatus.Deleted;
            pastOrder.RestaurantSection = order.TableList.FirstOrDefault()?.RestaurantSection;
            pastOrder.WriteoffReason = order.PaymentList.Select(p => p.AdditionalData).OfType<WriteoffPaymentItemAdditionalData>().FirstOrDefault()?.Reason;
            return pastOrder;
        }

        internal DeliveryOrder NewDeliveryOrder(Guid id)
        {
            var order = new DeliveryOrder { Id = id, Number = ++lastOrderNumber, OpenTime = DateTime.Now, Status = OrderStatus.New, DeliveryStatus = DeliveryStatus.New };
            orders.Add(id, order);
            return order;
        }
    }
}
