/*
 * Builds ProductDto objects from platform products. Create collects one price entry per available
 * size, or a single entry without a size for unscaled products, and fetches the product's group
 * modifiers. MapToDto combines these with the filtered tags, the type and the parent fast code
 * through the injected mappers. The list overload maps many products in parallel through the same
 * single-product path.
 */
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.TordeNo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InterComponentServices;

public class ProductMapService
{
    private readonly string[] trackableProductTags;
    private readonly IProductTagMapper productTagMapper;
    private readonly IOperationService operationService;
    private readonly PriceService priceService;
    private readonly IGroupModifierMapper groupModifierMapper;
    private readonly IProductTypeMapper productTypeMapper;

    public ProductMapService(IOperationService operationService,
        PriceService priceService,
        IGroupModifierMapper groupModifierMapper,
        IProductTypeMapper productTypeMapper,
        IProductTagMapper productTagMapper,
        string[] trackableProductTags)
    {
        this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
        this.priceService = priceService;
        this.groupModifierMapper = groupModifierMapper ?? throw new ArgumentNullException(nameof(groupModifierMapper));
        this.productTypeMapper = productTypeMapper ?? throw new ArgumentNullException(nameof(productTypeMapper));

        // The tag array must be non-null and non-empty. It is the whitelist of tag group names
        // whose tags are copied into each DTO's Properties.
        if (trackableProductTags == null)
        {
            throw new ArgumentNullException(nameof(trackableProductTags));
        }

        if (trackableProductTags.Length == 0)
        {
            throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(trackableProductTags));
        }

        this.productTagMapper = productTagMapper ?? throw new ArgumentNullException(nameof(productTagMapper));
        this.trackableProductTags = trackableProductTags;
    }

    public ProductDto Create(IProduct product)
    {
        var priceList = new List<SizeWithPricesDto>();
        // For a scaled product, each size from FindAvailableSizes yields one price entry, so a
        // scale with no available sizes gives an empty price list. Without a scale, the price
        // service is asked once with a null size.
        if (product.Scale != null)
        {
            var sizes = operationService.FindAvailableSizes(product);
            foreach (var size in sizes)
            {
                priceList.Add(priceService.GetAllPriceData(product, size));
            }
        }
        else
        {
            priceList.Add(priceService.GetAllPriceData(product, null));
        }

        var modifiers = operationService.GetGroupModifiers(product, null);

        return MapToDto(product, priceList, modifiers);
    }

    /// <summary>
    /// PLINQ runs without AsOrdered, so the array order need not match the input order, and the
    /// services used by Create run concurrently.
    /// </summary>
    public ProductDto[] Create(IReadOnlyList<IProduct> activeProduct) => activeProduct
        .AsParallel()
        .Select(ax => Create(ax))
        .ToArray();

    private ProductDto MapToDto(IProduct products,
        List<SizeWithPricesDto> sizesAndPrices,
        IReadOnlyList<IGroupModifier> groupModifiers)
    {
        var foundTags = new List<IProductTag>();
        if (this.trackableProductTags.Length != 0 && products.ProductTags != null)
        {
            // Null tags and tags with no group produce a null group name, which matches only if
            // the whitelist itself holds null.
            foundTags.AddRange(products.ProductTags.Where(bx =>
                this.trackableProductTags.Contains(bx?.Group?.Name)));
        }

        // ParentFastCode is an empty string when the product has no parent.
        return new ProductDto
        {
            Name = products.Name,
            Number = products.Number,
            ParentFastCode = products.TryGetParent()?.FastCode ?? string.Empty,
            ModifiersData = this.groupModifierMapper.MapToDto(groupModifiers),
            Properties = this.productTagMapper.MapToDto(foundTags),
            SizeWithPrices = sizesAndPrices,
            ProductTypes = this.productTypeMapper.MapToDto(products.Type),
            ProductId = products.Id
        };
    }
}
