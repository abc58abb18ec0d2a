// Stand-in for the cash-register host itself: the assortment and organisation it keeps, as read from HostData.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Plugins;

namespace Brarovo.Front.Api.Host
{
    public class Named
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public sealed partial class Terminal : Named, ITerminal
    {
    }

    public sealed partial class TerminalsGroup : Named, ITerminalsGroup
    {
        public Guid MainTerminalId { get; set; }

        public List<Terminal> Terminals { get; set; } = new List<Terminal>();

        public ITerminal MainTerminal => Terminals.FirstOrDefault(t => t.Id == MainTerminalId);
    }

    public sealed partial class RestaurantSection : Named, IRestaurantSection
    {
    }

    public sealed partial class Table : ITable
    {
        public Guid Id { get; set; }

        public int Number { get; set; }

        public bool IsActive { get; set; } = true;

        public string Section { get; set; }

        [JsonIgnore] public IRestaurantSection RestaurantSection { get; internal set; }
    }

    public sealed partial class CashRegister : ICashRegisterInfo, IPrintingDeviceInfo
    {
        public Guid Id { get; set; }

        public string FriendlyName { get; set; }

        public int Number { get; set; }

        public bool IsOfdSupported { get; set; }
    }

    public sealed partial class PointOfSale : IPointOfSale
    {
        public Guid Id { get; set; }

        [JsonIgnore] public ICashRegisterInfo CashRegister { get; internal set; }
    }

    public sealed partial class PrinterQueue : Named, IPrinterQueueRef
    {
    }

    public sealed partial class PrintingDevice : IPrintingDeviceInfo
    {
        public Guid Id { get; set; }

        public string FriendlyName { get; set; }
    }

    public sealed partial class PriceCategory : Named, IPriceCategory
    {
        public string Code { get; set; }
    }

    public sealed partial class ProductGroup : Named, IProductGroup
    {
        public string FastCode { get; set; }
    }

    public sealed partial class ProductCategory : Named, IProductCategory
    {
    }

    public sealed partial class ProductSize : Named, IProductSize
    {
        public string KitchenName { get; set; }
    }

    public sealed partial class ProductScale : Named, IProductScale
    {
        public List<ProductSize> Sizes { get; set; } = new List<ProductSize>();
    }

    public sealed partial class ProductTag : IProductTag, IProductTagGroup
    {
        [JsonPropertyName("group")] public string GroupName { get; set; }

        public string Value { get; set; }

        [JsonIgnore] public IProductTagGroup Group => this;

        string IProductTagGroup.Name => GroupName;
    }

    /// <summary>
    /// A price of the product: in a size and/or price category (null: any).
    /// </summary>
    public sealed class ProductPrice
    {
        public string Size { get; set; }

        public string Category { get; set; }

        public decimal Price { get; set; }
    }

    public sealed class ModifierGroupData
    {
        public Guid Group { get; set; }

        public int Min { get; set; }

        public int Max { get; set; }

        public List<ModifierData> Items { get; set; } = new List<ModifierData>();
    }

    public sealed class ModifierData
    {
        public Guid Product { get; set; }

        public int Min { get; set; }

        public int Max { get; set; }

        public int Default { get; set; }
    }

    public sealed partial class Product : Named, IProduct
    {
        public string Number { get; set; }

        public string FastCode { get; set; }

        public ProductType Type { get; set; }

        public decimal Price { get; set; }

        [JsonPropertyName("category")] public Guid? CategoryId { get; set; }

        [JsonPropertyName("parent")] public Guid? ParentId { get; set; }

        [JsonPropertyName("scale")] public Guid? ScaleId { get; set; }

        public List<ProductTag> Tags { get; set; } = new List<ProductTag>();

        public List<ProductPrice> Prices { get; set; } = new List<ProductPrice>();

        /// <summary>
        /// Restaurant section name: the price category codes its menu offers the product in.
        /// </summary>
        public Dictionary<string, List<string>> Menu { get; set; } = new Dictionary<string, List<string>>();

        public List<string> DisabledSizes { get; set; } = new List<string>();

        public List<ModifierGroupData> Modifiers { get; set; } = new List<ModifierGroupData>();

        [JsonIgnore] internal InMemoryHost Host { get; set; }

        [JsonIgnore] public IProductCategory Category => Host.Data.ProductCategories.FirstOrDefault(c => c.Id == CategoryId);

        [JsonIgnore] public IReadOnlyList<IProductTag> ProductTags => Tags;

        [JsonIgnore] public IProductScale Scale => Host.Data.Scales.FirstOrDefault(s => s.Id == ScaleId);

        public IProductGroup TryGetParent() => Host.Data.ProductGroups.FirstOrDefault(g => g.Id == ParentId);

        public IReadOnlyList<IRestaurantSection> GetIncludedInMenuSections() =>
            Host.Data.RestaurantSections.Where(s => Menu.ContainsKey(s.Name)).ToList();
    }

    public sealed class GroupModifier : IGroupModifier, IFixedGroupModifier
    {
        public IProductGroup ProductGroup { get; init; }

        public int MinimumAmount { get; init; }

        public int MaximumAmount { get; init; }

        public List<ChildModifier> Children { get; init; }

        public IReadOnlyList<IChildModifier> Items => Children;

        IReadOnlyList<IFixedChildModifier> IFixedGroupModifier.Items => Children;
    }

    public sealed class ChildModifier : IChildModifier, IFixedChildModifier
    {
        public IProduct Product { get; init; }

        public int MinimumAmount { get; init; }

        public int MaximumAmount { get; init; }

        public int DefaultAmount { get; init; }
    }

    public sealed partial class PaymentType : Named, IPaymentType
    {
        public PaymentTypeKind Kind { get; set; }

        /// <summary>
        /// Paid by it, an order is fiscalized on the register (a write-off or a certificate is not).
        /// </summary>
        public bool Fiscal { get; set; } = true;
    }

    public sealed partial class DiscountType : Named, IDiscountType
    {
        public bool CanApplySelectively { get; set; }

        public bool DiscountByFlexibleSum { get; set; }
    }

    public sealed partial class OrderType : Named, IOrderType
    {
    }
}
