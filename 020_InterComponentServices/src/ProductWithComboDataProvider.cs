/*
 * Loads the active product catalogue, keeps one product per product number, and produces product
 * DTOs and combo data for that set. CreateData also replaces a number-to-product lookup that
 * TryGetProductId reads. The lookup is built completely before a write lock swaps the reference,
 * and reads take a read lock, so a reader sees either the old dictionary or the new one, never a
 * partial one. Before CreateData first runs, every lookup finds nothing.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Organization.Sections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLogger = NLog.ILogger;

namespace InterComponentServices;

public sealed class ProductWithComboDataProvider : IDisposable
{
    private readonly ComboDataService comboDataService;
    private readonly NLogger logger;
    private readonly IOperationService operationService;
    private readonly ProductMapService productMapService;
    private readonly ReaderWriterLockSlim dictionaryLock = new();

    /// <summary>
    /// Replaced as a whole and not changed after it is published; access is guarded by
    /// dictionaryLock.
    /// </summary>
    private Dictionary<string, IProduct> validProductsDictionary = new();

    public ProductWithComboDataProvider(IOperationService operationService,
        ProductMapService productMapService,
        ComboDataService comboDataService,
        NLogger logger)
    {
        this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
        this.productMapService = productMapService ?? throw new ArgumentNullException(nameof(productMapService));
        this.comboDataService = comboDataService ?? throw new ArgumentNullException(nameof(comboDataService));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Dispose()
    {
        this.dictionaryLock?.Dispose();
    }

    public ProductsWithCombosData CreateData()
    {
        var activeProducts = this.GetActiveProducts();
        this.logger.Trace("Active products from iikoOffice: {@ActiveProducts}.", activeProducts);

        // The local dictionary, not the field, feeds the mapping below, so a concurrent CreateData
        // call cannot change what this call returns.
        var validProductsDictionary = this.CreateValidProductsDictionary(activeProducts);
        this.dictionaryLock.EnterWriteLock();
        try
        {
            this.validProductsDictionary = validProductsDictionary;
        }
        finally
        {
            this.dictionaryLock.ExitWriteLock();
        }

        var validProducts = validProductsDictionary.Values.ToArray();

        return new()
        {
            Products = this.productMapService.Create(validProducts),
            Combos = this.comboDataService.GetComboData(validProducts),
        };
    }

    public bool TryGetProductId(
        string productNumber,
        out Guid productId)
    {
        productId = default;

        // Null or whitespace numbers are rejected before taking the lock, because the dictionary
        // never holds such keys.
        if (string.IsNullOrWhiteSpace(productNumber))
        {
            this.logger.Debug("Product number cannot be null or whitespace.");
            return false;
        }

        this.dictionaryLock.EnterReadLock();
        try
        {
            if (this.validProductsDictionary.TryGetValue(productNumber, out var product))
            {
                productId = product.Id;
                return true;
            }

            this.logger.Debug("Could not found product with number: {@ProductNumber}.", productNumber);
            return false;
        }
        finally
        {
            this.dictionaryLock.ExitReadLock();
        }
    }

    private Dictionary<string, IProduct> CreateValidProductsDictionary(IProduct[] activeProducts)
    {
        var dictionary = new Dictionary<string, IProduct>(activeProducts.Length);

        foreach (var product in activeProducts)
        {
            // Products with blank numbers cannot be looked up by number, so they are left out of
            // the lookup and out of everything CreateData returns.
            if (string.IsNullOrWhiteSpace(product.Number))
            {
                this.logger.Warn(
                    "Product number is empty! Product id: {@ProductId}, name: {@ProductName}.",
                    product.Id,
                    product.Name);
                continue;
            }

            // When a number repeats, the earlier product is kept and the later one is only logged.
            if (dictionary.ContainsKey(product.Number))
            {
                this.logger.Warn(
                    "Product with number {@ProductNumber} is duplicated! Existing: {@ExistingProductName}, New: {@NewProductName}. The existing product will be kept.",
                    product.Number,
                    dictionary[product.Number].Name,
                    product.Name);
                continue;
            }

            dictionary[product.Number] = product;
        }

        this.logger.Info("Created products dictionary with {@ProductCount} valid entries.", dictionary.Count);
        return dictionary;
    }

    private IProduct[] GetActiveProducts()
    {
        // Because && binds tighter than ||, this keeps dishes that appear in at least one menu
        // section, plus every modifier regardless of sections.
        var activeProducts = operationService.GetActiveProducts()
            .Where(static i => i.Type == ProductType.Dish &&
                               i.GetIncludedInMenuSections().Any() || i.Type == ProductType.Modifier)
            .GroupBy(static p => p.Number)
            .ToList();

        // Duplicate groups are only reported here; the first product of each group is kept below.
        var duplicates = activeProducts.Where(static g => g.Count() > 1).ToList();
        if (duplicates.Any())
        {
            foreach (var duplicateGroup in duplicates)
            {
                var names = string.Join(", ", duplicateGroup.Select(static p => p.Name));
                this.logger.Warn(
                    "Product duplicates for number {@Number}, product names: {@Names}.",
                    duplicateGroup.Key,
                    names);
            }
        }

        // First keeps the earliest product the operation service returned for each number, and the
        // result is then sorted by name. For example, numbers A, B, A named Tea, Coffee, Juice
        // yield Coffee then Tea, and Juice is dropped.
        var distinctProducts = activeProducts
            .Select(static g => g.First())
            .OrderBy(static p => p.Name)
            .ToArray();

        this.logger.Info("Retrieved {@Count} active products after duplicate removal.", distinctProducts.Length);
        return distinctProducts;
    }
}
