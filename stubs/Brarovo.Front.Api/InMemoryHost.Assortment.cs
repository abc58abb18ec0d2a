// Stand-in for the cash-register host itself: its products, prices and menus.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        public IReadOnlyList<IProduct> GetActiveProducts() => Data.Products;

        public IProduct GetProductById(Guid id) =>
            Data.Products.FirstOrDefault(p => p.Id == id) ?? throw new ExternalOperationFailedException($"No product {id}.");

        public IProductSize GetProductSizeById(Guid id) =>
            Data.Scales.SelectMany(s => s.Sizes).FirstOrDefault(s => s.Id == id) ?? throw new ExternalOperationFailedException($"No product size {id}.");

        public IReadOnlyList<IProductSize> GetProductScaleSizes(IProductScale scale) =>
            Data.Scales.FirstOrDefault(s => s.Id == scale.Id)?.Sizes ?? throw new ExternalOperationFailedException($"No scale {scale.Id}.");

        public IReadOnlyList<IProductSize> GetDisabledSizesByProduct(IProduct product)
        {
            var stored = (Product)GetProductById(product.Id);
            return stored.Scale == null
                ? Array.Empty<IProductSize>()
                : GetProductScaleSizes(stored.Scale).Where(s => stored.DisabledSizes.Contains(s.Name)).ToList();
        }

        public IReadOnlyList<IGroupModifier> GetGroupModifiers(IProduct product, IPriceCategory priceCategory) =>
            GroupModifiersOf((Product)GetProductById(product.Id));

        public IReadOnlyList<IPriceCategory> GetPriceCategories() => Data.PriceCategories;

        public decimal GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime dateTime)
        {
            var stored = (Product)GetProductById(product.Id);
            var prices = stored.Prices.Where(p => p.Size == productSize?.Name).ToList();
            return (prices.FirstOrDefault(p => p.Category != null && p.Category == priceCategory?.Code)
                    ?? prices.FirstOrDefault(p => p.Category == null))?.Price ?? stored.Price;
        }

        public bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection section, IPriceCategory priceCategory, DateTime dateTime)
        {
            var stored = (Product)GetProductById(product.Id);
            if (productSize != null && stored.DisabledSizes.Contains(productSize.Name))
                return false;
            return section != null && stored.Menu.TryGetValue(section.Name, out var categories)
                   && (priceCategory == null || categories.Contains(priceCategory.Code));
        }

        public IReadOnlyList<IDiscountType> GetDiscountTypes() => Data.DiscountTypes;

        private List<GroupModifier> GroupModifiersOf(Product product) =>
            product.Modifiers.Select(g => new GroupModifier
            {
                ProductGroup = Data.ProductGroups.FirstOrDefault(pg => pg.Id == g.Group),
                MinimumAmount = g.Min,
                MaximumAmount = g.Max,
                Children = g.Items.Select(i => new ChildModifier
                {
                    Product = GetProductById(i.Product),
                    MinimumAmount = i.Min,
                    MaximumAmount = i.Max,
                    DefaultAmount = i.Default
                }).ToList()
            }).ToList();
    }
}
