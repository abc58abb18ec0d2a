/*
 * Prices an order line at happy hour and turns the gap from its regular price into a discount,
 * tracked per order item in a shared AppliedDiscountsContext. ApplySumDiscount adds one flexible
 * sum discount to the edit session only for the first item recorded in that context, then stores
 * each item's amount there. ChangeSelectiveDiscount then sends every stored per-item amount to the
 * order as a selective discount. Callers are expected to run ApplySumDiscount for each item and
 * then ChangeSelectiveDiscount, using the same context.
 */
namespace CommandProcessorComponent.Services
{
    using System;
    using System.Linq;
    using Entities.Exceptions;
    using InterComponentServices;
    using NLog;
    using Brarovo.Front.Api;
    using Brarovo.Front.Api.Data.Assortment;
    using Brarovo.Front.Api.Data.Orders;
    using Brarovo.Front.Api.Editors;
    using Brarovo.Front.Api.Editors.Stubs;
    using Brarovo.Front.Api.TordeNo.Common;

    public class HappyDiscountService
    {
        private readonly IOperationService operationService;

        private readonly ILogger log;

        /// <summary>
        /// One name serves both as the discount type name and as the price category name, so
        /// configuration must hold both under this name.
        /// </summary>
        private readonly string happyHourDiscountName;

        public HappyDiscountService(
            IOperationService operationService,
            ILogger log,
            string happyHourDiscountName)
        {
            if (string.IsNullOrWhiteSpace(happyHourDiscountName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(happyHourDiscountName));
            }

            this.happyHourDiscountName = happyHourDiscountName;
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void ApplySumDiscount(
            IEditSession editSession,
            IOrder order,
            IProduct product,
            IProductSize productSize,
            Guid orderItemGuid,
            int amount,
            AppliedDiscountsContext appliedDiscountsContext)
        {
            // Falls back to the open time when no pricing time is set, so the regular and happy
            // prices are read at the same moment.
            var pricingTime = order.PricingTime ?? order.OpenTime;
            // Passing no price category gives the regular price, in contrast to GetHappyPrice,
            // which passes the happy-hour category.
            var defaultPrice = this.operationService.GetPrice(product, productSize, null, pricingTime);
            var happyPrice = this.GetHappyPrice(product, pricingTime, productSize);
            // Example: regular price 120, happy price 100, amount 3 gives (120 - 100) * 3 = 60.
            var multipliedDiscount = (defaultPrice - happyPrice) * amount;
            // A zero or negative result falls to the else branch. That happens when the happy
            // price is not lower, or when amount is zero or negative.
            if (multipliedDiscount > decimal.Zero)
            {
                var happyDiscountType = this.operationService.GetDiscountTypeByName(happyHourDiscountName);
                // Only the first item in the context adds the flexible discount to the session.
                // Later items only add their amount to the context.
                if (!appliedDiscountsContext.AppliedDiscounts.Any())
                {
                    editSession.AddFlexibleSumDiscount(multipliedDiscount, happyDiscountType, order);
                }

                // The indexer overwrites any earlier amount for the same order item rather than
                // adding to it.
                appliedDiscountsContext.AppliedDiscounts[orderItemGuid] = multipliedDiscount;
            }
            else
            {
                // Nothing is added to the session or the context before this throws.
                log.Warn("Product {0} price in HappyHour {1} more or equals than default price {2}. Skip adding.", product.Name, happyPrice, defaultPrice);
                throw new BusinessValidationException(InternalMessage.CannotApplyHappyHourDiscount);
            }
        }

        public void ChangeSelectiveDiscount(
            IEditSession editSession, 
            IOrder order,
            AppliedDiscountsContext appliedDiscountsContext)
        {
            // Flattens the per-item dictionary into (item id, amount) pairs, one per recorded
            // order item.
            editSession.ChangeSelectiveDiscount(
                appliedDiscountsContext.AppliedDiscounts.Select(kv => (kv.Key, kv.Value)).ToList(),
                order, 
                this.operationService.GetDiscountTypeByName(happyHourDiscountName));
        }

        private decimal GetHappyPrice(IProduct product, DateTime pricingTime, IProductSize productSize = null)
        {
            // SingleOrDefault throws if more than one price category has this name. A missing
            // category is reported as a configuration error below.
            var happyHourPriceCategory = this.operationService
                .GetPriceCategories().SingleOrDefault(p => p.Name == happyHourDiscountName);

            if (happyHourPriceCategory == null)
            {
                throw new CalvaraConfigurationException(string.Format(InternalMessage.PriceCategoryMissing, this.happyHourDiscountName));
            }

            return this.operationService.GetPrice(product, productSize, happyHourPriceCategory, pricingTime);
        }
    }
}
