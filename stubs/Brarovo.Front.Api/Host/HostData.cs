// Stand-in for the cash-register host itself: what it loads from its data file (HostData.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Brarovo.Front.Api.Integration.Combo.Common;

namespace Brarovo.Front.Api.Host
{
    public sealed partial class HostData
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            Converters = { new JsonStringEnumConverter() }
        };

        public Guid HostTerminal { get; set; }

        public TerminalsGroup TerminalsGroup { get; set; }

        public List<RestaurantSection> RestaurantSections { get; set; } = new List<RestaurantSection>();

        public List<Table> Tables { get; set; } = new List<Table>();

        /// <summary>
        /// The fiscal register of the terminal's point of sale; null when it has none.
        /// </summary>
        public CashRegister CashRegister { get; set; }

        public List<PrintingDevice> PrintingDevices { get; set; } = new List<PrintingDevice>();

        public PrinterQueue ReportPrinter { get; set; }

        public List<PriceCategory> PriceCategories { get; set; } = new List<PriceCategory>();

        public List<ProductGroup> ProductGroups { get; set; } = new List<ProductGroup>();

        public List<ProductCategory> ProductCategories { get; set; } = new List<ProductCategory>();

        public List<ProductScale> Scales { get; set; } = new List<ProductScale>();

        public List<Product> Products { get; set; } = new List<Product>();

        public List<User> Users { get; set; } = new List<User>();

        public List<PaymentType> PaymentTypes { get; set; } = new List<PaymentType>();

        public List<DiscountType> DiscountTypes { get; set; } = new List<DiscountType>();

        public List<OrderType> OrderTypes { get; set; } = new List<OrderType>();

        /// <summary>
        /// The other plugins installed in the host, each with the data it starts from.
        /// </summary>
        public List<PluginEntry> Plugins { get; set; } = new List<PluginEntry>();

        public ComboServerEntry ComboServer { get; set; }

        public static HostData Load(string path)
        {
            return JsonSerializer.Deserialize<HostData>(File.ReadAllText(path), Options);
        }

        internal static T Read<T>(JsonElement element) => element.Deserialize<T>(Options);
    }

    public sealed class PluginEntry
    {
        public string Name { get; set; }

        public int ModuleId { get; set; }

        public JsonElement Data { get; set; }
    }

    public sealed class ComboServerEntry
    {
        public string Url { get; set; }

        public List<ComboSpecification> Combos { get; set; } = new List<ComboSpecification>();
    }
}
