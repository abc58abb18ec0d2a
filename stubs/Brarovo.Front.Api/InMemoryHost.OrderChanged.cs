// Stand-in for the cash-register host: the change notification it raises for each order a submit creates or changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public partial interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
    }

    public sealed partial class InMemoryHost
    {
        private readonly Subject<EntityChangedEventArgs<IOrder>> orderChanged = new Subject<EntityChangedEventArgs<IOrder>>();

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => orderChanged;

        /// <summary>
        /// Called after a submit: the orders it touched were last changed on this terminal; an order at its
        /// first revision was created by it.
        /// </summary>
        private void RaiseOrderChanged(IEnumerable<Order> changed)
        {
            foreach (var order in changed)
            {
                order.LastChangedTerminalId = Data.HostTerminal;
                orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(order, order.Revision == 1 ? EntityEventType.Created : EntityEventType.Updated));
            }
        }
    }
}

namespace Brarovo.Front.Api.Data.Orders
{
    public partial interface IOrder
    {
        DateTime? BillTime { get; }

        DateTime? CloseTime { get; }

        IReadOnlyList<IOrderItem> RemovedItems { get; }

        Guid LastChangedTerminalId { get; }
    }
}

namespace Brarovo.Front.Api.Host
{
    public partial class Order
    {
        public DateTime? BillTime { get; internal set; }

        public IReadOnlyList<IOrderItem> RemovedItems => ItemList.OfType<OrderProductItem>().Where(i => i.Deleted).ToList<IOrderItem>();

        public Guid LastChangedTerminalId { get; internal set; }
    }
}
