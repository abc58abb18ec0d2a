// Stand-in for the cash-register host's API: when an order's bill was printed and it was closed, and its removed items.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api.Data.Orders
{
    public partial interface IOrder
    {
        DateTime? BillTime { get; }

        DateTime? CloseTime { get; }

        IReadOnlyList<IOrderItem> RemovedItems { get; }
    }
}

namespace Brarovo.Front.Api.Host
{
    public partial class Order
    {
        public DateTime? BillTime { get; internal set; }

        public IReadOnlyList<IOrderItem> RemovedItems => ItemList.OfType<OrderProductItem>().Where(i => i.Deleted).ToList<IOrderItem>();
    }
}
