// Stand-in for the cash-register host's API: delivery orders and the causes they are cancelled for.
using System;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;

namespace Brarovo.Front.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        New,
        WaitCooking,
        Cooking,
        Ready,
        OnTheWay,
        Delivered,
        Closed,
        Cancelled
    }

    public partial interface IDeliveryCancelCause : IEntity
    {
        string Name { get; }
    }
}

namespace Brarovo.Front.Api.Data.Orders
{
    public partial interface IDeliveryOrder : IOrder
    {
        DeliveryStatus DeliveryStatus { get; }

        string Phone { get; }

        string DeliveryComment { get; }

        DateTime ExpectedDeliverTime { get; }
    }
}
