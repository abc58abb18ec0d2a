// Stand-in for the combo server's client shipped with the cash-register host's API: combo specifications.
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.Integration.Combo.Common
{
    /// <summary>
    /// A combo: its groups (steps), each offering products, in one or more combo sizes.
    /// </summary>
    public sealed class ComboSpecification
    {
        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The action (promotion) of the host the combo is priced by; orders keep it on their combos.
        /// </summary>
        public Guid SourceActionId { get; set; }

        public List<string> ComboSizes { get; set; } = new List<string>();

        public List<ComboGroup> Groups { get; set; } = new List<ComboGroup>();
    }

    public sealed class ComboGroup
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public List<string> AvailableInSizes { get; set; } = new List<string>();

        public List<ComboProduct> Products { get; set; } = new List<ComboProduct>();
    }

    public sealed class ComboProduct
    {
        /// <summary>
        /// The product's article.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// How much dearer than the group's base choice the product is; 0 for the base choice.
        /// </summary>
        public decimal PriceModificationAmount { get; set; }

        /// <summary>
        /// Articles of modifiers the product may not carry in the combo, ';'-separated per entry.
        /// </summary>
        public List<string> ForbiddenModifiersCodes { get; set; } = new List<string>();

        public List<ComboSizeMapItem> SizeMap { get; set; } = new List<ComboSizeMapItem>();
    }

    /// <summary>
    /// In combo size ComboSize the product comes in ProductSize at Price.
    /// </summary>
    public sealed class ComboSizeMapItem
    {
        public string ComboSize { get; set; }

        public string ProductSize { get; set; }

        public decimal Price { get; set; }
    }
}
