// Stand-in for the cash-register host's API: the modifiers a product may carry.
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// A group of modifiers (e.g. sauces) offered with a product.
    /// </summary>
    public partial interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }

        int MinimumAmount { get; }

        int MaximumAmount { get; }

        IReadOnlyList<IChildModifier> Items { get; }
    }

    public partial interface IChildModifier
    {
        IProduct Product { get; }

        int MinimumAmount { get; }

        int MaximumAmount { get; }

        int DefaultAmount { get; }
    }

    /// <summary>
    /// A modifier group as fixed on an order item when the item was added.
    /// </summary>
    public partial interface IFixedGroupModifier
    {
        IProductGroup ProductGroup { get; }

        int MinimumAmount { get; }

        int MaximumAmount { get; }

        IReadOnlyList<IFixedChildModifier> Items { get; }
    }

    public partial interface IFixedChildModifier
    {
        IProduct Product { get; }

        int MinimumAmount { get; }

        int MaximumAmount { get; }

        int DefaultAmount { get; }
    }
}
