// Stand-in for the cash-register host's API: the order parts an edit session can point at (root items, modifiers,
// items and delivery orders the session creates), and which stored order parts stand for them.
using System;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Editors.Stubs
{
    /// <summary>
    /// An item at the top of an order (not a modifier).
    /// </summary>
    public partial interface IOrderRootItemStub : IOrderItemStub
    {
    }

    public partial interface IOrderCookingItemStub : IOrderRootItemStub
    {
    }

    public partial interface IOrderModifierItemStub
    {
        Guid Id { get; }
    }

    /// <summary>
    /// A product item the session adds; it is stored on submit under the id it was given.
    /// </summary>
    public partial interface INewOrderProductItemStub : IOrderProductItemStub
    {
    }

    public partial interface INewDeliveryOrderStub : INewOrderStub
    {
    }
}

namespace Brarovo.Front.Api.Data.Orders
{
    public partial interface IOrderItem : IOrderRootItemStub
    {
        new Guid Id { get; }
    }

    public partial interface IOrderProductItem : IOrderProductItemStub
    {
    }

    public partial interface IOrderModifierItem : IOrderModifierItemStub
    {
        new Guid Id { get; }
    }
}
