/*
 * Builds one transfer object per combo specification from the provider, carrying its name, code,
 * variable groups with their products and size maps, and a default price for each combo size.
 * GetComboData fetches the specifications, asks PriceService for each size's price against the
 * given active products, and hands each result to MapToDto, which passes groups, products and size
 * maps down the nested mapping helpers. Every price leaves as an int equal to the decimal value
 * times 100, truncated by the cast rather than rounded. A pricing failure for one size is logged
 * and that size gets price 0, while the other sizes and combos carry on.
 */
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Integration.Combo.Common;
using Brarovo.Front.Api.TordeNo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace InterComponentServices
{
    public class ComboDataService
    {
        /// <summary>
        /// A null dependency throws ArgumentNullException here, so the other members use the fields
        /// without null checks.
        /// </summary>
        public ComboDataService(ComboSpecificationProvider comboSpecificationProvider, PriceService priceService, ILogger logger)
        {
            this.comboSpecificationProvider = comboSpecificationProvider ?? throw new ArgumentNullException(nameof(comboSpecificationProvider));
            this.priceService = priceService ?? throw new ArgumentNullException(nameof(priceService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Only the per-size price call is guarded. Exceptions from fetching specifications or from
        /// the mapping helpers reach the caller. When the provider returns no combos, the result is
        /// an empty array.
        /// </summary>
        public InterComponentContracts.Dto.Combo.ComboDto[] GetComboData(IReadOnlyList<IProduct> activeProducts)
        {
            var res = new List<InterComponentContracts.Dto.Combo.ComboDto>();

            // This uses GetAvailableCombos rather than the cached lookup, so every call goes to
            // the client and, on a non-empty result, overwrites the provider's cache.
            var availableCombos = comboSpecificationProvider.GetAvailableCombos();
            foreach (var comboSpecification in availableCombos)
            {
                var comboSizesWithPrice = new List<InterComponentContracts.Dto.Combo.ComboSizeWithPriceDto>();
                foreach (var comboSize in comboSpecification.ComboSizes)
                {
                    // The default 0 is kept when pricing throws, so the size is still listed, with
                    // ExternalCalculatedPrice 0.
                    decimal price = default;
                    try
                    {
                        price = priceService.GetDefaultComboPrice(comboSpecification, comboSize, activeProducts);
                    }
                    catch (Exception ex)
                    {
                        // The whole specification is logged through structured "@" destructuring.
                        // The failing size is not part of the message.
                        logger.Error(ex, "Some error on GetDeafultComboPrice with combo : {@ComboSpecification}", comboSpecification);
                    }

                    // The price is multiplied by 100 and cast to int, which truncates: 12.345
                    // becomes 1234.5 and then 1234.
                    comboSizesWithPrice.Add(new InterComponentContracts.Dto.Combo.ComboSizeWithPriceDto
                    {
                        ComboSizeName = comboSize,
                        ExternalCalculatedPrice = (int)(price * 100)
                    });
                }

                res.Add(MapToDto(comboSpecification, comboSizesWithPrice));
            }

            logger.Info("Combo data created. Combo data count: {@ComboCount}.", res.Count);
            return res.ToArray();
        }

        private InterComponentContracts.Dto.Combo.ComboDto MapToDto(ComboSpecification comboSpecification, List<InterComponentContracts.Dto.Combo.ComboSizeWithPriceDto> comboSizeWithPriceDtos)
        {
            return new InterComponentContracts.Dto.Combo.ComboDto
            {
                Name = comboSpecification.Name,
                Code = comboSpecification.Code,
                VariableGroups = ComboGroupMapToDto(comboSpecification.Groups),
                ComboSizeWithPrice = comboSizeWithPriceDtos
            };
        }

        /// <summary>
        /// Groups keep their input order. AvailableInSizes is assigned directly from the source
        /// group.
        /// </summary>
        private List<InterComponentContracts.Dto.Combo.ComboGroupDto> ComboGroupMapToDto(List<ComboGroup> comboGroups)
        {
            var res = new List<InterComponentContracts.Dto.Combo.ComboGroupDto>();

            foreach (var comboGroup in comboGroups)
            {
                res.Add(new InterComponentContracts.Dto.Combo.ComboGroupDto
                {
                    Name = comboGroup.Name,
                    Products = ComboProductMapToDto(comboGroup.Products),
                    AvailableInSizes = comboGroup.AvailableInSizes
                });
            }

            return res;
        }

        /// <summary>
        /// Each ForbiddenModifiersCodes entry may hold several codes split by ";". For ["A;B",
        /// ";C;", " "] the split gives "A", "B", "", "C", "", " ", and the whitespace filter leaves
        /// ["A", "B", "C"]. Pieces with surrounding spaces are kept untrimmed, so "A; B" yields "A"
        /// and " B".
        /// </summary>
        private List<InterComponentContracts.Dto.Combo.ComboProductDto> ComboProductMapToDto(List<ComboProduct> comboProducts)
        {
            var res = new List<InterComponentContracts.Dto.Combo.ComboProductDto>();

            foreach (var comboProduct in comboProducts)
            {
                res.Add(new InterComponentContracts.Dto.Combo.ComboProductDto
                {
                    Number = comboProduct.Code,
                    SizeMap = ComboSizeMapItemMapToDto(comboProduct.SizeMap),
                    ForbiddenModifiersCodes = comboProduct.ForbiddenModifiersCodes
                        .SelectMany(x => x.Split(new[] { ";" }, StringSplitOptions.None))
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .ToArray()
                });
            }

            return res;
        }

        // Цена в version2Dto передается в копейках, а в бэк поле ProductSize.Price в рублях - можно передать вещественное
        private List<InterComponentContracts.Dto.Combo.ComboSizeMapItemDto> ComboSizeMapItemMapToDto(List<ComboSizeMapItem> productSizeMap)
        {
            const int coefficientToConvertToKopecks = 100;

            var result = new List<InterComponentContracts.Dto.Combo.ComboSizeMapItemDto>();

            // A null entry in the size map is tolerated. It produces an item with Price 0 and null
            // ComboSize and ProductSize.
            foreach (var sizeMapItem in productSizeMap)
            {
                // A Price of 1.5 gives 150, and 0.999 gives 99 because the cast truncates. The "??
                // default" supplies 0 when the item is null.
                var item = new InterComponentContracts.Dto.Combo.ComboSizeMapItemDto
                {
                    Price = (int)(sizeMapItem?.Price * coefficientToConvertToKopecks ?? default),
                    ComboSize = sizeMapItem?.ComboSize,
                    ProductSize = sizeMapItem?.ProductSize,
                };

                result.Add(item);
            }

            return result;
        }

        private readonly ComboSpecificationProvider comboSpecificationProvider;
        private readonly PriceService priceService;
        private readonly ILogger logger;
    }
}
