// Stand-in for the cash-register host's API: products, sizes, modifiers, prices and menus.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization.Sections;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        IReadOnlyList<IProduct> GetActiveProducts();

        IProduct GetProductById(Guid id);

        IProductSize GetProductSizeById(Guid id);

        IReadOnlyList<IProductSize> GetProductScaleSizes(IProductScale scale);

        IReadOnlyList<IProductSize> GetDisabledSizesByProduct(IProduct product);

        /// <summary>
        /// The modifier groups offered with the product (the price category is not used by the stand-in).
        /// </summary>
        IReadOnlyList<IGroupModifier> GetGroupModifiers(IProduct product, IPriceCategory priceCategory);

        IReadOnlyList<IPriceCategory> GetPriceCategories();

        /// <summary>
        /// The price in the category (null: the base price); a size adds its own price.
        /// </summary>
        decimal GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime dateTime);

        /// <summary>
        /// Whether the section's menu offers the product (and size) in the price category.
        /// </summary>
        bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection section, IPriceCategory priceCategory, DateTime dateTime);

        IReadOnlyList<IDiscountType> GetDiscountTypes();
    }
}
