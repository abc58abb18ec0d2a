// Stand-in for the cash-register host itself: the users, sessions and orders it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Host
{
    public sealed partial class User : Named, IUser
    {
        public string Code { get; set; }

        /// <summary>
        /// The PIN the user logs in with.
        /// </summary>
        public string Pin { get; set; }

        public List<string> Permissions { get; set; } = new List<string>();

        public Dictionary<string, string> ExternalData { get; set; } = new Dictionary<string, string>();

        public bool Deleted { get; set; }

        [JsonIgnore] public bool IsSessionOpen { get; internal set; }

        [JsonIgnore] public IReadOnlyDictionary<string, string> PublicExternalData => ExternalData;
    }

    /// <summary>
    /// Issued by AuthenticateByPin; the host takes only its own.
    /// </summary>
    public sealed partial class Credentials : ICredentials
    {
        internal Credentials(User user)
        {
            User = user;
        }

        internal User User { get; }
    }

    public sealed partial class CafeSession : ICafeSession
    {
        public Guid Id { get; init; } = Guid.NewGuid();

        public int Number { get; init; }

        public DateTime OpenTime { get; init; }

        public IUser ResponsibleManager { get; init; }

        public ICashRegisterInfo CashRegister { get; init; }
    }

    public partial class Order : IOrder
    {
        public Guid Id { get; init; }

        public int Number { get; init; }

        public int Revision { get; internal set; }

        public OrderStatus Status { get; internal set; }

        public DateTime OpenTime { get; init; }

        /// <summary>
        /// When the order was closed; null while it is open.
        /// </summary>
        public DateTime? CloseTime { get; internal set; }

        public string Comment { get; internal set; }

        public string ExternalNumber { get; internal set; }

        public string OriginName { get; internal set; }

        public int CookingPriority { get; internal set; }

        public bool IsFiscalizedBeforePayment { get; internal set; }

        public Guid? GroupOrderId { get; internal set; }

        public IOrderType OrderType { get; internal set; }

        public IPriceCategory PriceCategory { get; internal set; }

        internal List<ITable> TableList { get; } = new List<ITable>();

        internal List<OrderGuest> GuestList { get; } = new List<OrderGuest>();

        internal List<IOrderItem> ItemList { get; } = new List<IOrderItem>();

        internal List<IOrderCombo> ComboList { get; } = new List<IOrderCombo>();

        internal List<PaymentItem> PaymentList { get; } = new List<PaymentItem>();

        internal Dictionary<string, ExternalDataItem> ExternalData { get; } = new Dictionary<string, ExternalDataItem>();

        public IReadOnlyList<ITable> Tables => TableList;

        public IReadOnlyList<IOrderItem> Items => ItemList;

        public IReadOnlyList<IOrderCombo> Combos => ComboList;

        public IReadOnlyList<IPaymentItem> Payments => PaymentList;

        /// <summary>
        /// Each item at what it is charged (ItemSum) with its modifiers at theirs, less the discounts.
        /// </summary>
        public decimal ResultSum =>
            ItemList.OfType<OrderProductItem>().Where(i => !i.Deleted).Sum(i => ItemSum(i) + i.ModifierList.Where(m => !m.Deleted).Sum(m => m.Cost))
            - DiscountList.Sum(d => d.Sum);

        /// <summary>
        /// What an item itself is charged: its cost; in a combo, its first item carries the combo's price (the combo
        /// server's, for one combo) times its amount, as the receipt shows it, and the others nothing.
        /// </summary>
        internal decimal ItemSum(OrderProductItem item)
        {
            var combo = ComboList.OfType<OrderCombo>().FirstOrDefault(c => c.Items.ContainsValue(item.Id));
            return combo == null ? item.Cost : combo.Items.Values.First() == item.Id ? combo.Price * combo.Amount : 0;
        }

        public IReadOnlyDictionary<string, string> GetOrderAllExternalData() =>
            ExternalData.ToDictionary(p => p.Key, p => p.Value.Value);

        public string TryGetOrderExternalDataByKey(string key) =>
            ExternalData.TryGetValue(key, out var item) ? item.Value : null;
    }

    public sealed partial class OrderGuest : INewOrderGuestItemStub
    {
        public Guid Id { get; init; }

        public string Name { get; init; }
    }

    public sealed partial class ItemComment : IItemComment
    {
        public string Comment { get; init; }
    }

    public sealed partial class OrderProductItem : IOrderProductItem
    {
        public Guid Id { get; init; }

        public IProduct Product { get; init; }

        public IProductSize Size { get; internal set; }

        public decimal Amount { get; internal set; }

        /// <summary>
        /// The price of one unit, fixed when the item was added.
        /// </summary>
        public decimal Price { get; internal set; }

        public decimal Cost => Price * Amount;

        /// <summary>
        /// The item's own sum, what its order charges for it (ItemSum: in a combo, the combo's price on its first item);
        /// its modifiers have theirs.
        /// </summary>
        public decimal ResultSum => Order.ItemSum(this);

        internal Order Order { get; init; }

        public IItemComment Comment { get; internal set; }

        public bool Deleted { get; internal set; }

        public DateTime? PrintTime { get; internal set; }

        public Guid? GuestId { get; init; }

        internal List<GroupModifier> FixedGroupModifiers { get; init; } = new List<GroupModifier>();

        internal List<OrderModifierItem> ModifierList { get; } = new List<OrderModifierItem>();

        public IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers => FixedGroupModifiers;

        public IReadOnlyList<IOrderModifierItem> AssignedModifiers => ModifierList;
    }

    public sealed partial class OrderModifierItem : IOrderModifierItem
    {
        public Guid Id { get; init; }

        public IProduct Product { get; init; }

        public decimal Amount { get; internal set; }

        public decimal Price { get; internal set; }

        public decimal Cost => Price * Amount;

        public bool Deleted { get; internal set; }
    }

    public sealed partial class PaymentItem : IPaymentItem
    {
        public Guid Id { get; init; }

        public IPaymentType Type { get; init; }

        public decimal Sum { get; internal set; }

        public PaymentStatus Status { get; internal set; }

        public bool IsFiscalizedLocally { get; internal set; }

        public object AdditionalData { get; init; }
    }
}
