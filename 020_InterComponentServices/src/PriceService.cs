/*
 * Computes prices for products and combos against the host terminal group's restaurant section and
 * four configured price categories. The constructor resolves the section and looks each category
 * up by its code from settings, storing null and logging a warning when a code has no match.
 * GetAllPriceData asks the operation service, for every category, whether the product is in the
 * menu and what it costs, and returns the prices in hundredths. GetDefaultComboPrice picks one
 * product per combo group for the requested size and asks the combo specification client to price
 * that selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Integration.Combo;
using Brarovo.Front.Api.Integration.Combo.Common;
using Brarovo.Front.Api.Integration.Combo.Rest.ComboCheckAndPrice;
using Brarovo.Front.Api.Integration.Combo.Rest.Update;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace InterComponentServices
{
    public class PriceService
    {
        private readonly IComboSpecificationClient comboSpecificationClient;
        private readonly IPriceCategory defaultPriceCategory;
        private readonly IPriceCategory deliveryPriceCategory;
        private readonly IPriceCategory happyHourPriceCategory;
        private readonly IPriceCategory outsourcePriceCategory;
        private readonly ILogger log;
        private readonly IOperationService operationService;
        private readonly IComboOrderItemMapper comboOrderItemMapper;
        private readonly Brarovo.Front.Api.Data.Organization.Sections.IRestaurantSection section;

        public PriceService(IOperationService operationService, ILogger log, IComboSpecificationClient comboSpecificationClient, Settings settings, IComboOrderItemMapper comboOrderItemMapper)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.comboSpecificationClient = comboSpecificationClient ?? throw new ArgumentNullException(nameof(comboSpecificationClient));
            this.comboOrderItemMapper = comboOrderItemMapper ?? throw new ArgumentNullException(nameof(comboOrderItemMapper));
            this.log = log ?? throw new ArgumentNullException(nameof(log));

            // Index 0 throws when the host group has no sections. The section is fixed at
            // construction and used for every menu check afterwards.
            section = operationService.GetTerminalsGroupRestaurantSections(operationService.GetHostTerminalsGroup())[0];
            outsourcePriceCategory = FindPriceCategoryByCode(settings.PriceCategories.OutsourceDinner);
            happyHourPriceCategory = FindPriceCategoryByCode(settings.PriceCategories.HappyHour);
            deliveryPriceCategory = FindPriceCategoryByCode(settings.PriceCategories.Delivery);
            defaultPriceCategory = FindPriceCategoryByCode(settings.PriceCategories.Default);
        }

        /// <summary>
        /// Returns decimal.MinusOne as a sentinel when a chosen product code is absent from
        /// products, so callers must test for it before treating the result as a price. Groups with
        /// no product for the requested size are skipped, and the remaining groups are still
        /// priced.
        /// </summary>
        public decimal GetDefaultComboPrice(ComboSpecification combo, string comboSize,
            IReadOnlyList<IProduct> products)
        {
            if (comboSize == null) throw new ArgumentNullException(nameof(comboSize));
            if (products == null) throw new ArgumentNullException(nameof(products));
            if (combo == null) throw new ArgumentNullException(nameof(combo));

            var groupInfos = new List<ComboGroupInfo>();
            foreach (var comboStep in combo.Groups)
            {
                // The sort puts the lowest PriceModificationAmount first and breaks ties on the
                // lowest size price. With A (modification 0, price 50) and B (modification 0,
                // price 40), B is chosen.
                var comboStepProduct = GetComboStepProductsSortedByPriority(comboStep, comboSize).FirstOrDefault();

                if (comboStepProduct == null) continue;

                // The chosen product passed the size filter, so a matching entry exists. If
                // several entries match, this takes the first one, which may differ from the entry
                // used in sorting.
                var sizeMap = comboStepProduct.SizeMap.FirstOrDefault(i => i.ComboSize == comboSize);

                var priceSize = sizeMap?.Price;
                var productSize = sizeMap?.ProductSize;
                var product = products.FirstOrDefault(ax => ax.Number == comboStepProduct.Code);
                if (product == null)
                {
                    log.Warn(
                        "Couldn't find the product code: '{0}' used in the combo with the number: '{1}', check products in iiko office and combo specification in iiko web.",
                        comboStepProduct.Code, combo.Code);
                    return decimal.MinusOne;
                }
                // Each group is priced as one unit of the product, with an empty modifier list.
                var comboOrderItems = comboOrderItemMapper.MapToComboOrderItems(product, 1,
                    new List<(IProduct, int)>(), productSize, priceSize);

                groupInfos.Add(new ComboGroupInfo(comboStep.Id, comboOrderItems));
            }

            return comboSpecificationClient.CheckComboRequest(combo.SourceActionId, comboSize, groupInfos);
        }

        /// <summary>
        /// DefaultPrice passes a null category to GetPrice, while ActiveInDefault uses
        /// defaultPriceCategory. The other three prices become 0 when their category was not found.
        /// A missing category is still passed as null to GetIncludedInMenu. Every call reads
        /// DateTime.Now separately, and each price is truncated to hundredths.
        /// </summary>
        public SizeWithPricesDto GetAllPriceData(IProduct product, IProductSize productSize = null)
        {
            var inDefault = operationService.GetIncludedInMenu(product, productSize, section, defaultPriceCategory, DateTime.Now);
            var inOutsource = operationService.GetIncludedInMenu(product, productSize, section, outsourcePriceCategory, DateTime.Now);
            var inHappy = operationService.GetIncludedInMenu(product, productSize, section, happyHourPriceCategory, DateTime.Now);
            var inDelivery = operationService.GetIncludedInMenu(product, productSize, section, deliveryPriceCategory, DateTime.Now);

            return new SizeWithPricesDto
            {
                ProductSizeName = productSize?.Name,
                ActiveInDefault = inDefault,
                DefaultPrice = (int)(operationService.GetPrice(product, productSize, null, DateTime.Now) * 100),
                ActiveInOutsource = inOutsource,
                OutsourcePrice = outsourcePriceCategory == null ? 0 : (int)(operationService.GetPrice(product, productSize, outsourcePriceCategory, DateTime.Now) * 100),
                ActiveInHappy = inHappy,
                HappyHourPrice = happyHourPriceCategory == null ? 0 : (int)(operationService.GetPrice(product, productSize, happyHourPriceCategory, DateTime.Now) * 100),
                ActiveInDelivery = inDelivery,
                DeliveryPrice = deliveryPriceCategory == null ? 0 : (int)(operationService.GetPrice(product, productSize, deliveryPriceCategory, DateTime.Now) * 100)
            };
        }

        /// <summary>
        /// Returns the first category whose Code matches. It returns null after a warning when none
        /// matches, and that null is later checked in GetAllPriceData.
        /// </summary>
        private IPriceCategory FindPriceCategoryByCode(string code)
        {
            var category = operationService.GetPriceCategories().FirstOrDefault(ax => ax.Code == code);
            if (category == null)
            {
                log.Warn("Unable to get price category for code {0}. Check in iiko office or settings.", code);
            }
            return category;
        }

        /// <summary>
        /// The two from clauses emit a product once for each size-map entry matching comboSize, so
        /// a product with several matching entries appears several times. A product with no
        /// matching entry is left out.
        /// </summary>
        private List<ComboProduct> GetComboStepProductsSortedByPriority(
            ComboGroup comboStep, string comboSize)
        {
            var list =
                from stepProducts in comboStep.Products
                from sM in stepProducts.SizeMap
                where sM.ComboSize == comboSize
                orderby stepProducts.PriceModificationAmount, sM.Price
                select stepProducts;
            return list.ToList();
        }
    }
}
