// Stand-in for the cash-register host's API and the host itself: sending order items to the kitchen and the
// kitchen orders it keeps for them.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;
using Brarovo.Front.Api.Host.Plugins;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// Sends the items to the kitchen: they are printed and go to the order's kitchen order.
        /// </summary>
        void PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> items, ICredentials credentials);

        /// <summary>
        /// Creates a kitchen order for the order; returns its id.
        /// </summary>
        Guid CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials);

        /// <summary>
        /// The kitchen orders; only those still cooking when activeOnly is set.
        /// </summary>
        IReadOnlyList<IKitchenOrder> GetKitchenOrders(bool activeOnly);

        IKitchenOrder TryGetKitchenOrderByOrder(IOrder order);

        void AddOrUpdateKitchenOrderExternalData(IKitchenOrder kitchenOrder, string key, ExternalDataItem item);
    }

    public sealed partial class InMemoryHost
    {
        private readonly Dictionary<Guid, KitchenOrder> kitchenOrders = new Dictionary<Guid, KitchenOrder>();

        /// <summary>
        /// The KDS balancer the host runs (if any): it shows the kitchen orders on its enabled terminals.
        /// </summary>
        private KdsBalancerPlugin kdsBalancer;

        public void PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> items, ICredentials credentials)
        {
            UserOf(credentials);
            if (items.Count == 0)
                throw new InvalidOperationException("No items to print.");
            ChangeAtOnce(order.Id, stored =>
            {
                var now = DateTime.Now;
                var toPrint = items.Select(i => stored.ItemList.OfType<OrderProductItem>().FirstOrDefault(s => s.Id == i.Id && !s.Deleted)
                                                ?? throw new InvalidOperationException($"Order {stored.Number} has no item {i.Id}.")).ToList();
                var kitchenOrder = KitchenOrderOf(stored) ?? AddKitchenOrder(stored.Id, stored.Number, stored.OriginName, stored.ExternalNumber);
                var onScreens = kitchenOrder.ItemIds.Count > 0 && !kitchenOrder.Served;
                foreach (var item in toPrint.Where(i => i.PrintTime == null))
                {
                    item.PrintTime = now;
                    kitchenOrder.ItemIds.Add(item.Id);
                }

                kitchenOrder.Served = false;
                if (!onScreens)
                    kdsBalancer?.ShowOrder(kitchenOrder.Number.ToString());
            });
        }

        public Guid CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            UserOf(credentials);
            lock (sync)
            {
                if (!orders.ContainsKey(kitchenOrder.OrderId))
                    throw new InvalidOperationException($"No order {kitchenOrder.OrderId}.");
                if (kitchenOrders.Values.Any(k => k.OrderId == kitchenOrder.OrderId))
                    throw new InvalidOperationException($"Order {kitchenOrder.Number} has a kitchen order already.");
                return AddKitchenOrder(kitchenOrder.OrderId, kitchenOrder.Number, kitchenOrder.OriginName, kitchenOrder.ExternalNumber).Id;
            }
        }

        public IReadOnlyList<IKitchenOrder> GetKitchenOrders(bool activeOnly)
        {
            lock (sync) return kitchenOrders.Values.Where(k => !activeOnly || !k.Served).ToList<IKitchenOrder>();
        }

        public IKitchenOrder TryGetKitchenOrderByOrder(IOrder order)
        {
            lock (sync) return orders.TryGetValue(order.Id, out var stored) ? KitchenOrderOf(stored) : null;
        }

        public void AddOrUpdateKitchenOrderExternalData(IKitchenOrder kitchenOrder, string key, ExternalDataItem item)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("The key is empty.", nameof(key));
            lock (sync)
            {
                var stored = kitchenOrder != null && kitchenOrders.TryGetValue(kitchenOrder.Id, out var found)
                    ? found
                    : throw new InvalidOperationException("No such kitchen order.");
                stored.Data[key] = item;
            }
        }

        /// <summary>
        /// The kitchen serves (bumps) every item of the order's kitchen order.
        /// </summary>
        public void ServeKitchenOrder(Guid orderId)
        {
            lock (sync)
            {
                var kitchenOrder = kitchenOrders.Values.FirstOrDefault(k => k.OrderId == orderId) ?? throw new InvalidOperationException($"No kitchen order for {orderId}.");
                kitchenOrder.Served = true;
            }
        }

        private KitchenOrder KitchenOrderOf(Order order) => kitchenOrders.Values.FirstOrDefault(k => k.OrderId == order.Id);

        private KitchenOrder AddKitchenOrder(Guid orderId, int number, string originName, string externalNumber)
        {
            var kitchenOrder = new KitchenOrder { Id = Guid.NewGuid(), OrderId = orderId, Number = number, OriginName = originName, ExternalNumber = externalNumber };
            kitchenOrders.Add(kitchenOrder.Id, kitchenOrder);
            return kitchenOrder;
        }
    }
}
