// Stand-in for the cash-register host's API: what the command processor reads of orders, their guests,
// cooking items, combos, discounts and payments, and of the history.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Data.Orders
{
    public partial interface IOrder
    {
        IReadOnlyList<IOrderGuestItemStub> Guests { get; }

        IPriceCategory PriceCategory { get; }

        /// <summary>
        /// The time the order's prices are taken at; null: its open time.
        /// </summary>
        DateTime? PricingTime { get; }

        string TabName { get; }

        /// <summary>
        /// The user who created the order.
        /// </summary>
        IUser Waiter { get; }

        IReadOnlyList<IDiscountItem> AppliedDiscounts { get; }
    }

    public enum OrderItemStatus
    {
        /// <summary>
        /// Added and not yet sent to the kitchen.
        /// </summary>
        Added,
        Printed
    }

    /// <summary>
    /// An item the kitchen cooks (a product line).
    /// </summary>
    public partial interface IOrderCookingItem : IOrderItem, IOrderCookingItemStub
    {
        decimal Amount { get; }

        OrderItemStatus Status { get; }
    }

    public partial interface IOrderProductItem : IOrderCookingItem
    {
    }

    public partial interface IOrderModifierItem
    {
        decimal ResultSum { get; }
    }

    public partial interface IDiscount
    {
        IDiscountType DiscountType { get; }
    }

    /// <summary>
    /// A discount applied to an order: its whole sum, and its share by order item when it is applied selectively.
    /// </summary>
    public partial interface IDiscountItem
    {
        IDiscount Discount { get; }

        decimal Sum { get; }

        IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; }
    }

    public partial interface IPaymentItem
    {
        bool IsExternal { get; }

        bool IsProcessedExternally { get; }
    }

    [Flags]
    public enum WriteoffType
    {
        None = 0,
        Cafe = 1,
        Waiter = 2,
        User = 4,
        DoesNotAffectProfit = None,
        AffectsProfit = Cafe
    }

    public partial interface IRemovalType
    {
        WriteoffType WriteoffType { get; }
    }

    public sealed partial class PastOrder
    {
        public bool Storned { get; internal set; }

        public bool Deleted { get; internal set; }

        public IRestaurantSection RestaurantSection { get; internal set; }

        /// <summary>
        /// The reason of the order's write-off payment, if it was paid so.
        /// </summary>
        public string WriteoffReason { get; internal set; }
    }

    public sealed partial class PastOrderItem
    {
        public decimal Price { get; init; }

        public decimal SumWithoutDiscounts { get; init; }
    }
}

namespace Brarovo.Front.Api.Data.Payments
{
    public partial interface IPaymentType
    {
        bool CanBeExternalProcessed { get; }
    }

    /// <summary>
    /// What a write-off payment carries: the share of the order written off, why, and who allowed it.
    /// </summary>
    public sealed class WriteoffPaymentItemAdditionalData
    {
        public decimal Ratio { get; set; }

        public string Reason { get; set; }

        public IUser AuthorizationUser { get; set; }
    }
}

namespace Brarovo.Front.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryByCourier,
        DeliveryPickUp
    }

    public partial interface IOrderType
    {
        OrderServiceTypes OrderServiceType { get; }
    }

    public partial interface ITerminalsGroup
    {
        /// <summary>
        /// The table an order of the group goes to when none is chosen.
        /// </summary>
        ITable DefaultTable { get; }
    }

    public partial interface IPointOfSale
    {
        string Name { get; }
    }
}

namespace Brarovo.Front.Api.Data.Assortment
{
    public partial interface IProductScale
    {
        IProductSize DefaultSize { get; }
    }

    public partial interface IProduct
    {
        string Description { get; }

        /// <summary>
        /// The product's picture in the menu, or null.
        /// </summary>
        byte[] TryGetProductMenuImage();
    }
}

namespace Brarovo.Front.Api.Data.Security
{
    public partial interface IUserRole
    {
        string Name { get; }
    }
}

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public enum TaxationSystem
    {
        Common,
        Simplified,
        SimplifiedIncomeMinusExpenses,
        Patent
    }
}
