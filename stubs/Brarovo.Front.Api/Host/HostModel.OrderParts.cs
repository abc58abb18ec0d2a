// Stand-in for the cash-register host itself: the order parts, deliveries, kitchen orders, refunds and data
// the command processor works with, as the host keeps them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Host
{
    public partial class Order
    {
        internal List<AppliedDiscount> DiscountList { get; } = new List<AppliedDiscount>();

        public IReadOnlyList<IOrderGuestItemStub> Guests => GuestList;

        public DateTime? PricingTime { get; internal set; }

        public string TabName { get; internal set; }

        public IUser Waiter { get; internal set; }

        public bool IsTopCookingPriority { get; internal set; }

        public IReadOnlyList<IDiscountItem> AppliedDiscounts => DiscountList;

        /// <summary>
        /// Refunded (storno) after it was closed.
        /// </summary>
        internal bool Storned { get; set; }

        internal bool HiddenFromOlap { get; set; }
    }

    public sealed class DeliveryOrder : Order, IDeliveryOrder
    {
        public DeliveryStatus DeliveryStatus { get; internal set; }

        public string Phone { get; internal set; }

        public string DeliveryComment { get; internal set; }

        public DateTime ExpectedDeliverTime { get; internal set; }
    }

    public sealed partial class OrderProductItem : IOrderCookingItem
    {
        public OrderItemStatus Status => PrintTime == null ? OrderItemStatus.Added : OrderItemStatus.Printed;
    }

    public sealed partial class OrderModifierItem
    {
        public decimal ResultSum => Cost;
    }

    public sealed class OrderCombo : IOrderCombo
    {
        public Guid Id { get; init; }

        public string Name { get; init; }

        public int Amount { get; internal set; }

        public decimal Price { get; internal set; }

        public Guid ProgramId { get; init; }

        public Guid SourceActionId { get; init; }

        public IProductSize Size { get; internal set; }

        public Guid? GuestId { get; init; }

        internal Dictionary<ComboGroupIdAndName, Guid> Items { get; set; } = new Dictionary<ComboGroupIdAndName, Guid>();

        public IReadOnlyDictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups => Items;
    }

    public sealed class Discount : IDiscount
    {
        public IDiscountType DiscountType { get; init; }
    }

    public sealed class AppliedDiscount : IDiscountItem
    {
        public IDiscount Discount { get; init; }

        public decimal Sum { get; internal set; }

        internal Dictionary<Guid, decimal> ByItem { get; set; } = new Dictionary<Guid, decimal>();

        public IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId => ByItem;
    }

    public sealed partial class PaymentItem
    {
        public bool IsExternal { get; init; }

        public bool IsProcessedExternally { get; init; }
    }

    public sealed partial class PaymentType
    {
        public bool CanBeExternalProcessed => Kind == PaymentTypeKind.External;
    }

    public sealed partial class OrderType
    {
        public OrderServiceTypes OrderServiceType { get; set; }
    }

    public sealed partial class ProductScale
    {
        [JsonPropertyName("defaultSize")] public string DefaultSizeName { get; set; }

        [JsonIgnore] public IProductSize DefaultSize => Sizes.FirstOrDefault(s => s.Name == DefaultSizeName);
    }

    public sealed partial class Product
    {
        public string Description { get; set; }

        /// <summary>
        /// The menu picture, base64.
        /// </summary>
        public string MenuImage { get; set; }

        public byte[] TryGetProductMenuImage() => string.IsNullOrEmpty(MenuImage) ? null : Convert.FromBase64String(MenuImage);
    }

    public sealed partial class TerminalsGroup
    {
        public Guid? DefaultTableId { get; set; }

        [JsonIgnore] public ITable DefaultTable { get; internal set; }
    }

    public sealed partial class PointOfSale
    {
        [JsonIgnore] public string Name { get; internal set; }
    }

    public sealed partial class User
    {
        public List<UserRole> Roles { get; set; } = new List<UserRole>();
    }

    public sealed partial class UserRole : Named, IUserRole
    {
    }

    public sealed partial class CashRegister
    {
        /// <summary>
        /// The taxation systems the register's refunds can be made under.
        /// </summary>
        public List<TaxationSystem> TaxationSystems { get; set; } = new List<TaxationSystem> { TaxationSystem.Common };
    }

    public sealed partial class RemovalType : Named, IRemovalType
    {
        public WriteoffType WriteoffType { get; set; }

        public bool Deleted { get; set; }
    }

    public sealed partial class DeliveryCancelCause : Named, IDeliveryCancelCause
    {
    }

    public sealed class KitchenOrder : IKitchenOrder
    {
        public Guid Id { get; init; }

        public Guid OrderId { get; init; }

        public int Number { get; init; }

        public string OriginName { get; init; }

        public string ExternalNumber { get; init; }

        /// <summary>
        /// The order items the kitchen got, by id; all of them bumped (or none at all) makes it inactive.
        /// </summary>
        internal HashSet<Guid> ItemIds { get; } = new HashSet<Guid>();

        internal bool Served { get; set; }

        internal Dictionary<string, ExternalDataItem> Data { get; } = new Dictionary<string, ExternalDataItem>();

        public IReadOnlyDictionary<string, ExternalDataItem> ExternalData => Data;
    }

    /// <summary>
    /// A refund (storno) cheque: of a closed order, or of items sold back without one.
    /// </summary>
    public sealed class Refund
    {
        public Guid? OrderId { get; init; }

        public IPaymentType PaymentType { get; init; }

        public IRemovalType RemovalType { get; init; }

        public decimal Sum { get; init; }

        public DateTime Time { get; init; }

        public IReadOnlyList<PastOrderItem> Items { get; init; }
    }

    public sealed partial class HostData
    {
        public List<RemovalType> RemovalTypes { get; set; } = new List<RemovalType>();

        public List<DeliveryCancelCause> DeliveryCancelCauses { get; set; } = new List<DeliveryCancelCause>();
    }
}
