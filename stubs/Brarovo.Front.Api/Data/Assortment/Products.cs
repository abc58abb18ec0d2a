// Stand-in for the cash-register host's API: the assortment (products, sizes, tags, groups, price categories).
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Organization.Sections;

namespace Brarovo.Front.Api.Data.Assortment
{
    public enum ProductType
    {
        Dish,
        Modifier,
        Combo,
        DynamicCombo
    }

    public partial interface IProduct : IEntity
    {
        string Name { get; }

        /// <summary>
        /// The product's article.
        /// </summary>
        string Number { get; }

        string FastCode { get; }

        /// <summary>
        /// The base price (no price category).
        /// </summary>
        decimal Price { get; }

        ProductType Type { get; }

        IProductCategory Category { get; }

        IReadOnlyList<IProductTag> ProductTags { get; }

        /// <summary>
        /// The size scale; null when the product has no sizes.
        /// </summary>
        IProductScale Scale { get; }

        /// <summary>
        /// The product group the product stands in; null at the top.
        /// </summary>
        IProductGroup TryGetParent();

        /// <summary>
        /// The restaurant sections whose menu includes the product.
        /// </summary>
        IReadOnlyList<IRestaurantSection> GetIncludedInMenuSections();
    }

    public partial interface IProductGroup : IEntity
    {
        string Name { get; }

        string FastCode { get; }
    }

    public partial interface IProductCategory : IEntity
    {
        string Name { get; }
    }

    public partial interface IProductTagGroup
    {
        string Name { get; }
    }

    /// <summary>
    /// A tag (a value under a named tag group) set on a product.
    /// </summary>
    public partial interface IProductTag
    {
        IProductTagGroup Group { get; }

        string Value { get; }
    }

    public partial interface IProductScale : IEntity
    {
        string Name { get; }
    }

    public partial interface IProductSize : IEntity
    {
        string Name { get; }

        string KitchenName { get; }
    }

    public partial interface IPriceCategory : IEntity
    {
        string Name { get; }

        string Code { get; }
    }

    /// <summary>
    /// A product with one of its sizes (null when it has none), as the stop list keeps them.
    /// </summary>
    public sealed record ProductAndSize(IProduct Product, IProductSize ProductSize);
}
