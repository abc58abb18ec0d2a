/*
 * Builds the discount context for an order, holding the happy-hour discount total for each order
 * item. It looks up the discount type whose name equals the configured happy-hour name. If no such
 * type exists, the context gets an empty map. Otherwise it keeps only the applied discounts of
 * that type, flattens their per-item sums and groups them by order item id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace CommandProcessorComponent.Services
{
    /// <summary>
    /// Creates <see cref="AppliedDiscountsContext"/> for an order
    /// </summary>
    public class AppliedDiscountsContextFactory
    {
        private readonly ILogger log;
        private readonly IOperationService operationService;
        private readonly Settings settings;

        public AppliedDiscountsContextFactory(
            IOperationService operationService,
            ILogger log,
            Settings settings)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public AppliedDiscountsContext CreateInstance(IOrder orderContext)
        {
            // The null check inside the predicate makes a missing configured name match no type at
            // all, so that case also takes the empty-map branch below.
            var discountType = operationService.GetDiscountTypes().FirstOrDefault(p => settings.Common.HappyHourDiscountName != null && p.Name == settings.Common.HappyHourDiscountName);
            if (discountType == null)
            {
                log.Info("Discount type was null");
                // An empty dictionary rather than null, so consumers of the context always get a
                // map to look items up in.
                return new AppliedDiscountsContext(orderContext, new Dictionary<Guid, decimal>());
            }

            // If two applied happy-hour discounts cover the same order item, their amounts are summed.
            var result = orderContext.AppliedDiscounts
                .Where(ax => ax.Discount.DiscountType.Id == discountType.Id)
                .SelectMany(bx => bx.DiscountSumByOrderItemId)
                .GroupBy(dx => dx.Key)
                .ToDictionary(gx => gx.Key, gx => gx.Sum(ex => ex.Value));

            // Order items with no happy-hour discount have no key in the map.
            return new AppliedDiscountsContext(orderContext, result);
        }
    }
}
