// Stand-in for the cash-register host's API and the host itself: the notification of changed orders,
// raised for each order a submitted edit session created or changed.
using System;
using System.Collections.Generic;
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
        /// Called once the session's changes are applied: this terminal made them.
        /// </summary>
        private void RaiseOrdersChanged(IEnumerable<Order> submitted)
        {
            foreach (var order in submitted)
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
        /// <summary>
        /// The terminal whose submitted session changed the order last.
        /// </summary>
        Guid LastChangedTerminalId { get; }
    }
}

namespace Brarovo.Front.Api.Host
{
    public sealed partial class Order
    {
        public Guid LastChangedTerminalId { get; internal set; }
    }
}
