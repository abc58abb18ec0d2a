// Stand-in for the cash-register host's API: the items, combos and payments of an order.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Payments;

namespace Brarovo.Front.Api.Data.Orders
{
    public partial interface IOrderItem : IEntity
    {
        /// <summary>
        /// When the item was sent to the kitchen; null while it is not printed.
        /// </summary>
        DateTime? PrintTime { get; }

        bool Deleted { get; }
    }

    public partial interface IItemComment
    {
        string Comment { get; }
    }

    /// <summary>
    /// A product line of an order.
    /// </summary>
    public partial interface IOrderProductItem : IOrderItem
    {
        IProduct Product { get; }

        IProductSize Size { get; }

        decimal Amount { get; }

        /// <summary>
        /// The price of the line (amount times price).
        /// </summary>
        decimal Cost { get; }

        /// <summary>
        /// The line with its modifiers, after discounts.
        /// </summary>
        decimal ResultSum { get; }

        IItemComment Comment { get; }

        IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; }

        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
    }

    public partial interface IOrderModifierItem : IEntity
    {
        IProduct Product { get; }

        decimal Amount { get; }

        decimal Cost { get; }

        bool Deleted { get; }
    }

    /// <summary>
    /// A combo group of a combo specification, by id and name.
    /// </summary>
    public sealed record ComboGroupIdAndName(Guid GroupId, string Name);

    public partial interface IOrderCombo : IEntity
    {
        string Name { get; }

        int Amount { get; }

        decimal Price { get; }

        Guid ProgramId { get; }

        /// <summary>
        /// The combo specification (by its source action) the combo was made from.
        /// </summary>
        Guid SourceActionId { get; }

        IProductSize Size { get; }

        /// <summary>
        /// The root order item of each combo group.
        /// </summary>
        IReadOnlyDictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; }
    }

    public enum PaymentStatus
    {
        New,
        Expected,
        Processed,
        Voided
    }

    public partial interface IPaymentItem : IEntity
    {
        IPaymentType Type { get; }

        decimal Sum { get; }

        PaymentStatus Status { get; }

        bool IsFiscalizedLocally { get; }
    }

    public partial interface IDiscountType : IEntity
    {
        string Name { get; }

        bool CanApplySelectively { get; }

        bool DiscountByFlexibleSum { get; }
    }
}
