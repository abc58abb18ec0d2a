// Stand-in for the cash-register host's API: references to orders and order parts inside an edit session.
using System;

namespace Brarovo.Front.Api.Editors.Stubs
{
    /// <summary>
    /// An order an edit session changes: a stored order, or one the session creates.
    /// </summary>
    public partial interface IOrderStub
    {
        Guid Id { get; }
    }

    /// <summary>
    /// An order created by an edit session; it is stored on submit.
    /// </summary>
    public partial interface INewOrderStub : IOrderStub
    {
    }

    public partial interface IOrderGuestItemStub
    {
        Guid Id { get; }
    }

    public partial interface IOrderItemStub
    {
        Guid Id { get; }
    }

    public partial interface IOrderCookingItemStub : IOrderItemStub
    {
    }

    public partial interface IOrderProductItemStub : IOrderCookingItemStub
    {
    }

    public partial interface IPaymentItemStub
    {
        Guid Id { get; }
    }
}
