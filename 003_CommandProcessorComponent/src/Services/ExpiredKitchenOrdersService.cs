/*
 * Finds active kitchen orders with the MOP origin that have been shown longer than a configured
 * number of seconds and returns them as DTOs, oldest shown first. Each candidate must carry a
 * shown date in external data. A missing or unparsable date drops the order, and so does a stored
 * total time below the limit, a shown date within the limit, or a deleted flag in the balancer
 * data. Total time, shown date and bump time are read through small helpers that log and return
 * null when a value is missing or will not parse.
 */
using InterComponentContracts.Dto.Kitchen;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Kitchen;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CommandProcessorComponent.Services
{
    public class ExpiredKitchenOrdersService
    {
        private const string OriginName = "MOP";
        private const string MiniOrbDateShown = "MINIORB_DATE_SHOWN";
        private const string MiniOrbTimeTotal = "MINIORB_TIME";
        private const string MiniOrbDateTimeBump = "MiniOrbDateTimeBump";
        private const string KdsBalancerPluginData = "Brarovo.Front.Api.KDSBalancePlugin.Data";

        private readonly ILogger logger;
        /// <summary>
        /// Limit in seconds; it is compared both with the stored total time and with the age of the
        /// shown date.
        /// </summary>
        private readonly int miniOrbExpiredOrderTime;
        private readonly IOperationService operationService;

        public ExpiredKitchenOrdersService(IOperationService operationService, ILogger logger, int miniOrbExpiredOrderTime)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // A zero or negative limit is rejected with an exception.
            if (miniOrbExpiredOrderTime <= 0)
            {
                throw new ArgumentNullException(nameof(miniOrbExpiredOrderTime));
            }

            this.miniOrbExpiredOrderTime = miniOrbExpiredOrderTime;
        }

        public ExpiredKitchenOrderDto[] GetExpiredMiniOrbOrders()
        {
            logger.Info("Trying to get expired orders");

            var expiredOrders = new List<ExpiredKitchenOrderDto>();
            // The origin is compared ignoring case, and the MINIORB_DATE_SHOWN key must be
            // present; whether its value parses is checked for each order below.
            var mobileActiveOrders = operationService.GetKitchenOrders(true)
                .Where(order => string.Equals(order.OriginName, OriginName, StringComparison.CurrentCultureIgnoreCase) && order.ExternalData.ContainsKey(MiniOrbDateShown)).ToArray();
            logger.Debug("Get mobile orders count {@OrdersCount}", mobileActiveOrders.Length);
            if (mobileActiveOrders.Length == 0)
            {
                return Array.Empty<ExpiredKitchenOrderDto>();
            }

            foreach (var order in mobileActiveOrders)
            {
                var dateShown = TryGetDateTimeFromExternalData(order, MiniOrbDateShown);
                if (!dateShown.HasValue)
                {
                    continue;
                }

                var dateTimeBump = TryGetDateTimeFromExternalData(order, MiniOrbDateTimeBump);
                int? totalOrderTime = TryGetIntegerExternalData(order, MiniOrbTimeTotal);
                // With a null total, != 0 is true and < limit is false, so missing and zero totals
                // both go on to the date check; e.g. with a limit of 300, a total of 120 is
                // skipped, while 450, 0 or null go on.
                if (totalOrderTime != 0 && totalOrderTime < miniOrbExpiredOrderTime)
                {
                    logger.Debug("Order {@OrderId} not expired. Total order time shown {@TotalSeconds}", order.Id, totalOrderTime);
                    continue;
                }

                // Compares the full shown date and time, in UTC, with the current time less the limit.
                if (dateShown.Value.ToUniversalTime() > DateTime.UtcNow.AddSeconds(-miniOrbExpiredOrderTime))
                {
                    logger.Debug("Order {@OrderId} not expired. Total seconds for order {@TotalSeconds}", order.Id, dateShown.Value.TimeOfDay.TotalSeconds);
                    continue;
                }

                // Checked last, so balancer data is parsed only for orders that would otherwise
                // count as expired.
                if (IsOrderDeleted(order))
                {
                    logger.Debug("Order {@OrderId} with number {@OrderNumber} balancer info returned - order is removed", order.Id, order.Number);
                    continue;
                }

                // A missing total is reported as zero; DateBump stays null when the bump value is
                // missing or will not parse.
                var expiredOrder = new ExpiredKitchenOrderDto
                {
                    Id = order.Id,
                    DateShown = dateShown.Value,
                    DateBump = dateTimeBump,
                    TimeShown = totalOrderTime ?? 0,
                    OrderNumber = order.Number,
                    ExternalNumber = order.ExternalNumber,
                };

                expiredOrders.Add(expiredOrder);
            }

            logger.Debug("Get expired mobile orders count {@OrdersCount}", expiredOrders.Count);
            // Oldest shown date comes first; because OrderBy is stable, orders with equal dates
            // keep their loop order.
            return expiredOrders.OrderBy(order => order.DateShown).ToArray();
        }

        /// <summary>
        /// Parses the round-trip "O" format with RoundtripKind, so a value ending in Z parses as
        /// UTC and one without an offset as Unspecified, which ToUniversalTime then treats as local
        /// time. A missing, null or unparsable value gives null.
        /// </summary>
        private DateTime? TryGetDateTimeFromExternalData(IKitchenOrder order, string key)
        {
            if (!order.ExternalData.TryGetValue(key, out ExternalDataItem externalDataItem) || externalDataItem == null)
            {
                logger.Debug("Not found {@Key} in order {@OrderId} with number {@OrderNumber}", key, order.Id, order.Number);
                return null;
            }

            if (!DateTime.TryParseExact(externalDataItem.Value, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime dateTime))
            {
                logger.Debug("Error parsing {@Key} with value {@Value} in order {@OrderId} with number {@OrderNumber}", key, externalDataItem.Value, order.Id, order.Number);
                return null;
            }

            return dateTime;
        }

        /// <summary>
        /// An order without balancer data counts as not deleted, and so does JSON that deserializes
        /// to null; malformed JSON throws from JsonConvert and ends the whole scan.
        /// </summary>
        private bool IsOrderDeleted(IKitchenOrder order)
        {
            if (!order.ExternalData.TryGetValue(KdsBalancerPluginData, out ExternalDataItem externalDataItem) || externalDataItem == null)
            {
                this.logger.Debug("Not found {@Key} in order {@OrderId} with number {@OrderNumber}", KdsBalancerPluginData, order.Id, order.Number);
                return false;
            }

            KdsBalancerDataDto kdksBalancerData = JsonConvert.DeserializeObject<KdsBalancerDataDto>(externalDataItem.Value);

            return kdksBalancerData != null && kdksBalancerData.Deleted;
        }

        /// <summary>
        /// int.TryParse uses the current culture; a missing, null or non-integer value gives null,
        /// e.g. "12.5" gives null.
        /// </summary>
        private int? TryGetIntegerExternalData(IKitchenOrder order, string key)
        {
            if (!order.ExternalData.TryGetValue(key, out ExternalDataItem externalDataItem) || externalDataItem == null)
            {
                logger.Debug("Not found {@Key} in order {@OrderId} with number {@OrderNumber}", key, order.Id, order.Number);
                return null;
            }

            if (!int.TryParse(externalDataItem.Value, out int totalTime))
            {
                this.logger.Debug("Error parsing {@Key} with value {@Value} in order {@OrderId} with number {@OrderNumber}", key, externalDataItem.Value, order.Id, order.Number);
                return null;
            }

            return totalTime;
        }
    }
}
