// Stand-in for the cash-register host itself: its orders, edit sessions and order history.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        private readonly Dictionary<Guid, Order> orders = new Dictionary<Guid, Order>();
        private int lastOrderNumber;

        public IEditSession CreateEditSession() => new EditSession(this);

        /// <summary>
        /// Applies the recorded changes in their order, all under one lock; a change that fails
        /// leaves the changes before it applied. Every order touched gets one revision more.
        /// </summary>
        public IEditSessionResult SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            UserOf(credentials);
            var session = editSession as EditSession ?? throw new ArgumentException("Not an edit session of this host.", nameof(editSession));
            var result = new EditSessionResult();
            lock (sync)
            {
                session.Apply(result);
                foreach (var order in result.Orders.Values)
                    order.Revision++;
            }

            RaiseOrderChanged(result.Orders.Values);
            // An order a terminal hands on (ПЕРЕДАЧА resets its AUTO_ORDER_STATUS) the host takes on for payment:
            // it is made available on the front, Saved, the status the terminal that took the order waits for.
            foreach (var order in result.Orders.Values.Where(o => o.TryGetOrderExternalDataByKey("AUTO_ORDER_STATUS") == "Undefined").ToList())
                SetOrderExternalData(order.Id, "AUTO_ORDER_STATUS", "Saved");
            return result;
        }

        public IOrder GetOrderById(Guid orderId) =>
            TryGetOrderById(orderId) ?? throw new ExternalOperationFailedException($"No order {orderId}.");

        public IOrder TryGetOrderById(Guid orderId)
        {
            lock (sync) return orders.TryGetValue(orderId, out var order) ? order : null;
        }

        public void AddOrderExternalData(string key, ExternalDataItem item, IOrder order, ICredentials credentials)
        {
            var session = CreateEditSession();
            session.AddOrderExternalData(key, item, order);
            SubmitChanges(session, credentials);
        }

        public IReadOnlyCollection<PastOrder> GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool partialNumber)
        {
            lock (sync)
                return orders.Values
                    .Where(o => o.Status == OrderStatus.Closed
                                && (orderNumber == null || (partialNumber ? o.Number.ToString().EndsWith(orderNumber.ToString()) : o.Number == orderNumber))
                                && (minCloseTime == null || o.CloseTime >= minCloseTime.Value.Date)
                                && (maxCloseTime == null || o.CloseTime <= maxCloseTime))
                    .Select(ToFullPastOrder)
                    .ToList();
        }

        private PastOrder ToPastOrder(Order order) => new PastOrder
        {
            Id = order.Id,
            Number = order.Number,
            CloseTime = order.CloseTime ?? order.OpenTime,
            OrderType = order.OrderType,
            CashRegister = Data.CashRegister,
            Items = order.ItemList.OfType<OrderProductItem>().Where(i => !i.Deleted)
                .SelectMany(i => new[] { new PastOrderItem { Product = i.Product, ProductSize = i.Size, Amount = i.Amount, SumWithDiscounts = order.ItemSum(i), IsMainDish = true } }
                    .Concat(i.ModifierList.Where(m => !m.Deleted).Select(m => new PastOrderItem { Product = m.Product, Amount = m.Amount, SumWithDiscounts = m.Cost })))
                .ToList(),
            Payments = order.PaymentList.Where(p => p.Status == PaymentStatus.Processed)
                .Select(p => new PastOrderPayment { PaymentType = p.Type, Sum = p.Sum }).ToList(),
            PublicExternalData = order.ExternalData.Where(p => p.Value.IsPublic).ToDictionary(p => p.Key, p => p.Value.Value)
        };

        /// <summary>
        /// The order an edit session change works on: a stored one, or one the session creates. A closed order
        /// still takes external data (e.g. a paid order's receipt data and the time its receipt was printed).
        /// </summary>
        internal Order OrderForChange(Guid id, EditSessionResult result, bool externalData = false)
        {
            var order = result.Orders.TryGetValue(id, out var touched) ? touched
                : orders.TryGetValue(id, out var stored) ? stored
                : throw new ExternalOperationFailedException($"No order {id}.");
            if (order.Status == OrderStatus.Closed && !externalData || order.Status == OrderStatus.Deleted)
                throw new ExternalOperationFailedException($"Order {order.Number} is {order.Status} and cannot be changed.");
            result.Orders[id] = order;
            return order;
        }

        /// <summary>
        /// How the host's own plugins keep their data on an order.
        /// </summary>
        internal void SetOrderExternalData(Guid orderId, string key, string value)
        {
            Order order;
            lock (sync)
            {
                order = orders.TryGetValue(orderId, out var stored) ? stored : throw new ExternalOperationFailedException($"No order {orderId}.");
                order.ExternalData[key] = new ExternalDataItem(value, true);
                order.Revision++;
            }
            RaiseOrderChanged(new[] { order });
        }

        internal Order NewOrder(Guid id)
        {
            var order = new Order { Id = id, Number = ++lastOrderNumber, OpenTime = DateTime.Now, Status = OrderStatus.New };
            orders.Add(id, order);
            return order;
        }
    }
}
